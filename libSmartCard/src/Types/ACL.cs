namespace libSmartCard.Types
{
    /// <summary>
    /// Access rules of a file (value of FCP tag 86): pairs of command (84 01 INS) and condition (90 00 = always).
    /// </summary>
    public class ACL
    {
        /// <summary>certificate file: read, update, delete always</summary>
        public static ACL Certificate_TCOS3
        {
            // Each get builds a new array and ACL, so changing one result's Rules never touches
            // another. Each rule is five bytes, e.g. 84 01 B0 90 00.
            get { return new ACL(new byte[] { 0x84, 0x01, 0xB0, 0x90, 0x00, 0x84, 0x01, 0xD6, 0x90, 0x00, 0x84, 0x01, 0xE4, 0x90, 0x00 }); }
        }

        /// <summary>certificate file on TCOS 2</summary>
        public static ACL Certificate_TCOS2
        {
            // Same bytes as TCOS 3.
            get { return Certificate_TCOS3; }
        }

        /// <summary>every command always</summary>
        public static ACL TCOS3_ALL
        {
            // Just the condition 90 00, with no 84 01 INS before it.
            get { return new ACL(new byte[] { 0x90, 0x00 }); }
        }

        /// <summary>every command always on TCOS 2</summary>
        public static ACL TCOS2_ALL
        {
            get { return TCOS3_ALL; }
        }

        /// <summary>
        /// The array is stored as given; later changes by the caller show up in Rules.
        /// </summary>
        public ACL(byte[] Rules)
        {
            this.Rules = Rules;
        }

        /// <summary>the rules as the card stores them</summary>
        public byte[] Rules { get; private set; }
    } // End Class ACL
}
