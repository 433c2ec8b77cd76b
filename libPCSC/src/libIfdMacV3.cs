/// <summary>
/// Static entry points into the native libIfdMacV3 library. Each method turns its wrapper arguments
/// into HandleRefs with getCPtr and calls the matching libIfdMacV3PINVOKE import. It then wraps the
/// returned IntPtr in a new SWIGTYPE_p_RESPONSECODE, or a SWIGTYPE_p_DWORD for CardsPresent, and
/// the futureUse flag passed as true is ignored. The first touch of libIfdMacV3PINVOKE registers
/// its exception and string callbacks before any native call goes out. Only ReadDataBlock,
/// WriteDataBlock, CardInit and PresentDevice check for an exception reported during the call and
/// throw it; the rest return the code directly.
/// </summary>
public class libIfdMacV3 {
  /// <summary>
  /// pData is a StringBuilder, so the marshaler passes a writable buffer sized to its Capacity and
  /// copies back what native code writes. iLen passes the address of the length, not its value.
  /// </summary>
  public static SWIGTYPE_p_RESPONSECODE ReadDataBlock(SWIGTYPE_p_DWORD Lun,string pFile,System.Text.StringBuilder pData,SWIGTYPE_p_int iLen) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.ReadDataBlock(SWIGTYPE_p_DWORD.getCPtr(Lun),pFile,pData,SWIGTYPE_p_int.getCPtr(iLen)),true);
    // Retrieve clears this thread's pending exception before it is thrown, so the next call starts
    // with an empty slot.
    if ( libIfdMacV3PINVOKE.SWIGPendingException.Pending )
      throw libIfdMacV3PINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE WriteDataBlock(SWIGTYPE_p_DWORD Lun,string pFile,string pData,int iLen) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.WriteDataBlock(SWIGTYPE_p_DWORD.getCPtr(Lun),pFile,pData,iLen),true);
    if ( libIfdMacV3PINVOKE.SWIGPendingException.Pending )
      throw libIfdMacV3PINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardInit(SWIGTYPE_p_DWORD arg0) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardInit(SWIGTYPE_p_DWORD.getCPtr(arg0)),true);
    if ( libIfdMacV3PINVOKE.SWIGPendingException.Pending )
      throw libIfdMacV3PINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE PresentDevice(SWIGTYPE_p_DWORD arg0) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.PresentDevice(SWIGTYPE_p_DWORD.getCPtr(arg0)),true);
    if ( libIfdMacV3PINVOKE.SWIGPendingException.Pending )
      throw libIfdMacV3PINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }
  /// <summary>
  /// Returns a pointer wrapper rather than a response code. Its type matches the Lun and arg0
  /// parameters above.
  /// </summary>
  public static SWIGTYPE_p_DWORD CardsPresent() {
    SWIGTYPE_p_DWORD ret=new SWIGTYPE_p_DWORD(libIfdMacV3PINVOKE.CardsPresent(),true);
    return ret;
  }
  /// <summary>
  /// iLenInData carries the input length separately from the marshaled string. pcOutData's Capacity
  /// bounds the buffer the native side receives.
  /// </summary>
  public static SWIGTYPE_p_RESPONSECODE CardTransmitV1(string pcInData,int iLenInData,System.Text.StringBuilder pcOutData,SWIGTYPE_p_int iLenOutData) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardTransmitV1(pcInData,iLenInData,pcOutData,SWIGTYPE_p_int.getCPtr(iLenOutData)),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardInitV1() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardInitV1(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardResetV1() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardResetV1(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardStatusV1() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardStatusV1(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardPresentV1() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardPresentV1(),true);
    return ret;
  }
  /// <summary>
  /// Both buffers go through as raw pointers, so the marshaler neither converts nor copies them.
  /// Results are read back through the wrappers' GetValue methods.
  /// </summary>
  public static SWIGTYPE_p_RESPONSECODE CardTransmitV3(SWIGTYPE_p_unsigned_char pcInData,int iLenInData,SWIGTYPE_p_unsigned_char pcOutData,SWIGTYPE_p_int iLenOutData) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardTransmitV3(SWIGTYPE_p_unsigned_char.getCPtr(pcInData),iLenInData,SWIGTYPE_p_unsigned_char.getCPtr(pcOutData),SWIGTYPE_p_int.getCPtr(iLenOutData)),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardPresentV3() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardPresentV3(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardInitV3() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardInitV3(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardResetV3() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardResetV3(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE ResetCard() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.ResetCard(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE ReadConfigFile() {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.ReadConfigFile(),true);
    return ret;
  }
  public static SWIGTYPE_p_RESPONSECODE CardTransmit(string pcInData,int iLenInData,System.Text.StringBuilder pcOutData,SWIGTYPE_p_int iLenOutData) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardTransmit(pcInData,iLenInData,pcOutData,SWIGTYPE_p_int.getCPtr(iLenOutData)),true);
    return ret;
  }
  /// <summary>
  /// Returns nothing, so there is no response code to inspect.
  /// </summary>
  public static void init() {
    libIfdMacV3PINVOKE.init();
  }
  /// <summary>
  /// respLength.GetValue reads the length as a signed int, and that value can be given to
  /// respBuffer.GetValue to copy the bytes.
  /// </summary>
  public static SWIGTYPE_p_RESPONSECODE CardGetATR(SWIGTYPE_p_unsigned_char respBuffer,SWIGTYPE_p_unsigned_int respLength) {
    SWIGTYPE_p_RESPONSECODE ret=new SWIGTYPE_p_RESPONSECODE(libIfdMacV3PINVOKE.CardGetATR(SWIGTYPE_p_unsigned_char.getCPtr(respBuffer),SWIGTYPE_p_unsigned_int.getCPtr(respLength)),true);
    return ret;
  }
}
