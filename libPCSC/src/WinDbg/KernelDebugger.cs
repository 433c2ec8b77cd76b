namespace WinDbg
{
    /// <summary>
    /// Names of the two exchange files on the microSD card (pcscWrapperuSD): the data file and the status file
    /// </summary>
    internal static class KernelDebugger
    {
        internal static string key_StreamDebugger => ba.bl.BI();
        internal static string key_StreamDebugger2 => ba.bl.Bh();
    }
}
