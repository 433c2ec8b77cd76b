using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using libSmartCard;

namespace TCOSBrowserGateway
{
    /// <summary>
    /// one command of the browser, built by BrowserCmdFactory for each request
    /// </summary>
    public interface IBrowserCmd
    {
        /// <summary>
        /// runs the command, returns the response to the browser
        /// </summary>
        JObject proceed(SmartCard myCard);

        /// <summary>
        /// card is needed for this command
        /// </summary>
        bool requireCard { get; }

        /// <summary>
        /// card reader name from the request
        /// </summary>
        string ReaderName { get; }

        /// <summary>
        /// Form to access the main window
        /// </summary>
        Form MainWindow { get; set; }
    }
}
