/*
 * Holds nine licence fields as strings and converts them to and from one caret-separated line,
 * whose seventh field LicenseCheck reads as the period.
 */
using System;
using System.Security.Cryptography;

namespace Sunny.License
{
    public class LicenseInfo
    {
        private string _FirstName;
        public string FirstName
        {
            set { _FirstName = value; }
            get { return _FirstName; }
        }

        private string _LastName;
        public string LastName
        {
            set { _LastName = value; }
            get { return _LastName; }
        }

        private string _Company;
        public string Company
        {
            set { _Company = value; }
            get { return _Company; }
        }

        private string _Email;
        public string Email
        {
            set { _Email = value; }
            get { return _Email; }
        }

        private string _Product;
        public string Product
        {
            set { _Product = value; }
            get { return _Product; }
        }

        private string _Version;
        public string Version
        {
            set { _Version = value; }
            get { return _Version; }
        }

        private string _Period;
        public string Period
        {
            set { _Period = value; }
            get { return _Period; }
        }

        private string _Limit;
        public string Limit
        {
            set { _Limit = value; }
            get { return _Limit; }
        }

        private string _LicenseId;
        public string LicenseId
        {
            set { _LicenseId = value; }
            get { return _LicenseId; }
        }


        /// <summary>
        /// Expects at least nine caret-separated parts in the order ToString writes them; fewer
        /// parts throw IndexOutOfRangeException, and extra parts are ignored.
        /// </summary>
        public void RequestFromString(string pString)
        {
            string[] Arrays = pString.Split('^');
            _FirstName = Arrays[0];
            _LastName = Arrays[1];
            _Company = Arrays[2];
            _Email = Arrays[3];
            _Product = Arrays[4];
            _Version = Arrays[5];
            _Period = Arrays[6];
            _Limit = Arrays[7];
            _LicenseId = Arrays[8];
        }

        /// <summary>
        /// Joins the fields with '^' and no escaping, so a value must not contain '^' if
        /// RequestFromString is to split it back correctly; a null field becomes empty text.
        /// </summary>
        public override string ToString()
        {
            return   _FirstName
                + '^' + _LastName
                + '^' + _Company
                + '^' + _Email
                + '^' + _Product
                + '^' + _Version
                + '^' + _Period
                + '^' + _Limit
                + '^' + _LicenseId;
        }
    }
}
