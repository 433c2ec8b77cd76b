using System;
using Xunit;

namespace libPCSC.Tests
{
    public class TerminalFeaturesTests
    {
        [Fact]
        public void PinPadControlCodesAreReadFromTheFeatureList()
        {
            // 06 VERIFY_PIN_DIRECT, 0A (another feature), 07 MODIFY_PIN_DIRECT, in a buffer larger than the answer
            byte[] response = new byte[64];
            HelperClass.HexStringToByte("0604 42330006 0A04 4233000A 0704 42330007").CopyTo(response, 0);

            TerminalFeatures features = new TerminalFeatures(response, (UIntPtr)18);

            Assert.Equal((UIntPtr)0x42330006u, features.VerifyPinDirect);
            Assert.Equal((UIntPtr)0x42330007u, features.ModifyPinDirect);
            Assert.Equal(UIntPtr.Zero, new TerminalFeatures(response, (UIntPtr)12).ModifyPinDirect);
        }
    }
}
