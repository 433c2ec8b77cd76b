namespace libPCSC.pcscWrapper
{
    /// <summary>
    /// Parts of the microSD reader name: name + version + name2
    /// </summary>
    internal static class strMicroSDUI
    {
        /// <summary>
        /// Each property calls its getter on every read, so the text is built again each time
        /// rather than stored.
        /// </summary>
        internal static string name => ba.bl.aD();
        internal static string name2 => ba.bl.ad();

        /// <summary>
        /// Version the name carries by default (raw_microSD_ini), replaced by microSdConfiguration.ReplaceVersion
        /// </summary>
        internal static string getMySdName => ba.bl.aU();
    }
}
