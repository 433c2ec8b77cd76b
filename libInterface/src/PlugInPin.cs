/*
 * Adds PIN login state to the plug-in base: which PIN the plug-in uses and whether it is logged in
 * with it. PinEnterIfNeeded asks for the PIN either directly or through a pin-pad dialog, with the
 * login running as an asynchronous call, and on success raises a login event. A successful entry
 * or a matching PinEntered event sets loggedIn. A PIN change, a PinStatus event or DeActivate
 * clears it.
 */
namespace libInterface
{
    using libSmartCard;
    using libSmartCard.Utility;
    using System;
    using System.Windows.Forms;
    using libSmartCard.UI;
    using Localization;

    public abstract class PlugInPin : PlugInBase
    {
        private byte currentPinId;
        private bool loggedIn;
        private PinEnterPinPad pinPadDialog;
        private string currentPinName;
        public byte PinID
        {
            get { return currentPinId; }
            set { currentPinId = value; }
        }

        public PlugInPin(string sName, string sDescription, string sDocFile, string sInactive, int iRanking, string image, byte PinID, string PinName, LanguageManager l) : base(sName, sDescription, sDocFile, sInactive, iRanking, image, l)
        {
            currentPinId = PinID;
            currentPinName = PinName;
        }

        public PlugInPin(string sName, string sDescription, string sDocFile, string sInactive, int iRanking, string image, LanguageManager l) : this(sName, sDescription, sDocFile, sInactive, iRanking, image, 0, StringTable.GetString419(), l)
        {
        }

        /// <summary>
        /// The base call runs the three-argument Initialize with ignoreTCOS false, so non-TCOS
        /// cards fail here; unlike the base, this sets initialized.
        /// </summary>
        public override bool Initialize(libSmartCard.SmartCard s, VersionInformation ver)
        {
            if (!base.Initialize(s, ver))
            {
                return false;
            }
            try
            {
                if (myCard.IsSignatureCard2)
                {
                    // Signature cards of this kind switch the plug-in to PIN 3; any exception from
                    // the card makes initialization fail.
                    changePin(3, StringTable.GetString419());
                }
                
            }
            catch (System.Exception)
            {
                return initialized = false;
            }
            return initialized = true;
        }

        private delegate void PinPadCloseDelegate(IAsyncResult ar);

        public void changePin(byte PinID, string PinName)
        {
            // Setting the same id and name keeps the login; any change resets it, so the next
            // PinEnterIfNeeded prompts again.
            if (this.currentPinId == PinID && this.currentPinName == PinName)
            {
                return;
            }
            this.currentPinId = PinID;
            this.currentPinName = PinName;
            this.loggedIn = false;
        }

        public bool LoggedIn
        {
            get
            {
                return this.loggedIn;
            }
        }

