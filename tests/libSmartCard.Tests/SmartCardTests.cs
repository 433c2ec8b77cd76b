/*
 * Runs SmartCard commands against the card in the first virtual reader after selecting the
 * application by AID. The tests read FCPs, create, resize, write and delete a transparent file,
 * append, search and update records in a record file, and read PIN states while spending and
 * restoring retries. Each test gets its own SmartCard from CardFactory through App, and the files
 * and PIN counters it touches are put back only if every step before the cleanup passes.
 */
using System.Linq;
using System.Text;
using libPCSC;
using libSmartCard;
using libSmartCard.Types;
using Xunit;

namespace libSmartCard.Tests
{
    /// <summary>
    /// SmartCard against the card stand-in (stubs/tcoscard, see stubs/host.sh): DF 5000 with certificate EF C002,
    /// key-D EF 0013, RSA key 02 (PIN 01), local PIN 81 "123456", global PUK 02 "12345678", global PIN 01 in NullPIN state.
    /// </summary>
    public class SmartCardTests
    {
        private const string Reader = "Virtual PCD 00 00";
        private const string AID = "D27600006601";

        private static SmartCard App()
        {
            SmartCard sc = new CardFactory().GetCard(Reader);
            Assert.True(sc.SelectApplicationbyAppID(AID).Success);
            return sc;
        }

        /// <summary>
        /// The status word is the last two bytes, high byte first; 90 00 gives 0x9000, which as a
        /// short is negative (-28672), hence the unchecked casts below.
        /// </summary>
        private static short SW(byte[] RAPDU)
        {
            return (short)((RAPDU[RAPDU.Length - 2] << 8) | RAPDU[RAPDU.Length - 1]);
        }

        // VERIFY of the local PIN 81 with Pin
        private static short Verify81(SmartCard sc, byte[] Pin)
        {
            // The APDU is the header with Lc set to the PIN length and the PIN bytes appended; a
            // six-digit ASCII PIN gives Lc 06.
            return SW(sc.Transmit(new byte[] { 0x00, 0x20, 0x00, 0x81, (byte)Pin.Length }.Concat(Pin).ToArray()));
        }

        [Fact]
        public void FcpOfCardAndCreatedFilesAndResize()
        {
            SmartCard sc = App();
            FCP cert = sc.getFCPFromData(sc.SelectFilebyID("C002", eFileInfo.FileInfo_FCP).Response);
            Assert.True(cert.isBinaryFile);
            Assert.True(cert.FileSize > 255);
            Assert.False(sc.getFCPFromData(sc.SelectFilebyID("0013").Response).isBinaryFile);

            // a new transparent EF of 10 bytes, written with 300 bytes: deleted and created again with 300 bytes
            Assert.True(sc.createFile(sc.createBinaryFCP(10, 0x5F01, 0, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.TCOS3_ALL)).Success);
            byte[] data = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            Assert.True(sc.writeBinaryFileResize(data, new byte[] { 0x5F, 0x01 }).Success);
            Assert.Equal(300, sc.getFCPFromData(sc.SelectFilebyID("5F01").Response).FileSize);
            // readBinaryFile reads the selected file, which the SelectFilebyID just above left at
            // 5F01.
            Assert.Equal(data, sc.readBinaryFile().Response);
            Assert.True(sc.deleteFile("5F01").Success);
            // 6A82 is the status for a file that is not found.
            Assert.Equal(0x6A82, sc.SelectFilebyID("5F01").SW);
        }

        [Fact]
        public void RecordsAppendSearchUpdate()
        {
            SmartCard sc = App();
            Assert.True(sc.createFile(sc.createRecordFCP(100, 0x5F02, 20, 4, 0, FileDescriptor.RSAKey, LifeCycleStatus.PersonalizationMode, InternalFileType.WorkEF, false, false, ACL.TCOS3_ALL)).Success);
            Assert.True(sc.appendRecord(new byte[] { 0x01, 0x02, 0x03 }).Success);
            Assert.True(sc.appendRecord(new byte[] { 0x04, 0x05 }).Success);
            // searchRecord answers with the number of the matching record, 2 here, and a null
            // Response when no record holds the byte.
            Assert.Equal(new byte[] { 2 }, sc.searchRecord(new byte[] { 0x05 }).Response);
            Assert.Null(sc.searchRecord(new byte[] { 0x09 }).Response);
            // The IntNr variants take the record number as a decimal string, while readRecord
            // takes an int.
            Assert.True(sc.updateRecordIntNr("2", new byte[] { 0x09, 0x09 }).Success);
            Assert.Equal(new byte[] { 0x09, 0x09 }, sc.readRecordIntNr("2").Response);
            Assert.True(sc.activateFile().Success);
            Assert.True(sc.emptyFile("5F02").Success);
            // After emptyFile the first record keeps its length of 3 but reads as zeros.
            Assert.Equal(new byte[3], sc.readRecord(1).Response);
            // With no argument, the file still selected, 5F02, is the one deleted.
            Assert.True(sc.deleteFile().Success);
        }

        [Fact]
        public void PinStatusNullPinRetriesBlocked()
        {
            SmartCard sc = App();
            Assert.True(sc.Reconnect());
            Assert.True(sc.SelectApplicationbyAppID(AID).Success);
            Assert.True(sc.getPinStatus(0x01).NullPin);
            Assert.False(sc.getPinStatus(0x05).Found);

            // Each wrong VERIFY takes one retry: 3 at the start, 2 after the first, and after the
            // third failure the PIN reports Locked.
            Assert.Equal(3, sc.getPinStatus(0x81).RetryCount);
            Verify81(sc, Encoding.ASCII.GetBytes("999999"));
            PinStatus ps = sc.getPinStatus(0x81);
            Assert.True(ps.Found && !ps.Locked);
            Assert.Equal(2, ps.RetryCount);
            Verify81(sc, Encoding.ASCII.GetBytes("999999"));
            Verify81(sc, Encoding.ASCII.GetBytes("999999"));
            Assert.True(sc.getPinStatus(0x81).Locked);

            // RESET RETRY COUNTER with the PUK: 3 tries again
            Assert.Equal(unchecked((short)0x9000), SW(sc.Transmit(new byte[] { 0x00, 0x2C, 0x01, 0x81, 0x08 }.Concat(Encoding.ASCII.GetBytes("12345678")).ToArray())));
            // The low nibble of 63C3 gives three retries left, the same count as at the start.
            Assert.Equal(unchecked((short)0x63C3), sc.getPinStatus(0x81).statusword);
        }
    }
}
