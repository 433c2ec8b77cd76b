/*
 * Tests CertificateManager against the card in the shared "Card" collection fixture, which every
 * test class in that collection uses. It reads the certificate in C002, checks which files count
 * as certificates, and unwraps certificate bytes with extra framing. It writes certificates into
 * the new files C0F1 and C0F2 and then deletes them, so the card is left as it was. Last, it
 * checks how a common name is cut out of a subject string.
 */
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using libSmartCard;
using libSmartCard.Types;
using libSmartCard.UI;
using Xunit;

namespace libInterface.Tests
{
    [Collection("Card")]
    public class CertificateManagerTests
    {
        private readonly CardFixture fx;

        public CertificateManagerTests(CardFixture fixture)
        {
            fx = fixture;
        }

        [Fact]
        public void LoadCertReadsTheCardsCertificate()
        {
            X509Certificate2 cert = CertificateManager.LoadCert(fx.Card, CardFixture.AID, "C002");

            Assert.Equal("TCOS Stand-in Card", CertificateManager.getCNFromSubject(cert.Subject));
            // A file id that does not exist gives null, not an exception.
            Assert.Null(CertificateManager.LoadCert(fx.Card, CardFixture.AID, "C0EE"));
        }

        [Fact]
        public void CertThereOnlyForACertificateFile()
        {
            Assert.True(CertificateManager.CertThere(fx.Card, CardFixture.AID, "C002"));
            // the card number (EF.GDO, found from the DF) and a file that does not exist
            Assert.False(CertificateManager.CertThere(fx.Card, CardFixture.AID, "2F02"));
            Assert.False(CertificateManager.CertThere(fx.Card, CardFixture.AID, "C0EE"));
        }

        [Fact]
        public void CertGeneratorUnwrapsHiddenAndPaddedCertificates()
        {
            byte[] raw = CertificateManager.LoadCert(fx.Card, CardFixture.AID, "C002").RawData;
            int len = raw.Length + 5;
            // Builds a DER SEQUENCE header with a two-byte length covering a 5-byte element plus
            // the certificate, and adds 16 zero bytes at the end. For a 1000-byte certificate, len
            // is 1005, so the length bytes are 0x03 and 0xED.
            byte[] hidden = new byte[] { 0x30, 0x82, (byte)(len >> 8), (byte)len, 0x06, 0x03, 0x55, 0x04, 0x24 }.Concat(raw).Concat(new byte[16]).ToArray();

            // Trailing zero padding alone is removed as well.
            Assert.Equal(raw, CertificateManager.CertGenerator(raw.Concat(new byte[16]).ToArray()).RawData);
            Assert.Equal(raw, CertificateManager.CertGenerator(hidden).RawData);
            // Bytes that hold no certificate give null.
            Assert.Null(CertificateManager.CertGenerator(new byte[] { 0x04, 0x00, 0x00, 0x00 }));
        }

        [Fact]
        public void WritesACertificateToANewFileAndDeletesIt()
        {
            X509Certificate2 cert = new X509Certificate2(CardFixture.MakeP12("New File", "pw"), "pw");
            // A binary file exactly as long as the certificate, with file id 0xC0F1.
            FCP fcp = fx.Card.createBinaryFCP((short)cert.RawData.Length, 0xC0F1, 0, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.Certificate_TCOS3);

            Assert.True(CertificateManager.writeCertificateToNewFile(cert, fx.Card, CardFixture.AID, "C0F1", fcp).Success);
            Assert.Equal(cert.RawData, CertificateManager.LoadCert(fx.Card, CardFixture.AID, "C0F1").RawData);
            // Writing to a new file that already exists fails.
            Assert.False(CertificateManager.writeCertificateToNewFile(cert, fx.Card, CardFixture.AID, "C0F1", fcp).Success);

            Assert.True(CertificateManager.deleteCertificate(fx.Card, CardFixture.AID, "C0F1", null, true).Success);
            Assert.Null(CertificateManager.LoadCert(fx.Card, CardFixture.AID, "C0F1"));
        }

        [Fact]
        public void ImportCertOnlyUpdatesTheRecordOfADeletableRecordFile()
        {
            X509Certificate2 cert = new X509Certificate2(CardFixture.MakeP12("Record", "pw"), "pw");
            fx.Card.SelectApplicationbyAppID(CardFixture.AID);
            // Creates a record file C0F2 in the application, then appends a one-byte record so
            // that record 1 exists for importCertOnly to overwrite.
            Assert.True(fx.Card.createFile(fx.Card.createRecordFCP(2048, 0xC0F2, 2048, 1, 0, FileDescriptor.RSAKey, LifeCycleStatus.Operational_Activated, InternalFileType.WorkEF, false, false, ACL.TCOS3_ALL)).Success);
            Assert.True(fx.Card.appendRecord(new byte[] { 0 }).Success);

            Assert.True(CertificateManager.importCertOnly(cert, Languages.English, fx.Card, CardFixture.AID, "C0F2", "1", true));
            fx.Card.SelectFilebyID("C0F2");
            Assert.Equal(cert.RawData, fx.Card.readRecord(1).Response);

            // Deletes the file again so that later tests and runs find the card unchanged.
            Assert.True(fx.Card.deleteFile("C0F2").Success);
        }

        /// <summary>
        /// If there is no CN, the whole subject comes back unchanged. A CN wrapped in # characters
        /// comes back without them.
        /// </summary>
        [Theory]
        [InlineData("CN=Alice Example, O=Org, C=DE", "Alice Example")]
        [InlineData("O=Org, CN=#3012#, C=DE", "3012")]
        [InlineData("O=Org, C=DE", "O=Org, C=DE")]
        public void GetCNFromSubjectCutsTheCommonName(string subject, string cn)
        {
            Assert.Equal(cn, CertificateManager.getCNFromSubject(subject));
        }
    }
}
