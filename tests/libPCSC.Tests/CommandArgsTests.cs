/*
 * Parses remote-command strings of ampersand-joined KEY=value pairs with CommandArgs. A complete
 * string gives the numeric ID, the CAPDU hex as bytes, DAD as a Target and HASH as text, while
 * each malformed variant listed leaves Valid false and APDU null.
 */
using libPCSC.pcscRemote;
using Xunit;

namespace libPCSC.Tests
{
    public class CommandArgsTests
    {
        [Fact]
        public void ValidCommandIsParsed()
        {
            CommandArgs args = new CommandArgs("ID=7&CAPDU=00A4040C022F02&DAD=1&HASH=ab12");

            Assert.True(args.Valid);
            Assert.Equal(7, args.ID);
            Assert.Equal(new byte[] { 0x00, 0xA4, 0x04, 0x0C, 0x02, 0x2F, 0x02 }, args.APDU);
            // DAD=1 maps to Target.CT.
            Assert.Equal(Target.CT, args.DAD);
            Assert.Equal("ab12", args.Hash);
        }

        [Theory]
        [InlineData("CAPDU=00A4040C&DAD=0")]        // no ID
        [InlineData("ID=1&DAD=0")]                  // no APDU
        [InlineData("ID=1&CAPDU=00A4040&DAD=0")]    // APDU no hex string
        [InlineData("ID=1&CAPDU=00A4040C&DAD=4")]   // unknown target
        [InlineData("ID=x&CAPDU=00A4040C&DAD=0")]   // ID no number
        public void CommandWithMissingOrWrongPartIsInvalid(string command)
        {
            CommandArgs args = new CommandArgs(command);

            Assert.False(args.Valid);
            Assert.Null(args.APDU);
        }
    }
}
