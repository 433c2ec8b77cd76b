using System;
using System.Text;
using System.Windows.Forms;
using libPCSC;
using libSmartCard.Utility;

namespace libSmartCard.UI
{
    /// <summary>
    /// PIN login, change, reset and init: asks the user in a dialog (or on the reader's pin pad) and sends the command to the card
    /// </summary>
    public static class UIFunctions
    {
        /// <summary>
        /// result of a PIN function
        /// </summary>
        public enum LoginReturn
        {
            /// <summary>the card answered 90 00</summary>
            OK,
            /// <summary>the card refused it; the status word says why</summary>
            Failed,
            /// <summary>the user cancelled the dialog</summary>
            Cancelled,
            ERR_INVALID_PARAMETERS,
            /// <summary>the reader can't do it (no pin pad)</summary>
            CheckReader,
            /// <summary>the card did not answer</summary>
            CheckCard
        }

        /// <summary>
        /// when a login is made
        /// </summary>
        public enum LoginRequired
        {
            /// <summary>the login state is bad (not verified): verify the PIN</summary>
            LoginBad
        }

        /// <summary>
        /// what a login may do
        /// </summary>
        public enum LoginAllowed
        {
            /// <summary>a failed login leaves the card logged out, no second try</summary>
            LogoutDontLogin
        }

        #region PIN functions

        /// <summary>
        /// PIN login (VERIFY) with the PIN asked in a dialog or entered on the pin pad
        /// </summary>
        public static LoginReturn doPinLogin(byte PinNr, string sPinName, SmartCard sc, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, bool bIgnoreRules, out PinRuleReturnValue RuleResult)
        {
            short statusword;
            // Same as the overload below; the status word is dropped.
            return doPinLogin(PinNr, sPinName, sc, iMinLen, iMaxLen, bPinPad, sConfigPath, bIgnoreRules, out RuleResult, out statusword);
        }

        public static LoginReturn doPinLogin(byte PinNr, string sPinName, SmartCard sc, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, bool bIgnoreRules, out PinRuleReturnValue RuleResult, out short statusword)
        {
            // VERIFY (INS 20, P1 00, P2 = PinNr) with one box and no prefix, so the pin pad can
            // also be used.
            return pinCommand(0x20, 0x00, PinNr, sc, gr.mLoginTitle_t() + sPinName, new string[] { sPinName }, new int[] { iMinLen }, new int[] { iMaxLen }, "", bPinPad, out RuleResult, out statusword);
        }

        /// <summary>
        /// PIN login (VERIFY) with a given PIN value, or on the pin pad
        /// </summary>
        public static LoginReturn doPinLogin(byte PinNr, string sDescription, SmartCard sc, LoginAllowed Allowed, LoginRequired Required, string sPinValue, bool bPinPad, out PinRuleReturnValue RuleResult)
        {
            short statusword;
            // No dialog is shown here, so RuleResult always stays ERR_UNDEFINED.
            RuleResult = new PinRuleReturnValue(null, PinVerifyReturn.ERR_UNDEFINED);
            byte[] bHeader = new byte[] { 0x00, 0x20, 0x00, PinNr };
            if (bPinPad)
                return pinPadVerify(sc, bHeader, 1, 255, out statusword);
            // The value is sent as ASCII as it is, with no length check.
            return transmit(sc, bHeader, sPinValue, out statusword);
        }

        /// <summary>
        /// CHANGE REFERENCE DATA: old PIN, new PIN and its repetition asked in a dialog
        /// </summary>
        public static LoginReturn doPinChange(byte PinNr, string sPinName, SmartCard sc, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, out PinRuleReturnValue RuleResult, out short statusword)
        {
            // The repeat box is dropped from the data, so the card gets old PIN followed by new
            // PIN, e.g. "1234" + "5678" = "12345678".
            return pinCommand(0x24, 0x00, PinNr, sc, gr.mChangeTitle_t() + sPinName, new string[] { sPinName, gr.mNew_t() + sPinName, gr.mRepeatNew_t() + sPinName },
                new int[] { iMinLen, iMinLen, iMinLen }, new int[] { iMaxLen, iMaxLen, iMaxLen }, "", bPinPad, out RuleResult, out statusword);
        }

