/*
 * Gives pcscWrapperLocal its log wording, with each text evaluated on every read. Translations
 * forwards six of these properties, so those texts also appear in the microSD wrapper's log.
 */
namespace libPCSC
{
    /// <summary>
    /// Log texts of pcscWrapperLocal
    /// </summary>
    internal static class rmPCSC
    {
        /// <summary>
        /// ep, SRC_Handle, SRT_Handle, CRSc, ec and stdAD are also read through Translations.
        /// </summary>
        internal static string ep => ba.bl.aN();
        internal static string SCEC_Handle => ba.bl.an();
        internal static string SRC_Handle => ba.bl.aO();
        internal static string NR => ba.bl.ao();
        internal static string ec => ba.bl.aP();
        internal static string CRSc => ba.bl.ap();
        internal static string LRL => ba.bl.aQ();
        internal static string p => ba.bl.aq();
        internal static string gsr => ba.bl.aR();
        internal static string SRT_Handle => ba.bl.ar();
        internal static string stdAD => ba.bl.aS();
        internal static string eV => ba.bl.@as();
        internal static string st_1 => ba.bl.aT();
        internal static string p1 => ba.bl.at();
    }
}
