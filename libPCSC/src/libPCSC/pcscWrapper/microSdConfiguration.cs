/*
 * Holds fixed settings for one card configuration: a name made by wrapping a version string
 * between two strMicroSDUI strings, an ATR byte array, and the pause and retry count for status
 * polling.
 */
using System;


namespace libPCSC.pcscWrapper
{
    public class microSdConfiguration
    {
        private string MyVersion;

        public microSdConfiguration(string Version)
        {
            this.MyVersion = strMicroSDUI.name + Version + strMicroSDUI.name2;
        }

        public string MyName
        {
            get { return MyVersion; }
        }

        public void ReplaceVersion(string Version)
        {
            // Every occurrence of strMicroSDUI.getMySdName in the current name is swapped for
            // Version; if it is absent, the name stays unchanged.
            MyVersion = MyVersion.Replace(strMicroSDUI.getMySdName, Version);
        }


        private byte[] MyAtrBytes = new byte[] { 
            0x3B, 0xBF, 0xB6, 0x00, 0x81, 0x31, 0xFE, 0x5D, 0x00, 0x64, 0x04, 0x28, 0x03, 0x02, 0x31, 0xC0, 
            0x73, 0xF7, 0x01, 0xD0, 0x00, 0x90, 0x00, 0x67
        };

        /// <summary>
        /// Returns the field's own array, so writes by a caller change this object's ATR.
        /// </summary>
        public byte[] MyATR { get { return MyAtrBytes; } }

        // Sleeping time between status checking retries
        private int MyStatusSleepingTime = 25;

        // How many times is status checking retried
        private int MyStatusRetries = 300;

        /// <summary>
        /// With the defaults, status checking waits at most 300 × 25 = 7500 sleep units in total.
        /// </summary>
        public int StatusSleepingTime { get { return MyStatusSleepingTime; } }
        public int StatusRetries { get { return MyStatusRetries; } }
    }
}
