/*
 * Works out how many licensed days remain by reading the first .lic file in the working folder,
 * checking its RSA signature against a built-in public key, and comparing the licence period with
 * the day count kept by Trial. The result is computed on construction and again after
 * InstallLicenseFile, and Checked exposes it: -1 for an unlimited licence, 0 for an expired, badly
 * signed, missing or unreadable one, and otherwise the days left.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Sunny.Cryptography;

namespace Sunny.License
{
    public class LicenseCheck
    {
        private long _Checked;
        public long Checked
        {
            get { return _Checked; }
        }

        public LicenseCheck()
        {
            _Checked = Check();
        }

        /// <summary>
        /// Renames each existing .lic file to .lic.bak, deleting an old backup first when the
        /// rename fails, so the newly copied file is the only .lic file Check finds.
        /// </summary>
        public void InstallLicenseFile(string FileName)
        {
            string Folder = SingletonBase<Settings>.Instance.WorkingFolder;

            foreach (string Each in Directory.GetFiles(Folder,"*.lic"))
            {
                try
                {
                    File.Move(Each, Each + ".bak");
                }
                catch
                {
                    File.Delete(Each + ".bak");
                    File.Move(Each, Each + ".bak");
                }
            }

            File.Copy(FileName,SingletonBase<Settings>.Instance.WorkingFolder
                                    +"/"+Path.GetFileName(FileName));

            _Checked = Check();
        }

        /// <summary>
        /// Any exception, such as no .lic file at index 0 or a missing separator, is caught and
        /// yields 0.
        /// </summary>
        private long Check()
        {
            long Result;

            try
            {
                string Folder = SingletonBase<Settings>.Instance.WorkingFolder;

                string LicFile = Directory.GetFiles(Folder, "*.lic")[0];

                FileStream Stream = new FileStream(LicFile, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] RequestIDBytes = new byte[Stream.Length];
                Stream.Read(RequestIDBytes, 0, RequestIDBytes.Length);
                Stream.Close();

                string RequestIDString = System.Text.Encoding.UTF8.GetString(RequestIDBytes);

                // Text before the last six-caret separator is the signed data, and text after it
                // is the Base64 signature.
                string DigestData = RequestIDString.Substring(0, RequestIDString.LastIndexOf("^^^^^^"));
                string Sign = RequestIDString.Substring(RequestIDString.LastIndexOf("^^^^^^") + 6);

                RSA rsa = new RSA();

                rsa.E = Convert.FromBase64String("AQAB");
                rsa.N = Convert.FromBase64String("zEKtdLe8qwVahg89HY2kz4xwOsfDtERL+KKL3mTa7Gw1taQf9/SKIEnBKyDkBbG"
                                               + "ryXsc2AmcSrx3QWaxc1PeOSaN1nEck+N30vv0rNzaFGiY00dL3FkQSGsJwp/a9VX"
                                               + "yIz4jqb0bo3T+/Z1ijBqncewR8loYr9YDDQKlRonMuEM=");
                if (rsa.VerifySign(new MemoryStream(Encoding.UTF8.GetBytes(DigestData)), Convert.FromBase64String(Sign)))
                {
                    string[] InfoArray = RequestIDString.Split('^');
                    // Constructing Trial also advances and rewrites its stored counters, so each
                    // check counts as a launch.
                    Trial AppTrial = new Trial();
                    // Field 6 is the Period field in the caret-joined layout that LicenseInfo
                    // writes.
                    if (InfoArray[6] == "Infinity")
                    {
                        Result = -1;
                    }
                    else
                    {
                        // Days left are Period minus the Trial day count, floored at 0: Period 30
                        // with 12 days used gives 18, and with 40 days used gives 0.
                        Result = 
                            (AppTrial.intDays > Convert.ToUInt32(InfoArray[6])) ?
                            0 : Convert.ToUInt32(InfoArray[6]) - AppTrial.intDays;
                    }
                }
                else
                {
                    Result = 0;
                }
            }
            catch
            {
                Result = 0;
            }

            return Result;
        }
    }
}
