namespace libInterface
{
    /// <summary>
    /// Error codes that showMessage maps to a title and a text
    /// </summary>
    public enum Codes
    {
        /// <summary>
        /// Values take their number from declaration order starting at zero, so new codes belong at
        /// the end.
        /// </summary>
        UnknownError,
        ReaderNotConnected
    }
}
