/*
 * Restates PC/SC return codes, the T=1 protocol value and four card-state flags as compile-time
 * constants, so native results can be compared against them without casting at each call site.
 */
namespace libPCSC
{
    /// <summary>
    /// winscard return codes, protocols and reader states as native values
    /// </summary>
    public static class WinSCard
    {
        /// <summary>
        /// Each code is cast to uint before nuint, so the native value is the zero-extended 32-bit
        /// code: the same low 32 bits that ReturnValues.UIntRet reads from a 64-bit pcsc-lite LONG.
        /// </summary>
        public const nuint SCARD_S_SUCCESS = (nuint)(uint)PCSC_RETURN.SCARD_S_SUCCESS;
        public const nuint SCARD_F_INTERNAL_ERROR = (nuint)(uint)PCSC_RETURN.SCARD_F_INTERNAL_ERROR;
        public const nuint SCARD_E_INVALID_HANDLE = (nuint)(uint)PCSC_RETURN.SCARD_E_INVALID_HANDLE;
        public const nuint SCARD_E_UNKNOWN_READER = (nuint)(uint)PCSC_RETURN.SCARD_E_UNKNOWN_READER;
        public const nuint SCARD_E_NO_SMARTCARD = (nuint)(uint)PCSC_RETURN.SCARD_E_NO_SMARTCARD;
        public const nuint SCARD_E_UNKNOWN_CARD = (nuint)(uint)PCSC_RETURN.SCARD_E_UNKNOWN_CARD;
        public const nuint SCARD_F_COMM_ERROR = (nuint)(uint)PCSC_RETURN.SCARD_F_COMM_ERROR;

        public const nuint SCARD_PROTOCOL_T1 = (nuint)(int)Protocols.SCARD_PROTOCOL_T1;

        /// <summary>
        /// The card states stay int so they can be combined or masked as bit flags.
        /// </summary>
        public const int SCARD_STATE_CHANGED = (int)CardState.CHANGED;
        public const int SCARD_STATE_EMPTY = (int)CardState.EMPTY;
        public const int SCARD_STATE_PRESENT = (int)CardState.PRESENT;
        public const int SCARD_STATE_INUSE = (int)CardState.INUSE;
    }
}
