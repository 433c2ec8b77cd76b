using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace libPCSC
{
	#region MISC

    public struct LogInfo
    {
        public LogLevel Level;
        public string LogFileName;
        public string ApplicationName;
        public string Description;
    }

	/// <summary>
	/// Pack = 1 removes padding, so the marshalled size is 275 bytes: 19 header bytes, then abData.
	/// The shorts and the int are laid out in machine byte order. Example for wPINMaxExtraDigit:
	/// 0x0408 means 4 to 8 digits.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	[Serializable]
	public struct CCID_PIN_VERIFY_STRUCTURE
	{
		public byte bTimeOut;                                                      /* Timeout is seconds (00 means use default timeout) */
		public byte bTimeOut2;                                                     /* Timeout in seconds after first key stroke */
		public byte bmFormatString;                                                /* Formatting Options */
		public byte bmPINBlockString;                                              /* Bits 7-4 bit size of PIN length in APDU,
                                                                                   * Bits 3-0 PIN block size in bytes after justification and formatting
                                                                                   */
		public byte bmPINLengthFormat;                                             /* Bits 7-5 RFU,
                                                                                   * Bit 4 set if system units are bytes clear if 
                                                                                   * system units are bits Bits 3-0 PIN length position in system units 
                                                                                   */
		public short wPINMaxExtraDigit;                                            /* 0xXXYY XX is minimum PIN size in digits YY is
                                                                                   * maximum 
                                                                                   */
		public byte bEntryValidationCondition;                                     /* Conditions under which PIN entry should be 
                                                                                   * considered complete
                                                                                   */
		public byte bNumberMessage;                                                /* Number of messages to display for PIN verification */
		public short wLangId;                                                      /* Language for messages */
		public byte bMsgIndex;                                                     /* Message index (should be 00) */
		/// <summary>
		/// bTeoPrologue must be exactly 3 bytes long; an array of any other length makes
		/// marshalling throw.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
		public byte[] bTeoPrologue;                                                /* T=1 block prologue field to use (fill with
                                                                                   * 00) */
		public int ulDataLength;                                                   /* length of Data to be sent to the ICC */
		/// <summary>
		/// abData must always be exactly 256 bytes long, even when ulDataLength is smaller.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
		public byte[] abData;                                                      /* Data to send to the ICC */
	}

    /// <summary>
    /// The values are bit flags and several are set at once, e.g. PRESENT | INUSE = 0x0120. Without
    /// [Flags], ToString of such a combination prints the number.
    /// </summary>
    public enum CardState : uint
    {
        [Description( "Application wants status" )]       UNAWARE = 0x0000,/**< App wants status */
        [Description( "Ignore this reader" )]             IGNORE = 0x0001, /**< Ignore this reader */
        [Description( "State has changed" )]              CHANGED = 0x0002,/**< Card state has changed */
        [Description( "Reader unknown" )]                 UNKNOWN = 0x0004,/**< Reader unknown */
        [Description( "Status unavailable" )]             UNAVAILABLE = 0x0008, /**< Status unavailable */
        [Description( "Card removed" )]                   EMPTY = 0x0010, /**< Card removed */
        [Description( "Card inserted" )]                  PRESENT = 0x0020, /**< Card inserted */
        [Description( "ATR matches card" )]               ATRMATCH = 0x0040, /**< ATR matches card */
        [Description( "Exclusive Mode" )]                 EXCLUSIVE = 0x0080, /**< Exclusive Mode */
        [Description( "Shared Mode" )]                    INUSE = 0x0100, /**< Shared Mode */
        [Description( "Unresponsive card" )]              MUTE = 0x0200, /**< Unresponsive card */
        [Description( "Unpowered card" )]                 UNPOWERED = 0x0400, /**< Unpowered card */
    }

    /// <summary>
    /// Comparing by number puts Info (4) above Debug (3); All (5) is the highest.
    /// </summary>
    public enum LogLevel
    {
        [Description( "No Logging" )]       NoLog=0,
        [Description( "Log Errors" )]       Error=1,
        [Description( "Log Warnings" )]     Warning=2,
        [Description( "Debug Logging" )]    Debug=3,
        [Description( "Log Info" )]         Info=4,
        [Description( "Log all" )]          All=5
    }
	#endregion
}