        public override void DeActivate()
        {
            base.DeActivate();
            this.loggedIn = false;
        }
        /// <summary>
        /// Skips the prompt while logged in unless bForcePin is set. The return value is true only
        /// for a successful login or an existing one.
        /// </summary>
        public bool PinEnterIfNeeded(bool bForcePin = false)
        {
            if (loggedIn && !bForcePin)
            {
                return true;
            }
            // A PIN reported as NullPin is refused before any prompt, with both a message box and
            // a warning notification.
            if (this.myCard.getPinStatus(this.currentPinId).NullPin)
            {
                MessageBox.Show(StringTable.GetString420());
                throwShowNotify(this, new NotifyShowEventArgs(StringTable.GetString421(), new string[] { StringTable.GetString420() }, NotifyImages.Warning, 2000));
                return false;
            }
            PinRuleReturnValue ruleResult = null;
            UIFunctions.LoginReturn returnValue;

            PinInfo pinName = myGlobals.getPinInfoByPinId(currentPinId.ToString(StringTable.GetString422()));
            if (pinName != null)
            {
                // PINs marked as not global belong to one application, which is selected on the
                // card before the login.
                if (pinName.GlobalPin == false)
                {
                    myCard.SelectApplicationbyAppID(pinName.AID);
                }
            }
            else // the global settings do not know the PIN: the plug-in's own PIN name
            {
                pinName = new PinInfo(currentPinId.ToString(StringTable.GetString422()), currentPinName, StringTable.GetString11(), true);
            }
            if (VersionInfo.UsePinPad)
            {
                PinLoginDelegate loginCall = new PinLoginDelegate(UIFunctions.doPinLogin);
                IAsyncResult ir = null;
                pinPadDialog = new PinEnterPinPad(StringTable.GetString423() + pinName.Name + StringTable.GetString424());
                // the login starts once the dialog is shown, so that its end always finds the dialog to close
                pinPadDialog.Shown += (sender, e) => ir = loginCall.BeginInvoke(currentPinId, pinName.Name, this.myCard, 6, 20, true, this.VersionInfo.PathToConfig, false, out ruleResult, new AsyncCallback(this.ClosePinPadDialog), null);
                pinPadDialog.ShowDialog();
                // ShowDialog returns only after ClosePinPadDialog closes the dialog, so EndInvoke
                // here collects a finished login.
                returnValue = loginCall.EndInvoke(out ruleResult, ir);
                pinPadDialog.Dispose();
            }
            else
            {
                // 6 and 20 are passed as the minimum and maximum PIN length, matching iMinLen and
                // iMaxLen in PinLoginDelegate.
                returnValue = UIFunctions.doPinLogin(currentPinId, pinName.Name, this.myCard, 6, 20, false, this.VersionInfo.PathToConfig, false, out ruleResult);
            }
            // Reader or card problems and a disconnected card end with false and no message;
            // Cancelled also returns false silently, and every other failure shows a message box.
            if ((returnValue != UIFunctions.LoginReturn.CheckReader && returnValue != UIFunctions.LoginReturn.CheckCard) && myCard.Connected)
            {
                if (returnValue == UIFunctions.LoginReturn.OK)
                {
                    PinEntered();
                    this.loggedIn = true;
                    return true;
                }
                else if (returnValue != UIFunctions.LoginReturn.Cancelled)
                {
                    MessageBox.Show(StringTable.GetString425());
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Runs as the completion callback of the asynchronous login, normally off the UI thread,
        /// so it closes the dialog through Invoke when required.
        /// </summary>
        void ClosePinPadDialog(IAsyncResult ar)
        {
            if (pinPadDialog != null)
            {
                if (pinPadDialog.InvokeRequired)
                {
                    this.pinPadDialog.Invoke(new MethodInvoker(this.pinPadDialog.Close));

                }
                else
                {
                    this.pinPadDialog.Close();
                }
            }
        }
    

        /// <summary>
        /// Announces the login to the host with the PIN id formatted by a StringTable format
        /// string, the same format GlobalCardControlEvent compares against.
        /// </summary>
        public void PinEntered()
        {
            throwGlobalCardControl(this, GlobalCardControlArgs.PinLogin(Name, myCard.Reader, StringTable.GetString11(), currentPinId.ToString(StringTable.GetString302()), currentPinName, true));
        }

        public override void GlobalCardControlEvent(GlobalCardControlArgs args)
        {
            if (args == null)
            {
                return;
            }
            if (args.Event == ControlCode.PinEntered)
            {
                string pinKind = args.Params.Get(StringTable.GetString203());
                string pinIdValue = args.Params.Get(StringTable.GetString201());


                // The kind is compared in upper case with a StringTable value, and the id must
                // match this plug-in's current PIN id in the same format.
                if (pinKind.ToUpper() == StringTable.GetString272() && (pinIdValue) == (currentPinId.ToString(StringTable.GetString302())))
                {
                    this.loggedIn = true;
                }
            }
            else
            {
                // Any PinStatus event drops the login, whichever PIN it concerns; all other events
                // leave it unchanged.
                if (args.Event == ControlCode.PinStatus)
                {
                    this.loggedIn = false;
                }
            }
        }

        /// <summary>
        /// Declared so the login can be started with BeginInvoke and its out parameter read back
        /// through EndInvoke.
        /// </summary>
        private delegate UIFunctions.LoginReturn PinLoginDelegate(byte PinNr, string sPinName, SmartCard sc, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, bool bIgnoreRules, out PinRuleReturnValue RuleResult);
    }
}
