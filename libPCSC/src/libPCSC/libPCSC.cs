using System;
using System.Runtime.InteropServices;


namespace libPCSC
{

	
	/// <summary>
	/// Backed by long because codes such as 0x80100001 (2148532225) exceed int.MaxValue. Widen
	/// native results from an unsigned value before comparing, since (long)(int)0x80100001 is
	/// -2146435071 and matches no member.
	/// </summary>
	public enum PCSC_RETURN : long
	{
		/// <summary>
		/// The Description attribute repeats the trailing comment and is what reflection sees at
		/// run time, so change both together.
		/// </summary>
		[System.ComponentModel.Description("No error.")]SCARD_S_SUCCESS = 0x0, 	//No error.
		[System.ComponentModel.Description("An internal consistency check failed.")]SCARD_F_INTERNAL_ERROR = 0x80100001, 	//An internal consistency check failed.
		[System.ComponentModel.Description("The action was cancelled by an SCardCancel request.")]SCARD_E_CANCELLED = 0x80100002, 	//The action was cancelled by an SCardCancel request.
		[System.ComponentModel.Description("The supplied handle was invalid. ")]SCARD_E_INVALID_HANDLE = 0x80100003, 	//The supplied handle was invalid. 
		[System.ComponentModel.Description("One or more of the supplied parameters could not be properly interpreted.")]SCARD_E_INVALID_PARAMETER = 0x80100004, 	//One or more of the supplied parameters could not be properly interpreted.
		[System.ComponentModel.Description("Registry startup information is missing or invalid.")]SCARD_E_INVALID_TARGET = 0x80100005, 	//Registry startup information is missing or invalid.
		[System.ComponentModel.Description("Not enough memory available to complete this command.")]SCARD_E_NO_MEMORY = 0x80100006, 	//Not enough memory available to complete this command.
		[System.ComponentModel.Description("An internal consistency timer has expired.")]SCARD_F_WAITED_TOO_LONG = 0x80100007, 	//An internal consistency timer has expired.
		[System.ComponentModel.Description("The data buffer to receive returned data is too small for the returned data.")]SCARD_E_INSUFFICIENT_BUFFER = 0x80100008, 	//The data buffer to receive returned data is too small for the returned data.
		[System.ComponentModel.Description("The specified reader name is not recognized.")]SCARD_E_UNKNOWN_READER = 0x80100009, 	//The specified reader name is not recognized.
		[System.ComponentModel.Description("The user-specified timeout value has expired.")]SCARD_E_TIMEOUT = 0x8010000A, 	//The user-specified timeout value has expired.
		[System.ComponentModel.Description("The smart card cannot be accessed because of other connections outstanding.")]SCARD_E_SHARING_VIOLATION = 0x8010000B, 	//The smart card cannot be accessed because of other connections outstanding.
		[System.ComponentModel.Description("The operation requires a Smart Card, but no Smart Card is currently in the device.")]SCARD_E_NO_SMARTCARD = 0x8010000C, 	//The operation requires a Smart Card, but no Smart Card is currently in the device.
		[System.ComponentModel.Description("The specified smart card name is not recognized.")]SCARD_E_UNKNOWN_CARD = 0x8010000D, 	//The specified smart card name is not recognized.
		[System.ComponentModel.Description("The system could not dispose of the media in the requested manner.")]SCARD_E_CANT_DISPOSE = 0x8010000E, 	//The system could not dispose of the media in the requested manner.
		[System.ComponentModel.Description("The requested protocols are incompatible with the protocol currently in use with the smart card.")]SCARD_E_PROTO_MISMATCH = 0x8010000F, 	//The requested protocols are incompatible with the protocol currently in use with the smart card.
		[System.ComponentModel.Description("The reader or smart card is not ready to accept commands.")]SCARD_E_NOT_READY = 0x80100010, 	//The reader or smart card is not ready to accept commands.
		[System.ComponentModel.Description("One or more of the supplied parameters values could not be properly interpreted.")]SCARD_E_INVALID_VALUE = 0x80100011, 	//One or more of the supplied parameters values could not be properly interpreted.
		[System.ComponentModel.Description("The action was cancelled by the system, presumably to log off or shut down.")]SCARD_E_SYSTEM_CANCELLED = 0x80100012, 	//The action was cancelled by the system, presumably to log off or shut down.
		[System.ComponentModel.Description("An internal communications error has been detected.")]SCARD_F_COMM_ERROR = 0x80100013, 	//An internal communications error has been detected.
		[System.ComponentModel.Description("An internal error has been detected, but the source is unknown.")]SCARD_F_UNKNOWN_ERROR = 0x80100014, 	//An internal error has been detected, but the source is unknown.
		[System.ComponentModel.Description("An ATR obtained from the registry is not a valid ATR string.")]SCARD_E_INVALID_ATR = 0x80100015, 	//An ATR obtained from the registry is not a valid ATR string.
		[System.ComponentModel.Description("An attempt was made to end a non-existent transaction.")]SCARD_E_NOT_TRANSACTED = 0x80100016, 	//An attempt was made to end a non-existent transaction.
		[System.ComponentModel.Description("The specified reader is not currently available for use.")]SCARD_E_READER_UNAVAILABLE = 0x80100017, 	//The specified reader is not currently available for use.
		/// <summary>
		/// Warning codes (0x8010006x) sit between the errors here, and 0x8010002E comes before
		/// 0x8010001F. Declaration order carries no meaning; match members by value only.
		/// </summary>
		[System.ComponentModel.Description("The reader cannot communicate with the card, due to ATR string configuration conflicts.")]SCARD_W_UNSUPPORTED_CARD = 0x80100065, 	//The reader cannot communicate with the card, due to ATR string configuration conflicts.
		[System.ComponentModel.Description("The smart card is not responding to a reset.")]SCARD_W_UNRESPONSIVE_CARD = 0x80100066, 	//The smart card is not responding to a reset.
		[System.ComponentModel.Description("Power has been removed from the smart card, so that further communication is not possible.")]SCARD_W_UNPOWERED_CARD = 0x80100067, 	//Power has been removed from the smart card, so that further communication is not possible.
		[System.ComponentModel.Description("The smart card has been reset, so any shared state information is invalid.")]SCARD_W_RESET_CARD = 0x80100068, 	//The smart card has been reset, so any shared state information is invalid.
		[System.ComponentModel.Description("The smart card has been removed, so further communication is not possible.")]SCARD_W_REMOVED_CARD = 0x80100069, 	//The smart card has been removed, so further communication is not possible.
		[System.ComponentModel.Description("The PCI Receive buffer was too small.")]SCARD_E_PCI_TOO_SMALL = 0x80100019, 	//The PCI Receive buffer was too small.
		[System.ComponentModel.Description("The reader driver does not meet minimal requirements for support.")]SCARD_E_READER_UNSUPPORTED = 0x8010001A, 	//The reader driver does not meet minimal requirements for support.
		[System.ComponentModel.Description("The reader driver did not produce a unique reader name.")]SCARD_E_DUPLICATE_READER = 0x8010001B, 	//The reader driver did not produce a unique reader name.
		[System.ComponentModel.Description("The smart card does not meet minimal requirements for support.")]SCARD_E_CARD_UNSUPPORTED = 0x8010001C, 	//The smart card does not meet minimal requirements for support.
		[System.ComponentModel.Description("The Smart card resource manager is not running.")]SCARD_E_NO_SERVICE = 0x8010001D, 	//The Smart card resource manager is not running.
		[System.ComponentModel.Description("The Smart card resource manager has shut down.")]SCARD_E_SERVICE_STOPPED = 0x8010001E, 	//The Smart card resource manager has shut down.
		[System.ComponentModel.Description("Cannot find a smart card reader.")]SCARD_E_NO_READERS_AVAILABLE = 0x8010002E, 	//Cannot find a smart card reader.
		[System.ComponentModel.Description("Card inserted.")]SCARD_W_INSERTED_CARD = 0x8010006A, 	//Card inserted.
		[System.ComponentModel.Description("Feature not supported")]SCARD_E_UNSUPPORTED_FEATURE = 0x8010001F, 	//Feature not supported
	}
	
