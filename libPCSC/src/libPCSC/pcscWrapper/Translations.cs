/*
 * Exposes the log texts that pcscWrapperuSD writes as read-only properties. Each property has no
 * backing field and calls its source again on every access, so nothing is cached here. The texts
 * come from two sources: some are taken from rmPCSC, so both wrappers log the same wording, and
 * the rest come directly from ba.bl accessors.
 */
namespace libPCSC.pcscWrapper
{
    /// <summary>
    /// Log texts of pcscWrapperuSD
    /// </summary>
    internal static class Translations
    {
        /// <summary>
        /// These six texts forward to rmPCSC, so changing a text there changes it in the microSD
        /// log as well as in pcscWrapperLocal's log.
        /// </summary>
        internal static string APDUSep => rmPCSC.ep;
        internal static string LogCSPContexReaderExists => rmPCSC.SRC_Handle;
        internal static string LogCSPContexIsCardConnected => rmPCSC.SRT_Handle;
        internal static string uSD_ReaderNamePasssedIn => rmPCSC.CRSc;
        internal static string pcscWrapperLinuxReaderExistsResult => rmPCSC.ec;
        internal static string pcscWrapperLinuxTransmitEnter => rmPCSC.stdAD;

        /// <summary>
        /// From here on, every text calls a ba.bl accessor directly and is used by no rmPCSC
        /// property, so changing one affects only this wrapper's messages.
        /// </summary>
        internal static string uSD_TestCardWriteF => ba.bl.au();
        internal static string uSD_TestCardCanWrite => ba.bl.aV();
        internal static string uSD_TestCardReadF => ba.bl.av();
        internal static string uSD_TestCardCanRead => ba.bl.aW();
        internal static string uSD_Fat32 => ba.bl.aw();
        internal static string uSD_Fat => ba.bl.aX();
        internal static string uSD_VolName => ba.bl.ax();
        internal static string uSD_FoundReader => ba.bl.aY();
        internal static string uSD_FoundCard => ba.bl.ay();
        internal static string uSD_NoCardFound => ba.bl.aZ();
        internal static string uSD_Write_BufferEmpty => ba.bl.az();
        internal static string uSD_Write_BufferLengthWrong => ba.bl.BA();
        internal static string uSD_Write_CopyToLocalBuffer => ba.bl.Ba();
        internal static string uSD_Read_OpenedFile => ba.bl.BB();
        internal static string uSD_Read_LogReadStatus => ba.bl.Bb();
        internal static string uSD_Read_LogPos => ba.bl.BC();
        internal static string uSD_Read_LogError => ba.bl.Bc();
        internal static string uSD_waitLog => ba.bl.BD();
        internal static string uSD_Read_FileError => ba.bl.Bd();
        internal static string uSD_Read_PrintData => ba.bl.BE();
        internal static string uSD_Read_PrintData2 => ba.bl.Be();
        internal static string uSD_Read_PrintData3 => ba.bl.BF();
        internal static string uSD_Exit_while_max => ba.bl.Bf();
        internal static string uSD_WriteData => ba.bl.BG();
        internal static string uSD_Write_WaitForData => ba.bl.Bg();
        internal static string uSD_Write_Read => ba.bl.BH();
    }
}
