using System.Reflection;
using System.Runtime.InteropServices;
using Xunit;

namespace libPCSC.Tests
{
    /// <summary>
    /// The SWIG binding libIfdMacV3 calling into the driver stand-in (stubs/libIfdMacV3).
    /// </summary>
    public class libIfdMacV3Tests
    {
        private const int IFD_SUCCESS = 0;
        private const int IFD_ICC_PRESENT = 615;

        [Fact]
        public void ParameterlessCallsReturnTheDriverCodes()
        {
            // init runs before any other driver call.
            libIfdMacV3.init();

            // SWIGTYPE_p_DWORD has no GetValue: read the DWORD it points at.
            SWIGTYPE_p_DWORD cards = libIfdMacV3.CardsPresent();
            // The pointer sits in the private swigCPtr field, so renaming that field in the
            // generated binding breaks this read.
            HandleRef handle = (HandleRef)typeof(SWIGTYPE_p_DWORD).GetField("swigCPtr", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cards);
            Assert.Equal(1, Marshal.ReadInt32(handle.Handle));

            Assert.Equal(IFD_SUCCESS, libIfdMacV3.CardInitV3().GetValue());
            Assert.Equal(IFD_ICC_PRESENT, libIfdMacV3.CardPresentV3().GetValue());
            Assert.Equal(IFD_SUCCESS, libIfdMacV3.CardResetV3().GetValue());
        }
    }
}
