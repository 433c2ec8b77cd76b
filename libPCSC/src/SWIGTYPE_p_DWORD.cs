/*
 * Wraps a native DWORD pointer in a HandleRef so it can be passed back into native calls. getCPtr
 * turns a null wrapper into a null pointer.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_DWORD {
  internal SWIGTYPE_p_DWORD(IntPtr cPtr,bool futureUse) {
    swigCPtr=new HandleRef(this,cPtr);
  }
  protected SWIGTYPE_p_DWORD() {
    swigCPtr=new HandleRef(null,IntPtr.Zero);
  }
  internal static HandleRef getCPtr(SWIGTYPE_p_DWORD obj) {
    if ( obj != null )
      return obj.swigCPtr;
    return new HandleRef(null,IntPtr.Zero);
  }
  private HandleRef swigCPtr;
}
