namespace libSmartCard.Utility
{
    /// <summary>
    /// result of a PIN rule check
    /// </summary>
    public enum PinVerifyReturn
    {
        OK,
        ERR_UNDEFINED,
        ERR_TOO_SHORT,
        ERR_TOO_LONG,
        ERR_NOT_EQUAL
    }

    /// <summary>
    /// result of a PIN rule check with the text to show the user
    /// </summary>
    public class PinRuleReturnValue
    {
        public PinRuleReturnValue(string sMessage, PinVerifyReturn Result)
        {
            this.Message = sMessage;
            this.Result = Result;
        }

        public string Message { get; private set; }
        public PinVerifyReturn Result { get; private set; }

        /// <summary>
        /// checks a PIN against the lengths
        /// </summary>
        internal static PinRuleReturnValue Check(string sPin, int iMinLen, int iMaxLen)
        {
            // Both bounds are inclusive: with 6 and 8, lengths 6 to 8 give OK. A null sPin throws.
            // If iMinLen exceeds iMaxLen, no length passes, and short PINs report ERR_TOO_SHORT
            // first.
            if (sPin.Length < iMinLen)
                return new PinRuleReturnValue("The PIN must have at least " + iMinLen + " characters.", PinVerifyReturn.ERR_TOO_SHORT);
            if (sPin.Length > iMaxLen)
                return new PinRuleReturnValue("The PIN must have at most " + iMaxLen + " characters.", PinVerifyReturn.ERR_TOO_LONG);
            // Message is null on OK, so callers should read Result before showing the text.
            return new PinRuleReturnValue(null, PinVerifyReturn.OK);
        }
    }
}
