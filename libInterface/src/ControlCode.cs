namespace libInterface
{
    /// <summary>
    /// The events a plug-in reports to its host (and the host to all plug-ins) through GlobalCardControlArgs
    /// </summary>
    public enum ControlCode
    {
        /// <summary>
        /// The values are implicit, so inserting a member shifts the number of every member after
        /// it.
        /// </summary>
        PinEntered,
        PinWrongTry,
        PinLocked,
        PinUnlocked,
        PinStatus,
        ProgressStart,
        ProgressEnd,
        WaitCursorStart,
        WaitCursorEnd,
        CardRemoved,
        ReloadPlugIn,
        ReloadCard
    }
}
