using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using libSmartCard;
using libPCSC;

namespace TCOSBrowserGateway
{
    /// <summary>
    /// base class, if a card must be on the reader...
    /// </summary>
    public abstract class CardBrowserCMD : IBrowserCmd
    {
        /// <summary>
        /// data of the request
        /// </summary>
        protected JObject myData;
        /// <summary>
        /// overwrite generic method
        /// </summary>
        abstract public JObject proceed(SmartCard myCard);

        /// <summary>
        /// The request is stored as given and may be null; ReaderName allows for that.
        /// </summary>
        public CardBrowserCMD(JObject RequestData)
        {
            myData = RequestData;
        }
        /// <summary>
        /// returns empty on null string
        /// </summary>
        public string NullOrEmpty(string s)
        {
            return s == null ? "" : s;
        }
        /// <summary>
        /// get the card reader name from the request
        /// </summary>
        public string ReaderName {
            get {
                // A missing "readername" key gives null rather than "", because casting a null
                // token to string yields null.
                return myData == null ? "" : (string)myData["readername"];
            }
        }

        /// <summary>
        /// card is neede for this command
        /// </summary>
        public bool requireCard
        {
            get
            {
                // Always true, so the caller must hand proceed a connected card.
                return true;
            }
        }

        /// <summary>
        /// Form to access the main window
        /// </summary>
        public Form MainWindow {
            get; set;
        }
    }
}
