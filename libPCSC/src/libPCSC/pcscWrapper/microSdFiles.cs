namespace libPCSC.pcscWrapper
{
    /// <summary>
    /// Names of the two exchange files on the microSD card (pcscWrapperuSD): the data file and the status file
    /// </summary>
    internal static class microSdFiles
    {
        /// <summary>
        /// Expression-bodied: the name is fetched on each access, not stored.
        /// </summary>
        internal static string DataFile => ba.bl.BI();
        internal static string StatusFile => ba.bl.Bh();
    }
}
