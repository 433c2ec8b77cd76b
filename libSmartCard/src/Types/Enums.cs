namespace libSmartCard.Types
{
    /// <summary>
    /// Life cycle status of a file (FCP tag 8A, ISO 7816-4).
    /// </summary>
    public enum LifeCycleStatus : byte
    {
        /// <summary>
        /// These values are the byte stored under tag 8A.
        /// </summary>
        PersonalizationMode = 0x03,
        Operational_Activated = 0x05,
    }

    /// <summary>
    /// File category in the file descriptor byte (ISO 7816-4: working EF).
    /// </summary>
    public enum InternalFileType : byte
    {
        /// <summary>
        /// Cast to byte for the descriptor byte, like the other enums here.
        /// </summary>
        WorkEF = 0x00,
    }

    /// <summary>
    /// Structure of a record file in the file descriptor byte.
    /// </summary>
    public enum FileDescriptor : byte
    {
        /// <summary>internal EF, linear variable records</summary>
        RSAKey = 0x0C,
    }
}
