/*
 * Wraps the response-code pointer that each libIfdMacV3 call returns. GetValue dereferences it as
 * a 32-bit int, and getCPtr maps a null wrapper to a null pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_RESPONSECODE {
  internal SWIGTYPE_p_RESPONSECODE(IntPtr cPtr,bool futureUse) {
    swigCPtr=new HandleRef(this,cPtr);
  }
  protected SWIGTYPE_p_RESPONSECODE() {
    swigCPtr=new HandleRef(null,IntPtr.Zero);
  }
  internal static HandleRef getCPtr(SWIGTYPE_p_RESPONSECODE obj) {
    if ( obj != null )
      return obj.swigCPtr;
    return new HandleRef(null,IntPtr.Zero);
  }
  public int GetValue() {
    return Marshal.ReadInt32(swigCPtr.Handle);
  }
  private HandleRef swigCPtr;
}
