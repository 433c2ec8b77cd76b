/*
 * Defines APDU log selection flags and command targets; CRAPDU combines both flag bits.
 */
namespace libPCSC.pcscRemote
{
	public enum LogState
		:int
	{
		NoLog = 0x00,
		RAPDU = 0x01,
		CAPDU = 0x10,
		CRAPDU = 0x11,
	}
	
	
	public enum Target
		:int
	{
		ICC = 0x00,
		CT = 0x01,
		HOST = 0x02,
		DRIVER = 0x03,
	}

}
