/*
 * Declares the DllImport bindings to libIfdMacV3 and two helpers that let native code raise
 * exceptions and build strings. The static field initializers at the end create one instance of
 * each helper. Their static constructors register managed delegates with the library, and this
 * happens on first use of the class, before any import runs. During a call, native code can invoke
 * a registered delegate, which stores an exception in SWIGPendingException. The callers in
 * libIfdMacV3 then test Pending and throw Retrieve(). The exception slot is per thread, while its
 * counter is shared.
 */
using System;
using System.Runtime.InteropServices;

internal class libIfdMacV3PINVOKE {
  /// <summary>
  /// Its SetPending methods are private and are reached only through the delegates registered in
  /// the static constructor.
  /// </summary>
  protected class SWIGExceptionHelper {
    /// <summary>
    /// The eleven delegates are matched by position, so their order here must agree with the native
    /// entry point.
    /// </summary>
    [DllImport("libIfdMacV3", EntryPoint="SWIGRegisterExceptionCallbacks_libIfdMacV3")]
    public static extern void RegisterExceptionCallbacks(ExceptionDelegate applicationDelegate,ExceptionDelegate arithmeticDelegate,ExceptionDelegate divideByZeroDelegate,ExceptionDelegate indexOutOfRangeDelegate,ExceptionDelegate invalidCastDelegate,ExceptionDelegate invalidOperationDelegate,ExceptionDelegate ioDelegate,ExceptionDelegate nullReferenceDelegate,ExceptionDelegate outOfMemoryDelegate,ExceptionDelegate overflowDelegate,ExceptionDelegate systemExceptionDelegate);
    [DllImport("libIfdMacV3", EntryPoint="SWIGRegisterExceptionArgumentCallbacks_libIfdMacV3")]
    public static extern void RegisterExceptionArgumentCallbacks(ExceptionArgumentDelegate argumentDelegate,ExceptionArgumentDelegate argumentNullDelegate,ExceptionArgumentDelegate argumentOutOfRangeDelegate);
    public delegate void ExceptionDelegate(string message);
    public delegate void ExceptionArgumentDelegate(string message,string paramName);
    /// <summary>
    /// Retrieve first takes and clears any exception already pending on this thread. That exception
    /// becomes the inner exception, and Set then finds an empty slot instead of throwing.
    /// </summary>
    static void SetPendingApplicationException(string message) {
      SWIGPendingException.Set(new ApplicationException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingArithmeticException(string message) {
      SWIGPendingException.Set(new ArithmeticException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingDivideByZeroException(string message) {
      SWIGPendingException.Set(new DivideByZeroException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingIndexOutOfRangeException(string message) {
      SWIGPendingException.Set(new IndexOutOfRangeException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingInvalidCastException(string message) {
      SWIGPendingException.Set(new InvalidCastException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingInvalidOperationException(string message) {
      SWIGPendingException.Set(new InvalidOperationException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingIOException(string message) {
      SWIGPendingException.Set(new System.IO.IOException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingNullReferenceException(string message) {
      SWIGPendingException.Set(new NullReferenceException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingOutOfMemoryException(string message) {
      SWIGPendingException.Set(new OutOfMemoryException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingOverflowException(string message) {
      SWIGPendingException.Set(new OverflowException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingSystemException(string message) {
      SWIGPendingException.Set(new SystemException(message,SWIGPendingException.Retrieve()));
    }
    static void SetPendingArgumentException(string message,string paramName) {
      SWIGPendingException.Set(new ArgumentException(message,paramName,SWIGPendingException.Retrieve()));
    }
    static void SetPendingArgumentNullException(string message,string paramName) {
      Exception exception=SWIGPendingException.Retrieve();
      // ArgumentNullException(paramName, message) takes no inner exception, so an earlier one is
      // folded into the text instead. Message "x" with a prior Message "y" becomes "x", then the
      // value from ba.bl.al(), then "y". ArgumentOutOfRange below does the same.
      if ( exception != null )
        message+=ba.bl.al()+exception.Message;
      SWIGPendingException.Set(new ArgumentNullException(paramName,message));
    }
    static void SetPendingArgumentOutOfRangeException(string message,string paramName) {
      Exception exception=SWIGPendingException.Retrieve();
      if ( exception != null )
        message+=ba.bl.al()+exception.Message;
      SWIGPendingException.Set(new ArgumentOutOfRangeException(paramName,message));
    }
    /// <summary>
    /// Holding the delegates in static fields keeps them from being garbage-collected after they
    /// are handed to native code as function pointers.
    /// </summary>
    static ExceptionDelegate applicationDelegate=new ExceptionDelegate(SetPendingApplicationException);
    static ExceptionDelegate arithmeticDelegate=new ExceptionDelegate(SetPendingArithmeticException);
    static ExceptionDelegate divideByZeroDelegate=new ExceptionDelegate(SetPendingDivideByZeroException);
    static ExceptionDelegate indexOutOfRangeDelegate=new ExceptionDelegate(SetPendingIndexOutOfRangeException);
    static ExceptionDelegate invalidCastDelegate=new ExceptionDelegate(SetPendingInvalidCastException);
    static ExceptionDelegate invalidOperationDelegate=new ExceptionDelegate(SetPendingInvalidOperationException);
    static ExceptionDelegate ioDelegate=new ExceptionDelegate(SetPendingIOException);
    static ExceptionDelegate nullReferenceDelegate=new ExceptionDelegate(SetPendingNullReferenceException);
    static ExceptionDelegate outOfMemoryDelegate=new ExceptionDelegate(SetPendingOutOfMemoryException);
    static ExceptionDelegate overflowDelegate=new ExceptionDelegate(SetPendingOverflowException);
    static ExceptionDelegate systemDelegate=new ExceptionDelegate(SetPendingSystemException);
    static ExceptionArgumentDelegate argumentDelegate=new ExceptionArgumentDelegate(SetPendingArgumentException);
    static ExceptionArgumentDelegate argumentNullDelegate=new ExceptionArgumentDelegate(SetPendingArgumentNullException);
    static ExceptionArgumentDelegate argumentOutOfRangeDelegate=new ExceptionArgumentDelegate(SetPendingArgumentOutOfRangeException);
    /// <summary>
    /// The field initializers above run before this body, so no null delegate is registered.
    /// Registration happens once per type load.
    /// </summary>
    static SWIGExceptionHelper() {
      RegisterExceptionCallbacks(applicationDelegate,arithmeticDelegate,divideByZeroDelegate,indexOutOfRangeDelegate,invalidCastDelegate,invalidOperationDelegate,ioDelegate,nullReferenceDelegate,outOfMemoryDelegate,overflowDelegate,systemDelegate);
      RegisterExceptionArgumentCallbacks(argumentDelegate,argumentNullDelegate,argumentOutOfRangeDelegate);
    }
  }
  /// <summary>
  /// Holds at most one exception per thread. The count is shared across threads and changed under a
  /// lock on the libIfdMacV3PINVOKE type.
  /// </summary>
  public class SWIGPendingException {
    public static bool Pending {
      get {
        bool pending=false;
        // Both tests are needed because another thread's exception can make the count positive
        // while this thread's slot is empty.
        if ( numExceptionsPending > 0 && pendingException != null )
          pending=true;
        return pending;
      }
    }
    public static void Set(Exception e) {
      // A second Set on the same thread without a Retrieve in between throws at once. It wraps the
      // new exception as inner and puts the old one's text between the values from ba.bl.aM() and
      // ba.bl.am().
      if ( pendingException != null )
        throw new ApplicationException(ba.bl.aM()+pendingException.ToString()+ba.bl.am(),e);
      pendingException=e;
      lock ( typeof(libIfdMacV3PINVOKE) )
        numExceptionsPending++;
    }
    public static Exception Retrieve() {
      Exception e=null;
      // Returns null when nothing is pending here. Otherwise it empties the slot and lowers the
      // count, so a second Retrieve returns null.
      if ( numExceptionsPending > 0 && pendingException != null ) {
        e=pendingException;
        pendingException=null;
        lock ( typeof(libIfdMacV3PINVOKE) )
          numExceptionsPending--;
      }
      return e;
    }
    /// <summary>
    /// On a ThreadStatic field the initializer runs only on the initializing thread; other threads
    /// start with the default, which is also null here.
    /// </summary>
    [ThreadStatic]
    private static Exception pendingException=null;
    private static int numExceptionsPending=0;
  }
  /// <summary>
  /// Each import returns its native result as an IntPtr for libIfdMacV3 to wrap. HandleRef
  /// arguments keep their wrapper objects alive until the call returns.
  /// </summary>
  [DllImport("libIfdMacV3", EntryPoint="CSharp_ReadDataBlock")]
  public static extern IntPtr ReadDataBlock(HandleRef p0,string p1,System.Text.StringBuilder p2,HandleRef p3);
  [DllImport("libIfdMacV3", EntryPoint="CSharp_WriteDataBlock")]
  public static extern IntPtr WriteDataBlock(HandleRef p0,string p1,string p2,int p3);
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardInit")]
  public static extern IntPtr CardInit(HandleRef p0);
  [DllImport("libIfdMacV3", EntryPoint="CSharp_PresentDevice")]
  public static extern IntPtr PresentDevice(HandleRef p0);
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardsPresent")]
  public static extern IntPtr CardsPresent();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardTransmitV1")]
  public static extern IntPtr CardTransmitV1(string p0,int p1,System.Text.StringBuilder p2,HandleRef p3);
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardInitV1")]
  public static extern IntPtr CardInitV1();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardResetV1")]
  public static extern IntPtr CardResetV1();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardStatusV1")]
  public static extern IntPtr CardStatusV1();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardPresentV1")]
  public static extern IntPtr CardPresentV1();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardTransmitV3")]
  public static extern IntPtr CardTransmitV3(HandleRef p0,int p1,HandleRef p2,HandleRef p3);
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardPresentV3")]
  public static extern IntPtr CardPresentV3();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardInitV3")]
  public static extern IntPtr CardInitV3();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardResetV3")]
  public static extern IntPtr CardResetV3();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_ResetCard")]
  public static extern IntPtr ResetCard();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_ReadConfigFile")]
  public static extern IntPtr ReadConfigFile();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardTransmit")]
  public static extern IntPtr CardTransmit(string p0,int p1,System.Text.StringBuilder p2,HandleRef p3);
  /// <summary>
  /// Lets native code turn a native string into a managed one via the registered delegate.
  /// </summary>
  protected class SWIGStringHelper {
    public delegate string SWIGStringDelegate(string message);
    [DllImport("libIfdMacV3", EntryPoint="SWIGRegisterStringCallback_libIfdMacV3")]
    public static extern void RegisterStringCallback(SWIGStringDelegate stringDelegate);
    /// <summary>
    /// The marshaler has already copied the native characters into a managed string before this
    /// runs, so returning it unchanged is enough.
    /// </summary>
    static string CreateString(string cString) {
      return cString;
    }
    static SWIGStringDelegate stringDelegate=new SWIGStringDelegate(CreateString);
    static SWIGStringHelper() {
      RegisterStringCallback(stringDelegate);
    }
  }
  [DllImport("libIfdMacV3", EntryPoint="CSharp_init")]
  public static extern void init();
  [DllImport("libIfdMacV3", EntryPoint="CSharp_CardGetATR")]
  public static extern IntPtr CardGetATR(HandleRef p0,HandleRef p1);
  /// <summary>
  /// An explicit static constructor, even an empty one, makes the field initializers below run
  /// exactly on first access to the class rather than at a time the runtime picks.
  /// </summary>
  static libIfdMacV3PINVOKE() {
  }
  /// <summary>
  /// Creating these instances forces the helpers' static constructors to run: the exception
  /// callbacks are registered first, then the string callback.
  /// </summary>
  protected static SWIGExceptionHelper swigExceptionHelper=new SWIGExceptionHelper();
  protected static SWIGStringHelper swigStringHelper=new SWIGStringHelper();
}
