using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using libSmartCard;
using libSmartCard.UI;
using libInterface;

namespace TCOSBrowserGateway
{
    /// <summary>
    /// start of the gateway: reads the requests of the browser on stdin and answers on stdout
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// connected cards by reader name, kept between the requests (transactions, logins)
        /// </summary>
        private static Dictionary<string, SmartCard> myCards = new Dictionary<string, SmartCard>();

        [STAThread]
        static void Main()
        {
            // hidden main window: the commands run on its thread (dialogs)
            Form mainWindow = new Form();
            // Reading Handle creates the window handle, which Invoke and BeginInvoke on the
            // never-shown form need.
            IntPtr hWnd = mainWindow.Handle;
            stdioWatcher myWatcher = new stdioWatcher();
            myWatcher.onCmdReceived += (sender, request) =>
            {
                // null: stdin is closed
                if (request != null)
                {
                    stdioWatcher.WriteStdOUT(processRequest(request, mainWindow));
                } // End if (request != null)
            };
            // the program ends when the watcher ends (stdin closed or broken)
            new Thread(() =>
            {
                myWatcher.watchSTDIN();
                // Exit is posted to the thread that runs the message loop rather than called from
                // this background thread.
                mainWindow.BeginInvoke(new Action(Application.Exit));
            }) { IsBackground = true }.Start();
            // Message loop without a visible form; it ends only through Application.Exit.
            Application.Run();
        } // End Sub Main

        /// <summary>
        /// runs one request on the thread of the main window and returns the response
        /// </summary>
        public static JObject processRequest(JObject request, Form mainWindow)
        {
            // Invoke blocks the caller until the command returns. Every command runs on the
            // window's thread, one at a time.
            return (JObject)mainWindow.Invoke(new Func<JObject>(() =>
            {
                try
                {
                    IBrowserCmd myCmd = BrowserCmdFactory.createBrowserCmD(request);
                    myCmd.MainWindow = mainWindow;
                    if (!myCmd.requireCard)
                    {
                        return myCmd.proceed(null);
                    } // End if (!myCmd.requireCard)
                    CardFactory myCardFactory = new CardFactory();
                    // The reader name must match exactly, case included, or the answer is code 1.
                    ReaderListItem myReader = myCardFactory.ListReaders().Find(r => r.ReaderName == myCmd.ReaderName);
                    if (myReader == null)
                    {
                        return BrowserCmdFactory.constructErrorNoReader(request);
                    } // End if (myReader == null)
                    if (myReader.IsEmpty)
                    {
                        // Forget the card of an emptied reader, so a card inserted later gets a
                        // new connection.
                        myCards.Remove(myReader.ReaderName);
                        return BrowserCmdFactory.constructErrorNoCard(request);
                    } // End if (myReader.IsEmpty)
                    SmartCard myCard;
                    // A cached card is reused, so a begun transaction or a login carries over
                    // between requests.
                    if (!myCards.TryGetValue(myReader.ReaderName, out myCard) || myCard == null)
                    {
                        myCards[myReader.ReaderName] = myCard = myCardFactory.GetCard(myReader.ReaderName);
                    } // End if (!myCards.TryGetValue(...))
                    return myCmd.proceed(myCard);
                } // End Try
                catch (Exception)
                {
                    // Any exception escaping a command is answered with code 99 instead of ending
                    // the gateway.
                    return BrowserCmdFactory.constructErrorUnknown(request);
                } // End Catch
            }));
        } // End Function processRequest

    } // End Class Program

} // End Namespace TCOSBrowserGateway
