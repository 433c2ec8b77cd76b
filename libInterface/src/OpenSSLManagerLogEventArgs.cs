using System;

namespace libInterface
{
    /// <summary>
    /// One line of OpenSSL output (or a log text) reported by OpenSSLManager.LogEvent
    /// </summary>
    public class OpenSSLManagerLogEventArgs : EventArgs
    {
        /// <summary>
        /// Set once by the constructor; handlers read the field directly.
        /// </summary>
        public string LogString;

        public OpenSSLManagerLogEventArgs(string logString)
        {
            LogString = logString;
        }
    }
}
