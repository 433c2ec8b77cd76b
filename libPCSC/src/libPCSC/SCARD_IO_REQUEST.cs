using System.Runtime.InteropServices;

namespace libPCSC
{
    /// <summary>
    /// Protocol control information of SCardTransmit. pcsc-lite declares both fields as unsigned long
    /// (64 bits on 64-bit Linux).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct SCARD_IO_REQUEST
    {
        /// <summary>
        /// nuint follows the process word size, so the struct is 8 bytes in a 32-bit process and 16
        /// in a 64-bit one.
        /// </summary>
        public nuint dwProtocol;
        public nuint cbPciLength;

        /// <summary>
        /// PCI for T=0
        /// </summary>
        public static SCARD_IO_REQUEST T0 = new SCARD_IO_REQUEST { dwProtocol = (nuint)(int)Protocols.SCARD_PROTOCOL_T0, cbPciLength = (nuint)Marshal.SizeOf(typeof(SCARD_IO_REQUEST)) };

        /// <summary>
        /// PCI for T=1
        /// </summary>
        public static SCARD_IO_REQUEST T1 = new SCARD_IO_REQUEST { dwProtocol = (nuint)(int)Protocols.SCARD_PROTOCOL_T1, cbPciLength = (nuint)Marshal.SizeOf(typeof(SCARD_IO_REQUEST)) };
    }
}
