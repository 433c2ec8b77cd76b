using System.IO;
using System.Text.RegularExpressions;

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
        ERR_RULE,
        ERR_NOT_EQUAL
    }

    /// <summary>
    /// result of a PIN rule check with the text to show the user
    /// </summary>
    public class PinRuleReturnValue
    {
        /// <summary>
        /// file in the config path: each line (except empty ones and # comments) is a regular expression a PIN must match
        /// </summary>
        public const string RulesFile = "PinRules.txt";

        public PinRuleReturnValue(string sMessage, PinVerifyReturn Result)
        {
            this.Message = sMessage;
            this.Result = Result;
        }

        public string Message { get; private set; }
        public PinVerifyReturn Result { get; private set; }

        /// <summary>
        /// checks a PIN against the lengths and, when a config path is given, the rules file there
        /// </summary>
        internal static PinRuleReturnValue Check(string sPin, int iMinLen, int iMaxLen, string sConfigPath)
        {
            if (sPin.Length < iMinLen)
                return new PinRuleReturnValue("The PIN must have at least " + iMinLen + " characters.", PinVerifyReturn.ERR_TOO_SHORT);
            if (sPin.Length > iMaxLen)
                return new PinRuleReturnValue("The PIN must have at most " + iMaxLen + " characters.", PinVerifyReturn.ERR_TOO_LONG);
            if (!string.IsNullOrEmpty(sConfigPath) && File.Exists(Path.Combine(sConfigPath, RulesFile)))
            {
                foreach (string sRule in File.ReadAllLines(Path.Combine(sConfigPath, RulesFile)))
                {
                    if (sRule.Trim() != "" && !sRule.StartsWith("#") && !Regex.IsMatch(sPin, sRule))
                        return new PinRuleReturnValue("The PIN does not follow the rule " + sRule, PinVerifyReturn.ERR_RULE);
                }
            }
            return new PinRuleReturnValue(null, PinVerifyReturn.OK);
        }
    }
}
