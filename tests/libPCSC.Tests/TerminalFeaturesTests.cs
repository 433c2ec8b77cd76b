using System;
using System.Runtime.InteropServices;
using Xunit;

namespace libPCSC.Tests
{
    public class TerminalFeaturesTests
    {
        [Fact]
        public void PinPadControlCodesAreReadFromTheFeatureList()
        {
            // 0A (another feature), 06 VERIFY_PIN_DIRECT, in a buffer larger than the answer
            byte[] response = new byte[64];
            HelperClass.HexStringToByte("0A04 4233000A 0604 42330006").CopyTo(response, 0);

            // Each entry is a tag, 04 and a four-byte code read high byte first. Only the given
            // length is scanned, so at 10 the 06 entry is cut and the result stays zero.
            Assert.Equal((UIntPtr)0x42330006u, new TerminalFeatures(response, (UIntPtr)12).VerifyPinDirect);
            Assert.Equal(UIntPtr.Zero, new TerminalFeatures(response, (UIntPtr)10).VerifyPinDirect);
        }

        [Fact]
        public void PinVerifyStructureHasThePcscLayout()
        {
            // 12 bytes of settings, the 3-byte T=1 prologue, the 4-byte data length, then the data
            Assert.Equal(15, (int)Marshal.OffsetOf(typeof(CCID_PIN_VERIFY_STRUCTURE), "ulDataLength"));
            // Any padding between fields would move ulDataLength off offset 15 and grow the size
            // past 19 + 256.
            Assert.Equal(19 + 256, Marshal.SizeOf(typeof(CCID_PIN_VERIFY_STRUCTURE)));
        }
    }
}
