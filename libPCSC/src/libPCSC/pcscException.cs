using System;

namespace libPCSC
{
    /// <summary>
    /// Exception for a winscard function that did not return SCARD_S_SUCCESS; the message names the return code.
    /// </summary>
    public class pcscException : Exception
    {
        /// <summary>
        /// The message is the enum name for the code, or the bare number when no member matches.
        /// </summary>
        public pcscException(UIntPtr Ret) : base(ReturnValues.UIntRet(Ret).ToString())
        {
        }
    }
}
