/*
 * Exercises KeyManager against the card held by the CardFixture. The tests import a PKCS#12 key
 * and certificate and sign with it, read a public key in the card's format and convert it both
 * ways, refuse key generation when the old key file stays, and take the public point and size out
 * of an EC key. Key slots come from KeyInfo.getKeyConfiguration of the fixture's version, at index
 * 0 and 1. The import changes what the card holds, and the Card collection keeps these tests from
 * running in parallel with the other tests in that collection.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using libSmartCard;
using libSmartCard.UI;
using libSmartCard.Utility;
using Xunit;

namespace libInterface.Tests
{
    [Collection("Card")]
    public class KeyManagerTests
    {
        private readonly CardFixture fx;

        public KeyManagerTests(CardFixture fixture)
        {
            fx = fixture;
        }

        [Fact]
        public void ImportP12WritesKeyAndCertificateThatTheCardSignsWith()
        {
            // Exportable lets the private key be read back out of the PKCS#12, which the import
            // needs in order to write it to the card.
            X509Certificate2 p12 = new X509Certificate2(CardFixture.MakeP12("Imported Key", "pw"), "pw", X509KeyStorageFlags.Exportable);
            KeyInfo k = KeyInfo.getKeyConfiguration(fx.Version)[1];
            KeyManager manager = new KeyManager(fx.Card, Languages.English);
            manager.deleteComplete(k);

            // A certificate rebuilt from RawData alone carries no private key, so this import has
            // to fail; only the full p12 afterwards succeeds.
            Assert.False(manager.importP12(k, new X509Certificate2(p12.RawData)));
            Assert.True(manager.importP12(k, p12));
            Assert.Equal(p12.RawData, new CertificateManager(fx.Card, Languages.English, null).LoadCert(k).RawData);

            PinRuleReturnValue rule;
            Assert.Equal(UIFunctions.LoginReturn.OK, UIFunctions.doPinLogin(1, "Card PIN", fx.Card, UIFunctions.LoginAllowed.LogoutDontLogin, UIFunctions.LoginRequired.LoginBad, CardFixture.Pin, false, out rule));
            fx.Card.SelectApplicationbyAppID(k.Aid);
            Assert.True(fx.Card.MSESet(0, k.IdLocal, 0x84, 0x41, 0xB6, false).Success);
            byte[] hash = SHA256.Create().ComputeHash(new byte[] { 1, 2, 3 });
            // The card signs the bytes it is given as they are, so the test builds the DigestInfo
            // itself: the fixed prefix followed by the 32-byte SHA-256 hash, which is what
            // VerifyHash with PKCS#1 padding checks the signature against.
            byte[] digestInfo = SBConvert.HexStringToByte("3031300D060960864801650304020105000420").Concat(hash).ToArray();
            CardResponse signature = fx.Card.SignData(digestInfo, false);

            Assert.True(p12.GetRSAPublicKey().VerifyHash(hash, signature.Response, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
        }

        [Fact]
        public void ReadPublicKeyDataGivesTheKeyOfTheCertificate()
        {
            KeyInfo k = KeyInfo.getKeyConfiguration(fx.Version)[0];
            byte[] inCert = new CertificateManager(fx.Card, Languages.English, null).LoadCert(k).PublicKey.EncodedKeyValue.RawData;

            byte[] tcos = KeyManager.ReadPublicKeyData(fx.Card, k);

            // The card's public key format and the certificate's encoded key must convert into
            // each other; with true the result gains exactly one leading zero byte in front of the
            // certificate key.
            Assert.Equal(KeyManager.getTCOSPublicFromPublicKey(inCert), tcos);
            Assert.Equal(inCert, KeyManager.getPublicFromTCOSPublicKey(tcos, k, false));
            Assert.Equal(new byte[] { 0 }.Concat(inCert), KeyManager.getPublicFromTCOSPublicKey(tcos, k, true));
        }

        [Fact]
        public void GenerateAndInsertRSAFailsWhenTheOldKeyFileIsNotDeleted()
        {
            // the MF is selected as public key file, but the card does not delete it
            KeyInfo k = new KeyInfo() { Aid = CardFixture.AID, PublicKeyFile = "3F00", PrivateKeyFile = "5202", KeysizeinBitsRSA = 1024 };

            Assert.False(new KeyManager(fx.Card, Languages.English).GenerateAndInsertRSA(k));
        }

        /// <summary>
        /// An EC key that only gives its public point (Mono has no ECDsa implementation)
        /// </summary>
        private class PointKey : ECDsa
        {
            /// <summary>
            /// The key size is set directly on the base field, and 256 is the value the test
            /// expects back as keySizeInBits.
            /// </summary>
            public PointKey() { KeySizeValue = 256; }
            public override byte[] SignHash(byte[] hash) { return null; }
            public override bool VerifyHash(byte[] hash, byte[] signature) { return false; }
            public override ECParameters ExportParameters(bool includePrivateParameters)
            {
                // Only Q is filled and the private value D stays null even when private parameters
                // are asked for, which is all that reading the public point needs.
                return new ECParameters { Q = new ECPoint { X = new byte[] { 1, 2 }, Y = new byte[] { 3, 4 } } };
            }
        }

        [Fact]
        public void GetSecretFromPrivateKeyECCGivesThePublicPointAndTheSize()
        {
            PointKey key = new PointKey();

            ECCKeyData data = KeyManager.getSecretfromPrivateKeyECC(key, key);

            Assert.Equal(new byte[] { 1, 2 }, data.publicKey.X);
            Assert.Equal(new byte[] { 3, 4 }, data.publicKey.Y);
            Assert.Equal(256, data.keySizeInBits);
        }
    }
}
