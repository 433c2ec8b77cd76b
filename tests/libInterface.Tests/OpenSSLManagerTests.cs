/*
 * Runs OpenSSLManager against the openssl binary: checkSSL must tell openssl apart from a program
 * that is not openssl, and ChangeP12Password must refuse a wrong old password, then re-encrypt the
 * PKCS#12 held in the bundle and store the new password in it. The re-encrypted bytes are checked
 * by calling openssl again with each password.
 */
using System.IO;
using Xunit;

namespace libInterface.Tests
{
    public class OpenSSLManagerTests
    {
        [Fact]
        public void CheckSSLKnowsOpenSSLFromAnotherProgram()
        {
            Assert.True(OpenSSLManager.checkSSL("/usr/bin/openssl"));
            Assert.False(OpenSSLManager.checkSSL("/bin/true"));
        }

        [Fact]
        public void ChangeP12PasswordNeedsTheOldPasswordAndSetsTheNewOne()
        {
            OpenSSLManager.OpenSSLPath = "/usr/bin/openssl";
            byte[] p12 = CardFixture.MakeP12("P12 Password", "old");
            ECCBundle bundle = new ECCBundle(null, null, null, p12, "wrong");

            Assert.False(OpenSSLManager.ChangeP12Password(bundle, "new"));

            bundle.P12Password = "old";
            Assert.True(OpenSSLManager.ChangeP12Password(bundle, "new"));
            Assert.Equal("new", bundle.P12Password);
            string file = Path.GetTempFileName();
            File.WriteAllBytes(file, bundle.P12File);
            // Exit code 0 means openssl could open the file with that password; the old password
            // must now fail.
            Assert.Equal(0, CardFixture.OpenSsl("pkcs12 -in " + file + " -passin pass:new -noout", Path.GetTempPath()));
            Assert.NotEqual(0, CardFixture.OpenSsl("pkcs12 -in " + file + " -passin pass:old -noout", Path.GetTempPath()));
            File.Delete(file);
        }
    }
}
