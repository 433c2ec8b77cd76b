using System;

namespace libPCSC
{
    /// <summary>
    /// Reads the return codes of the winscard functions. pcsc-lite on 64-bit Linux returns a 64-bit LONG,
    /// Windows a 32-bit one: only the low 32 bits carry the code.
    /// </summary>
    public static class ReturnValues
    {
        /// <summary>
        /// Return code as PCSC_RETURN
        /// </summary>
        public static PCSC_RETURN UIntRet(UIntPtr Ret)
        {
            // The upper 32 bits are dropped, so a 64-bit LONG and a 32-bit one holding the same
            // code compare equal.
            return (PCSC_RETURN)(uint)Ret.ToUInt64();
        }

        /// <summary>
        /// true if the return code is Expected
        /// </summary>
        public static bool IsRet(UIntPtr Ret, PCSC_RETURN Expected)
        {
            return UIntRet(Ret) == Expected;
        }
    }
}
