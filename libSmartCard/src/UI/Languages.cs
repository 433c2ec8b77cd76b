namespace libSmartCard.UI
{
    /// <summary>
    /// the languages of the user interface
    /// </summary>
    public enum Languages
    {
        /// <summary>
        /// The order doesn't matter to LanguageManager; it compares by name.
        /// </summary>
        German,
        English,
        /// <summary>
        /// the language of the system (German or English)
        /// </summary>
        Auto,
        /// <summary>
        /// no particular language (no dialogs)
        /// </summary>
        Whatever
    }
}
