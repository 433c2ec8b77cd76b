/*
 * Checks that KeyInfo.getKeyConfiguration builds key descriptions from the product XML at the
 * configuration path, given a TCOS version and the applications on the card. The same
 * VersionInformation is then changed step by step: a major version of 2 yields an empty array, and
 * a null application list yields null instead of an array.
 */
using Xunit;

namespace libInterface.Tests
{
    public class KeyInfoTests
    {
        [Fact]
        public void GetKeyConfigurationReadsTheShippedProductXmlForTheCardsApplication()
        {
            VersionInformation ver = new VersionInformation();
            ver.TcosMajorVersion = 3;
            ver.TcosMinorVersion = 1;
            ver.PathToConfig = CardFixture.ConfigPath;
            ver.Applications.Add(new Applications("D27600006601", "stand-in"));

            KeyInfo[] keys = KeyInfo.getKeyConfiguration(ver);

            Assert.Equal(2, keys.Length);
            Assert.Equal(new object[] { "D27600006601", "02", "5302", "5202", "C002", "0013", 2048, (byte)1, (byte)2, "000000000000", false, true },
                new object[] { keys[0].Aid, keys[0].Id, keys[0].PublicKeyFile, keys[0].PrivateKeyFile, keys[0].CertificateFile, keys[0].KeyDFile, keys[0].KeysizeinBitsRSA, keys[0].PrimaryCardPin, keys[0].PrimaryResetPin, keys[0].NullPinString, keys[0].Deletable, keys[0].Signature });
            Assert.Equal(KeyInfo.RSA, keys[1].KeyType);
            Assert.True(keys[1].Deletable);

            // Only the major version changes here, so the empty result depends on the version
            // alone and not on the path or the applications.
            ver.TcosMajorVersion = 2;
            Assert.Empty(KeyInfo.getKeyConfiguration(ver));
            ver.Applications = null;
            Assert.Null(KeyInfo.getKeyConfiguration(ver));
        }
    }
}
