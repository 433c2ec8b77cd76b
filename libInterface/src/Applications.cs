namespace libInterface
{
    /// <summary>
    /// An application the host found on the card; KeyInfo.getKeyConfiguration matches its AID (hex string) with the product XML
    /// </summary>
    public class Applications
    {
        public string AID;
        public string Name;

        /// <summary>
        /// Both values are kept exactly as passed, with no checks or conversion.
        /// </summary>
        public Applications(string aid, string name)
        {
            AID = aid;
            Name = name;
        }
    }
}