	public enum Protocols
		:int
	{
		SCARD_PROTOCOL_UNDEFINED = 0x00000000,  // protocol not set
		SCARD_PROTOCOL_T0 = 0x00000001,  // T=0 active protocol.
		SCARD_PROTOCOL_T1 = 0x00000002,  // T=1 active protocol.
		/// <summary>
		/// Tx is T0 | T1 (1 | 2 = 3). Test for a single protocol with a bitwise AND, because an
		/// equality test misses the combined value.
		/// </summary>
		SCARD_PROTOCOL_Tx = 0x00000003,  // T=0 or T=1 active protocol.
		/// <summary>
		/// RAW uses bit 16, clear of the T0/T1 bits, so it can be combined with them without
		/// overlap.
		/// </summary>
		SCARD_PROTOCOL_RAW = 0x00010000,  // Raw active protocol.
	}
	
	/// <summary>
	/// With no StructLayout attribute, C# lays struct fields out sequentially. Field order and
	/// widths here set the native offsets, so reordering or resizing a field breaks marshalling.
	/// </summary>
	[Serializable]
	public struct READERSTATE32
	{
		/// <summary>
		/// A string field marshals as a pointer to the reader name, not as inline characters.
		/// </summary>
		public string szReader;
		public IntPtr pvUserData;
		public UInt32 dwCurrentState;
		public UInt32 dwEventState;
		/// <summary>
		/// cbAtr counts how many leading bytes of rgbAtr hold the ATR.
		/// </summary>
		public UInt32 cbAtr;
		/// <summary>
		/// ByValArray embeds exactly 36 bytes inline. Marshalling to native fails unless rgbAtr
		/// holds exactly 36 elements.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]	 
		public Byte[] rgbAtr;
	}
	
