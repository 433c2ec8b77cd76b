using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using libSmartCard;


namespace TCOSBrowserGateway
{
    /// <summary>
    /// base class, if a card or reader is not needed...
    /// </summary>
    public abstract class NoCardBrowserCMD : IBrowserCmd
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
        /// set the request data...
        /// </summary>
        public NoCardBrowserCMD(JObject RequestData)
        {
            myData = RequestData;
        }
        /// <summary>
        /// return empty, if null
        /// </summary>
        public string NullOrEmpty(string s)
        {
            return s == null ? "" : s;
        }
        /// <summary>
        /// no card necessary
        /// </summary>
        public bool requireCard
        {
            get
            {
                // Always false, so proceed may be called without a card and must not rely on
                // myCard.
                return false;
            }
        }

        /// <summary>
        /// Always empty, whatever "readername" the request carries, so no particular reader is ever
        /// asked for.
        /// </summary>
        public string ReaderName {
            get {
                return "";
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