        /// <summary>
        /// RESET RETRY COUNTER with the reset PIN (PUK) and a new PIN
        /// </summary>
        public static LoginReturn doPinReset(byte PinNr, string sPinName, string sResetPinName, SmartCard sc, int iResetMinLen, int iResetMaxLen, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, bool bIgnoreRules, out PinRuleReturnValue RuleResult, out short statusword)
        {
            // P1 00: the data is the reset PIN followed by the new PIN.
            return pinCommand(0x2C, 0x00, PinNr, sc, gr.mResetTitle_t() + sPinName, new string[] { sResetPinName, gr.mNew_t() + sPinName, gr.mRepeatNew_t() + sPinName },
                new int[] { iResetMinLen, iMinLen, iMinLen }, new int[] { iResetMaxLen, iMaxLen, iMaxLen }, "", bPinPad, out RuleResult, out statusword);
        }

        /// <summary>
        /// RESET RETRY COUNTER with the reset PIN (PUK) only, the PIN keeps its value
        /// </summary>
        public static LoginReturn doPinResetSolo(byte PinNr, string sPinName, SmartCard sc, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, bool bIgnoreRules, out PinRuleReturnValue RuleResult, out short statusword)
        {
            // P1 01: the data is only the reset PIN.
            return pinCommand(0x2C, 0x01, PinNr, sc, gr.mResetTitle_t() + sPinName, new string[] { gr.mResetPin_t() + sPinName },
                new int[] { iMinLen }, new int[] { iMaxLen }, "", bPinPad, out RuleResult, out statusword);
        }

        /// <summary>
        /// sets a PIN in NullPIN state: CHANGE REFERENCE DATA with the NullPIN as old PIN
        /// </summary>
        public static LoginReturn doPinInit(byte PinNr, string sPinName, string sNullPin, SmartCard sc, int iMinLen, int iMaxLen, bool bPinPad, string sConfigPath, out PinRuleReturnValue RuleResult, out short statusword)
        {
            // The data is sNullPin followed by the new PIN. With two boxes the pin pad path always
            // returns CheckReader.
            return pinCommand(0x24, 0x00, PinNr, sc, gr.mInitTitle_t() + sPinName, new string[] { gr.mNew_t() + sPinName, gr.mRepeatNew_t() + sPinName },
                new int[] { iMinLen, iMinLen }, new int[] { iMaxLen, iMaxLen }, sNullPin, bPinPad, out RuleResult, out statusword);
        }

        #endregion

        #region helpers

        /// <summary>
        /// asks for the PINs (more than one box: the last repeats the one before) and sends sPrefix and the PINs as ASCII;
        /// on the pin pad only a single PIN can be entered
        /// </summary>
        private static LoginReturn pinCommand(byte INS, byte P1, byte PinNr, SmartCard sc, string sTitle, string[] Labels, int[] MinLen, int[] MaxLen, string sPrefix, bool bPinPad, out PinRuleReturnValue RuleResult, out short statusword)
        {
            RuleResult = new PinRuleReturnValue(null, PinVerifyReturn.ERR_UNDEFINED);
            statusword = 0;
            byte[] bHeader = new byte[] { 0x00, INS, P1, PinNr };
            if (bPinPad)
                return Labels.Length == 1 && sPrefix == "" ? pinPadVerify(sc, bHeader, MinLen[0], MaxLen[0], out statusword) : LoginReturn.CheckReader;

            // The repeat check is on whenever there is more than one box, so with two or three
            // boxes the last must equal the one before.
            using (PasswordEnter dlg = new PasswordEnter(sTitle, Labels, MinLen, MaxLen, Labels.Length > 1))
            {
                bool bOk = dlg.ShowDialog() == DialogResult.OK;
                // Taken before the cancel check, so a cancel still reports the last rule result.
                RuleResult = dlg.RuleResult;
                if (!bOk)
                    return LoginReturn.Cancelled;
                // The PINs are joined with no separator; the card splits them by its own lengths.
                return transmit(sc, bHeader, sPrefix + string.Concat(dlg.Values), out statusword);
            }
        }

        /// <summary>
        /// sends the header with the PIN data as ASCII
        /// </summary>
        private static LoginReturn transmit(SmartCard sc, byte[] bHeader, string sData, out short statusword)
        {
            byte[] bData = Encoding.ASCII.GetBytes(sData);
            // Short APDU: CLA INS P1 P2 Lc data. Header 00 20 00 01 with "1234" gives 00 20 00 01
            // 04 31 32 33 34.
            byte[] bApdu = new byte[5 + bData.Length];
            bHeader.CopyTo(bApdu, 0);
            bApdu[4] = (byte)bData.Length;
            bData.CopyTo(bApdu, 5);
            statusword = 0;
            try
            {
                return getResult(sc.Transmit(bApdu), out statusword);
            }
            catch (Exception)
            {
                // Any transmit error counts as no answer from the card; statusword stays 0.
                return LoginReturn.CheckCard;
            }
        }

