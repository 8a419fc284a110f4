/*
 * Keeps a running count of elapsed calendar days and of launches in remission.dat in the working
 * folder, updating both each time a Trial is constructed. The file must already exist and holds a
 * 4-byte day count, the 8-byte ticks of the last recorded date and a 4-byte launch count, read and
 * rewritten in that order with BitConverter.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace Sunny.License
{
    public sealed class Trial
    {
        private uint _DaysCounter;
        public uint Days
        {
            get { return _DaysCounter; }
        }
        /// <summary>
        /// Same value as Days, but visible only inside the assembly, where LicenseCheck reads it.
        /// </summary>
        internal uint intDays
        {
            get { return _DaysCounter; }
        }

        private uint _LaunchCounter;
        public uint Launch
        {
            get { return _LaunchCounter; }
        }

        public Trial()
        {
            Increment();
        }

        private void Increment()
        {
            FileStream stream = new FileStream(SingletonBase<Settings>.Instance.WorkingFolder + "\\remission.dat", FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            byte[] daysCounter = new byte[4];
            byte[] lastDate = new byte[8];
            byte[] launchCounter = new byte[4];

            stream.Read(daysCounter, 0, 4);
            uint dayCounter = BitConverter.ToUInt32(daysCounter, 0);

            stream.Read(lastDate, 0, 8);
            ulong previousTicks = BitConverter.ToUInt64(lastDate, 0);

            stream.Read(launchCounter, 0, 4);
            uint previousLaunch = BitConverter.ToUInt32(launchCounter, 0);
            previousLaunch++;

            // Taking the date at midnight makes every difference a whole number of days.
            long currentTicks = (DateTime.Now.Date).Ticks;

            // A stored ulong.MaxValue marks the first run and makes the elapsed time zero.
            if (previousTicks == ulong.MaxValue)
            {
                previousTicks = (ulong)currentTicks;
            }

            // The absolute difference is used, so a clock set back also adds days: a stored date
            // two days after today still adds 2.
            long deltaTicks = ((currentTicks - (long)previousTicks) > 0) ?
                currentTicks - (long)previousTicks
                :
                (long)previousTicks - currentTicks;

            TimeSpan daySpan = TimeSpan.FromTicks(deltaTicks);
            double days = daySpan.Days;

            // A count of 5 with the last date three days ago becomes 8, and today becomes the new
            // last date.
            dayCounter += (uint)days;
            previousTicks = (ulong)currentTicks;

            _DaysCounter = dayCounter;
            _LaunchCounter = previousLaunch;

            // Rewinds to overwrite the same 16 bytes in place.
            stream.Seek(0, SeekOrigin.Begin);

            daysCounter = BitConverter.GetBytes(dayCounter);
            stream.Write(daysCounter, 0, daysCounter.Length);

            lastDate = BitConverter.GetBytes(previousTicks);
            stream.Write(lastDate, 0, lastDate.Length);

            launchCounter = BitConverter.GetBytes(previousLaunch);
            stream.Write(launchCounter, 0, launchCounter.Length);

            stream.Close();
        }

        private void CheckDate()
        {
        }
    }
}
