// The libraries' example: a card-manager host's part for one small PlugInPin plug-in, against the card in a reader
// (by default the card stand-in's reader "Virtual PCD 00 00"). Run: mono LibraryExample.exe [reader name]
using System;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using libInterface;
using libPCSC;
using libSmartCard;
using libSmartCard.UI;
using libSmartCard.Utility;

namespace LibraryExample
{
    /// <summary>
    /// The plug-in: after a login with the card PIN it shows the certificate and the public key of the card's key
    /// </summary>
    class CertificatePlugIn : PlugInPin
    {
        public CertificatePlugIn() : base("Certificate", "Shows the card's certificate and key", "", "", 1, "", 1, "Card PIN", new LanguageManager(Languages.English))
        {
        }

        /// <summary>
        /// The plug-in reports itself as always compatible and installed, and install always
        /// succeeds, while uninstall always reports false.
        /// </summary>
        public override bool isCompatible() { return true; }
        public override bool isInstalled() { return true; }
        public override bool InstallApp() { return true; }
        public override bool UnInstallApp() { return false; }
        public override Type getType() { return GetType(); }

        public void ShowCertificate()
        {
            // Without a successful PIN entry nothing is read from the card and no dialog opens.
            if (!PinEnterIfNeeded())
            {
                return;
            }
            // Only the first key of the configuration for the host's version information is used;
            // an empty key list would throw here.
            KeyInfo key = KeyInfo.getKeyConfiguration(VersionInfo)[0];
            X509Certificate2 cert = new CertificateManager(myCard, Language, null).LoadCert(key);
            // The host's ShowNotify handler in Main receives this notice, with the certificate's
            // common name as header and the key's application as message.
            throwOKNotify(this, CertificateManager.getCNFromSubject(cert.Subject), key.Application);
            new frmCheckCert(cert, false).ShowDialog();
            // The key's public data is parsed as TLV, and the values under tags 0x81 and 0x82 are
            // handed to the key dialog.
            TLVObject publicKey = new TLVObject(KeyManager.ReadPublicKeyData(myCard, key));
            new frmPublicKey(key.Name, publicKey.getSubObject(0x81).Value, publicKey.getSubObject(0x82).Value, Language).ShowDialog();
        }
    }

    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // A reader name on the command line replaces the default.
            string reader = args.Length > 0 ? args[0] : "Virtual PCD 00 00";
            CardFactory factory = new CardFactory();
            // Readers are printed, empty ones marked, so a user can see which name to pass.
            foreach (ReaderListItem item in factory.ListReaders())
            {
                Console.WriteLine("reader: " + item.ReaderName + (item.IsEmpty ? " (empty)" : ""));
            }
            SmartCard card = factory.GetCard(reader);
            Console.WriteLine("card " + card.getCardNumber() + ", ATR " + card.getATRAsString() + ", TCOS " + card.getMajorVersion() + "." + card.getMinorVersion());

            // the host's part: what it tells the plug-in, the card's PINs, and the plug-in's events
            VersionInformation ver = new VersionInformation();
            ver.TcosMajorVersion = card.getMajorVersion();
            ver.TcosMinorVersion = card.getMinorVersion();
            ver.Applications.Add(new Applications("D27600006601", "TCOS Stand-in Card"));
            ver.Language = Languages.English;
            ver.PathToConfig = AppDomain.CurrentDomain.BaseDirectory;
            ver.PathToDocumentation = AppDomain.CurrentDomain.BaseDirectory;
            // The globals are static on PlugInBase, so they are filled before the plug-in exists;
            // the PIN's name matches the label given in the plug-in's constructor.
            PlugInBase.myGlobals = new GlobalPins();
            PlugInBase.myGlobals.Pins.Add(new PinInfo("1", "Card PIN", "", true));

            CertificatePlugIn plugIn = new CertificatePlugIn();
            ISmartPlugIn hosted = plugIn;
            // Each control request the plug-in raises is printed, then passed straight back to the
            // plug-in to handle.
            hosted.GlobalCardControl += (s, e) =>
            {
                Console.WriteLine("control: " + e.Event + " " + e.Params.Get(GlobalCardControlArgs.Pin));
                hosted.GlobalCardControlEvent(e);
            };
            hosted.ShowNotify += (s, e) => Console.WriteLine("notify: " + e.Header + ": " + string.Join(" ", e.Message) + " (" + e.Image.Width + "x" + e.Image.Height + " picture)");
            // Initialize runs while this line is built, before the certificate is shown below.
            Console.WriteLine("plug-in " + hosted.Text + " " + hosted.VersionString + " initialized: " + hosted.Initialize(card, ver));

            // A card whose PIN 1 is still unset gets one first, so the login in ShowCertificate
            // can succeed; the rule and status word outputs are not used.
            if (card.getPinStatus(1).NullPin)
            {
                PinRuleReturnValue rule;
                short sw;
                Console.WriteLine("PIN set: " + UIFunctions.doPinInit(1, "Card PIN", "000000000000", card, 6, 20, false, ver.PathToConfig, out rule, out sw));
            }
            plugIn.ShowCertificate();
            Console.WriteLine("logged in: " + plugIn.LoggedIn);
            // The plug-in is deactivated once the login result has been printed.
            hosted.DeActivate();
        }
    }
}