        /// <summary>
        /// the PIN is entered on the reader's pin pad (PC/SC part 10 VERIFY_PIN_DIRECT); CheckReader when the reader has none
        /// </summary>
        private static LoginReturn pinPadVerify(SmartCard sc, byte[] bHeader, int iMinLen, int iMaxLen, out short statusword)
        {
            statusword = 0;
            TerminalFeatures tf = sc.getTerminalFeatures();
            // A zero control code means the reader reports no VERIFY_PIN_DIRECT feature.
            if (tf.VerifyPinDirect == UIntPtr.Zero)
                return LoginReturn.CheckReader;
            // PIN_VERIFY_STRUCTURE: timeouts 30 s, ASCII PIN at data byte 0, no PIN block or length field, min/max length,
            // entry ends with the OK key, one message, language 0x0409, message 0, no T=1 prologue, abData: header and Lc
            byte[] bVerify = new byte[] { 30, 30, 0x82, 0x00, 0x00, (byte)iMaxLen, (byte)iMinLen, 0x02, 0x01, 0x09, 0x04, 0x00, 0x00, 0x00, 0x00,
                5, 0, 0, 0, bHeader[0], bHeader[1], bHeader[2], bHeader[3], 0x00 };
            try
            {
                return getResult(sc.Control(tf.VerifyPinDirect, bVerify), out statusword);
            }
            catch (Exception)
            {
                // An error here is reported as a reader problem, not a card problem as in
                // transmit.
                return LoginReturn.CheckReader;
            }
        }

        private static LoginReturn getResult(byte[] bResponse, out short statusword)
        {
            statusword = 0;
            // SW1 SW2 need two bytes. With fewer, statusword stays 0.
            if (bResponse == null || bResponse.Length < 2)
                return LoginReturn.CheckCard;
            // SW1 SW2 are the last two bytes, e.g. 63 C2 gives 0x63C2, which is Failed.
            statusword = (short)((bResponse[bResponse.Length - 2] << 8) | bResponse[bResponse.Length - 1]);
            // 0x9000 does not fit a positive short, so it is cast unchecked and compared as a
            // negative value.
            return statusword == unchecked((short)0x9000) ? LoginReturn.OK : LoginReturn.Failed;
        }

        #endregion

        /// <summary>
        /// texts and image keys of the user interface
        /// </summary>
        public static class gr
        {
            // image keys (frmCheckCert's image list)
            public static string mGood_i() { return "check.ico"; }
            /// <summary>
            /// These are keys into an image list, not paths.
            /// </summary>
            public static string mBad_i() { return "ico_cross.ico"; }
            public static string mWarning_i() { return "Warning.ico"; }

            // certificate check
            public static string mCertValidateGoodToolTip_t() { return "The certificate is within its validity period."; }
            public static string mCertValidateBadToolTip_t() { return "The certificate is not within its validity period."; }
            public static string mIssuerValidateGoodToolTip_t() { return "The certificate chain was built up to a trusted root."; }
            public static string mIssuerValidateOnlineGoodToolTip_t() { return "The certificate chain was only built with an unknown certificate authority."; }
            public static string mErrIssuerValidateToolTip_t() { return "The certificate chain could not be built."; }
            public static string mCertValidateOnlineGoodToolTip_t() { return "Online revocation check: the certificate is not revoked."; }
            public static string mCertValidateOnlineBadToolTip_t() { return "Online revocation check failed:"; }
            public static string mOnlineCheckCertValidateOnlineCertStatus_t() { return ": "; }
            public static string mOnlineCheckOngoing_s() { return "."; }
            public static string mOnlineCheckErr_i() { return "No online revocation check was made."; }

            // public key view
            public static string mMod_t() { return "Modulus"; }
            public static string mExp_t() { return "Exponent"; }

            // PIN dialogs
            public static string mLoginDescription_t() { return "PIN login, PIN number "; }
            /// <summary>
            /// The titles end in ": " because the PIN name is appended to them. They have no "|",
            /// so getOrNot returns them unchanged.
            /// </summary>
            public static string mLoginTitle_t() { return "PIN login: "; }
            public static string mChangeTitle_t() { return "Change PIN: "; }
            public static string mResetTitle_t() { return "Reset PIN: "; }
            public static string mInitTitle_t() { return "Set PIN (NullPIN): "; }
            public static string mNew_t() { return "New "; }
            public static string mRepeatNew_t() { return "Repeat new "; }
            public static string mResetPin_t() { return "Reset PIN (PUK) for "; }
            public static string mPassword_t() { return "Password"; }
            public static string mPinNotEqual_t() { return "The new PIN and its repetition differ."; }
        } // End Class gr
    }
}