	/// <summary>
	/// This differs from READERSTATE32 only in the three counters, which are 8 bytes each instead
	/// of 4. That shifts every offset after pvUserData, so use the variant whose widths match the
	/// native side.
	/// </summary>
	[Serializable]
	public struct READERSTATE64
	{
		public string szReader;
		public IntPtr pvUserData;
		public UInt64 dwCurrentState;
		public UInt64 dwEventState;
		public UInt64 cbAtr;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]	 
		public Byte[] rgbAtr;
	}
	

	public enum SCARD_CardScope
		:int
	{
		
		[System.ComponentModel.Description("...")]SCARD_SCOPE_USER = 0x00,  // Scope in user space
		[System.ComponentModel.Description("...")]SCARD_SCOPE_TERMINAL = 0x01,  // Scope in terminal
		[System.ComponentModel.Description("...")]SCARD_SCOPE_SYSTEM = 0x02,  // Scope in system
	}
	
	
	public enum SCARD_Disposition
		:int
	{
		
		[System.ComponentModel.Description("Karte bleibt in unverändertem Zustand.")]SCARD_LEAVE_CARD = 0x0000,  // Don't do anything special on close
		[System.ComponentModel.Description("Es wird ein Kartenreset durchgeführt.")]SCARD_RESET_CARD = 0x0001,  // Reset the card on close
		[System.ComponentModel.Description("...")]SCARD_UNPOWER_CARD = 0x0002,  // Power down the card on close
		[System.ComponentModel.Description("...")]SCARD_EJECT_CARD = 0x0003,  // Eject the card on close
	}
	
	
	public enum SCARD_ShareMode
		:int
	{
		
		[System.ComponentModel.Description("Die Karte wird exclusiv belegt.")]SCARD_SHARE_EXCLUSIVE = 0x0001,  // Exclusive mode only
		[System.ComponentModel.Description("Die Karte wird im shared Modus belegt.")]SCARD_SHARE_SHARED = 0x0002,  // Shared mode only
		[System.ComponentModel.Description("...")]SCARD_SHARE_DIRECT = 0x0003,  // Raw mode only
	}
	
	
	/// <summary>
	/// Values step by 4 and so occupy only bits 2 and 3 (mask 0x0C). They can be ORed into a byte
	/// whose bits 0 and 1 carry another setting.
	/// </summary>
	public enum eFileInfo
		:int
	{
		
		[System.ComponentModel.Description("File Control Information.")]FileInfo_FCI = 0x00, 
		[System.ComponentModel.Description("File Control Parameters.")]FileInfo_FCP = 0x04, 
		[System.ComponentModel.Description("FMD.")]FileInfo_FMD = 0x08, 
		/// <summary>
		/// NONE has both bits set (0x0C). It is not the zero value, so a zero test finds FCI, not
		/// NONE.
		/// </summary>
		[System.ComponentModel.Description("No File Info.")]FileInfo_NONE = 0x0C, 
	}

}
