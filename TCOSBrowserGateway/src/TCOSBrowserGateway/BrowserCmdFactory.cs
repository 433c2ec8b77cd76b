/*
 * Turns a parsed browser request into a command object chosen by its "action" string, and builds
 * the JSON reply envelopes sent back to the browser. Every reply, success or error, copies action,
 * id and readername from the request, stamps the current API version, and carries an error object
 * plus a response value. Each error helper builds a small {code, text} object and hands it to
 * constructError, while successful replies pass ERROR_SUCCESS, whose code is 0. StringToByte is a
 * standalone hex parser for two-character strings.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace TCOSBrowserGateway
{
    public class BrowserCmdFactory
    {
        /// <summary>
        /// JSON key names shared by requests and replies; the error object nested under "error"
        /// uses the "code" and "text" keys below.
        /// </summary>
        public const string PROP_ACTION = "action";
        public const string PROP_ID = "id";
        public const string PROP_READER = "readername";
        public const string PROP_APIVER = "apiver";
        public const string PROP_ERR = "error";
        public const string PROP_RESPONSE = "response";
        public const string PROP_ERR_CODE = "code";
        public const string PROP_ERR_TEXT = "text";
        /// <summary>
        /// Written into every reply as "apiver"; the apiver sent in the request is never read here.
        /// </summary>
        public const int APIVER_CURRENT = 1;

        /// <summary>
        /// Accepts exactly two characters parsed as hex, so "1F" gives 0x1F and true, while "F" or
        /// "123" return false with 0 without attempting a parse; because NumberStyles.HexNumber
        /// allows surrounding white space, a value such as " F" also passes.
        /// </summary>
        public static bool StringToByte(string sData, out byte bByte)
        {
            if (sData.Length != 2)
            {
                bByte = 0;
                return false;
            }
            return Byte.TryParse(sData, System.Globalization.NumberStyles.HexNumber, null, out bByte);
        }

        /// <summary>
        /// The action is matched after ToLower, so "VerifyPin" and "verifypin" select the same
        /// command; every command receives the whole request object, and a missing or unrecognised
        /// action, including the literal "unknown", yields unknownCMD, so a command object is
        /// always returned.
        /// </summary>
        public static IBrowserCmd createBrowserCmD(JObject RequestData)
        {
            string sAction = (string)RequestData[PROP_ACTION];
            // Casting a missing key yields null, and calling ToLower on it would throw, so this
            // check comes before the switch.
            if (sAction == null) return new unknownCMD(RequestData);
            switch (sAction.ToLower())
            {
                case "transmit":
                    return new transmitCMD(RequestData);
                case "getcertificate":
                    return new getCertificateCMD(RequestData);
                case "updatecertificate":
                    return new updateCertificateCMD(RequestData);
                case "signandgetcert":
                    return new signAndGetCertCMD(RequestData);
                case "initpin":
                    return new initPinCMD(RequestData);
                case "verifypin":
                    return new verifyPinCMD(RequestData);
                case "changepin":
                    return new changePinCMD(RequestData);
                case "resetpin":
                    return new resetPinCMD(RequestData);
                case "showmessage":
                    return new showMessageCMD(RequestData);
                case "getpinstatus":
                    return new getPinStatusCMD(RequestData);
                case "getcardinfo":
                    return new getCardInfoCMD(RequestData);
                case "getcardstructure":
                    return new getCardStructureCMD(RequestData);
                case "getversion":
                    return new getVersionCMD(RequestData);
                case "listreaders":
                    return new listReadersCMD(RequestData);
                case "reconnect":
                    return new reConnectCMD(RequestData);
                case "begintransaction":
                    return new beginTransactionCMD(RequestData);
                case "endtransaction":
                    return new endTransactionCMD(RequestData);
                case "unknown":
                default:
                    return new unknownCMD(RequestData);
            }
        }

        /// <summary>
        /// A new object is built on every read, so each reply gets its own error object rather than
        /// sharing one instance.
        /// </summary>
        public static JObject ERROR_SUCCESS
        {
            get
            {
                JObject eData = new JObject() {
                    { PROP_ERR_CODE , 0},
                    { PROP_ERR_TEXT, ""}
            };
                return eData;
            }
        }

        /// <summary>
        /// Success envelope with an object payload under "response"; the request's action, id and
        /// readername are echoed so the browser can match the reply to its request.
        /// </summary>
        public static JObject constructResponse(JObject Request, JObject Error, JObject Response)
        {
            return new JObject() {
                { PROP_ACTION, Request.GetValue(PROP_ACTION)},
                { PROP_ID, Request.GetValue(PROP_ID)},
                { PROP_READER, Request.GetValue(PROP_READER)},
                { PROP_APIVER, BrowserCmdFactory.APIVER_CURRENT },
                { PROP_ERR, Error },
                { PROP_RESPONSE, Response } };
        }

        /// <summary>
        /// Same envelope as the object overload, for commands whose payload is a JSON array.
        /// </summary>
        public static JObject constructResponse(JObject Request, JObject Error, JArray Response)
        {
            return new JObject() {
                { PROP_ACTION, Request.GetValue(PROP_ACTION)},
                { PROP_ID, Request.GetValue(PROP_ID)},
                { PROP_READER, Request.GetValue(PROP_READER)},
                { PROP_APIVER, BrowserCmdFactory.APIVER_CURRENT },
                { PROP_ERR, Error },
                { PROP_RESPONSE, Response } };
        }

        /// <summary>
        /// Used when there is no payload; "response" is set to an empty string, the same shape that
        /// error replies have.
        /// </summary>
        public static JObject constructResponse(JObject Request, JObject Error)
        {
            return new JObject() {
                { PROP_ACTION, Request.GetValue(PROP_ACTION)},
                { PROP_ID, Request.GetValue(PROP_ID)},
                { PROP_READER, Request.GetValue(PROP_READER)},
                { PROP_APIVER, BrowserCmdFactory.APIVER_CURRENT },
                { PROP_ERR, Error },
                { PROP_RESPONSE, ""} };
        }

        /// <summary>
        /// Catch-all error with code 99.
        /// </summary>
        public static JObject constructErrorUnknown(JObject Request)
        {
            JObject eData = new JObject();
            eData.Add(PROP_ERR_CODE, 99);
            eData.Add(PROP_ERR_TEXT, "unknown error");
            return constructError(Request, eData);
        }

        /// <summary>
        /// Code 1: no usable reader for the request.
        /// </summary>
        public static JObject constructErrorNoReader(JObject Request)
        {
            JObject eData = new JObject();
            eData.Add(PROP_ERR_CODE, 1);
            eData.Add(PROP_ERR_TEXT, "reader not available");
            return constructError(Request, eData);
        }

        /// <summary>
        /// Code 2: the reader is present but holds no card.
        /// </summary>
        public static JObject constructErrorNoCard(JObject Request)
        {
            JObject eData = new JObject();
            eData.Add(PROP_ERR_CODE, 2);
            eData.Add(PROP_ERR_TEXT, "reader is empty");
            return constructError(Request, eData);
        }

        /// <summary>
        /// Code 3 carries caller-supplied text; updateCertificateCMD passes either the card's
        /// response hex string or an exception message.
        /// </summary>
        public static JObject constructErrorComm(JObject Request, string sMessage)
        {
            JObject eData = new JObject();
            eData.Add(PROP_ERR_CODE, 3);
            eData.Add(PROP_ERR_TEXT, sMessage);
            return constructError(Request, eData);
        }

        /// <summary>
        /// Code 4, returned for missing or malformed request fields.
        /// </summary>
        public static JObject constructErrorParam(JObject Request)
        {
            JObject eData = new JObject();
            eData.Add(PROP_ERR_CODE, 4);
            eData.Add(PROP_ERR_TEXT, "Invalid parameter");
            return constructError(Request, eData);
        }

        /// <summary>
        /// Code 100 distinguishes a rejected PIN from the communication errors.
        /// </summary>
        public static JObject constructErrorWrongPin(JObject Request)
        {
            JObject eData = new JObject();
            eData.Add(PROP_ERR_CODE, 100);
            eData.Add(PROP_ERR_TEXT, "wrong Pin");
            return constructError(Request, eData);
        }

        /// <summary>
        /// All error helpers end here; this produces the same shape as the two-argument
        /// constructResponse, with an empty "response".
        /// </summary>
        public static JObject constructError(JObject Request, JObject jError)
        {
            return new JObject() {
                { PROP_ACTION, Request.GetValue(PROP_ACTION)},
                { PROP_ID, Request.GetValue(PROP_ID)},
                { PROP_READER, Request.GetValue(PROP_READER)},
                { PROP_APIVER, BrowserCmdFactory.APIVER_CURRENT },
                { PROP_ERR, jError },
                { PROP_RESPONSE, ""} };
        }
    }
}
