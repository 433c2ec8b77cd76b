namespace libSmartCard.UI
{
    /// <summary>
    /// A reader and whether a card is in it.
    /// </summary>
    public class ReaderListItem
    {
        public ReaderListItem(string ReaderName, bool IsEmpty)
        {
            // Both values are set only here.
            this.ReaderName = ReaderName;
            this.IsEmpty = IsEmpty;
        }

        /// <summary>name of the reader</summary>
        public string ReaderName { get; private set; }

        /// <summary>true when no card is in the reader</summary>
        public bool IsEmpty { get; private set; }
    } // End Class ReaderListItem
}
