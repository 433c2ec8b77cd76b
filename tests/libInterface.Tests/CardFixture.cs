using System;
using System.Diagnostics;
using System.IO;
using libSmartCard;
using Xunit;

namespace libInterface.Tests
{
    /// <summary>
    /// The card stand-in in "Virtual PCD 00 00" (started by stubs/host.sh), its card PIN set once to 123456,
    /// the shipped product XML, and PKCS#12 files made with Debian's openssl.
    /// </summary>
    public class CardFixture
    {
        public const string AID = "D27600006601";
        public const string Pin = "123456";
        public SmartCard Card = new CardFactory().GetCard("Virtual PCD 00 00");
        public VersionInformation Version = new VersionInformation();
        /// <summary>
        /// The test's folder, where the shipped ProductInfo.xml is copied (PathToConfig ends with the separator)
        /// </summary>
        public static string ConfigPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar) + VersionInformation.Separator;

        public CardFixture()
        {
            Version.TcosMajorVersion = Card.getMajorVersion();
            Version.TcosMinorVersion = Card.getMinorVersion();
            Version.Applications.Add(new Applications(AID, "stand-in"));
            Version.PathToConfig = ConfigPath;
            // Only a card still in its NullPIN state is changed. Once the PIN is 123456 the
            // fixture leaves it alone.
            if (Card.getPinStatus(1).NullPin)
            {
                // CHANGE REFERENCE DATA from the NullPIN 000000000000 to 123456
                Card.Transmit(SBConvert.HexStringToByte("0024000112" + "303030303030303030303030" + "313233343536"));
            }
        }

        /// <summary>
        /// Makes an RSA key and a self-signed certificate with openssl and returns them as PKCS#12 (3DES, readable by Mono)
        /// </summary>
        public static byte[] MakeP12(string cn, string password)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The key is written unencrypted (-nodes) into a temporary folder, which is deleted
            // below.
            OpenSsl("req -x509 -newkey rsa:2048 -nodes -days 2 -subj \"/CN=" + cn + "\" -keyout k.pem -out c.pem", dir);
            // The PKCS#12 is protected with SHA1-3DES, which Mono can read.
            OpenSsl("pkcs12 -export -inkey k.pem -in c.pem -out t.p12 -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -passout pass:" + password, dir);
            byte[] p12 = File.ReadAllBytes(Path.Combine(dir, "t.p12"));
            Directory.Delete(dir, true);
            return p12;
        }

        public static int OpenSsl(string arguments, string dir)
        {
            ProcessStartInfo psi = new ProcessStartInfo("openssl", arguments);
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardError = true;
            using (Process p = Process.Start(psi))
            {
                // Reading stderr to its end before waiting stops openssl from blocking on a full
                // pipe.
                p.StandardError.ReadToEnd();
                p.WaitForExit();
                // The caller decides whether a non-zero exit code is a failure.
                return p.ExitCode;
            }
        }
    }

    /// <summary>
    /// Test classes in this collection share one CardFixture and run one after another against the
    /// same card.
    /// </summary>
    [CollectionDefinition("Card")]
    public class CardCollection : ICollectionFixture<CardFixture>
    {
    }
}
