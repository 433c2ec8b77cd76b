using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace libSmartCard.Utility
{
    /// <summary>
    /// Facts about the running process.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// P/Invoke binds libc only on the first call. Windows never reaches that call, so it needs
        /// no such library.
        /// </summary>
        [DllImport("libc")]
        private static extern uint geteuid();

        /// <summary>
        /// True when the process runs with administrator rights (on Unix: as root).
        /// </summary>
        public static bool IsProcessElevated
        {
            get
            {
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    // This tests the effective user id, so a process started through sudo or a
                    // setuid-root binary reports true.
                    return geteuid() == 0;
                }
                return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    } // End Class Helper
}
