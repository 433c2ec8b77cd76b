namespace libSmartCard
{
    /// <summary>
    /// State of a PIN, as the card tells it on a VERIFY without data.
    /// </summary>
    public class PinStatus
    {
        internal PinStatus(short SW)
        {
            statusword = SW;
            // The mask undoes the short's sign extension: 90 00, stored as -28672, becomes 0x9000.
            int sw = SW & 0xFFFF;
            Found = sw == 0x9000 || (sw & 0xFFF0) == 0x63C0 || sw == 0x6983 || sw == 0x6984;
            // 63 C2 gives RetryCount 2. Every other word gives 0, so 0 alone does not mean Locked.
            RetryCount = (sw & 0xFFF0) == 0x63C0 ? sw & 0x0F : 0;
            Locked = sw == 0x6983;
            NullPin = sw == 0x6984;
        }

        /// <summary>the card knows the PIN</summary>
        public bool Found { get; private set; }

        /// <summary>the PIN still has its NullPIN / transport value</summary>
        public bool NullPin { get; private set; }

        /// <summary>no tries left</summary>
        public bool Locked { get; private set; }

        /// <summary>tries left (63 Cx)</summary>
        public int RetryCount { get; private set; }

        /// <summary>status word of the VERIFY</summary>
        public short statusword { get; private set; }
    } // End Class PinStatus
}
