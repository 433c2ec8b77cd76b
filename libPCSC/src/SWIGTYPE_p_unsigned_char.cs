/*
 * Wraps a native byte-buffer pointer used by CardTransmitV3 and CardGetATR. GetValue(len) copies
 * len bytes starting at offset 0 into a new array: len 3 reads offsets 0, 1 and 2, and len 0 gives
 * an empty array.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_unsigned_char {
  internal SWIGTYPE_p_unsigned_char(IntPtr cPtr,bool futureUse) {
    swigCPtr=new HandleRef(this,cPtr);
  }
  protected SWIGTYPE_p_unsigned_char() {
    swigCPtr=new HandleRef(null,IntPtr.Zero);
  }
  internal static HandleRef getCPtr(SWIGTYPE_p_unsigned_char obj) {
    if ( obj != null )
      return obj.swigCPtr;
    return new HandleRef(null,IntPtr.Zero);
  }
  public byte[] GetValue(int len) {
    byte[] ret = new byte[len];
    for ( int i=0; i < len; i++ )
      ret[i]=Marshal.ReadByte(swigCPtr.Handle,i);
    return ret;
  }
  private HandleRef swigCPtr;
}
