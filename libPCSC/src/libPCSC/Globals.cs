using System;

namespace libPCSC
{
    /// <summary>
    /// Values of the winscard interface
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Handle returned when no context could be established
        /// </summary>
        public static readonly UIntPtr SCARD_INVALID_HANDLE = UIntPtr.Zero;

        /// <summary>
        /// Timeout of SCardGetStatusChange: wait without end
        /// </summary>
        public static readonly UIntPtr SCARD_INFINITE = (UIntPtr)0xFFFFFFFF;
    }
}
