namespace libPCSC
{
    /// <summary>
    /// State change of a reader, as reported by watchReaders
    /// </summary>
    public class readerChange
    {
        /// <summary>
        /// These mirror CardState values as uint, so OldState and NewState can be tested bit by
        /// bit, e.g. (NewState &amp; SCARD_STATE_PRESENT) != 0.
        /// </summary>
        public const uint SCARD_STATE_UNKNOWN = (uint)CardState.UNKNOWN;
        public const uint SCARD_STATE_PRESENT = (uint)CardState.PRESENT;
        public const uint SCARD_STATE_MUTE = (uint)CardState.MUTE;

        /// <summary>
        /// Reader name
        /// </summary>
        public string Reader;

        /// <summary>
        /// ATR of the card in the reader
        /// </summary>
        public byte[] ATR;

        /// <summary>
        /// State before the change (SCARD_STATE_* bits)
        /// </summary>
        public uint OldState;

        /// <summary>
        /// State after the change (SCARD_STATE_* bits)
        /// </summary>
        public uint NewState;
    }
}
