/*
 * Byte-array helpers for slicing, comparing and searching raw data, plus a private PIN-login step.
 * The login step parses a one-byte PIN number, selects an application first for numbers of 128 and
 * up, and passes the rest to UIFunctions.doPinLogin. The array helpers are independent static
 * methods with no shared state.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using libSmartCard;
using libSmartCard.UI;
using libSmartCard.Utility;

namespace libInterface
{
    public class CertHelper
    {
        private static UIFunctions.LoginReturn getLoginResult(Languages l,
                    SmartCard sc, string sAppID, string sPinNumber,
                    string sPinValue, out PinRuleReturnValue output)
        {
            // The out value must be assigned before any return, so it starts as ERR_UNDEFINED and
            // keeps that value on every early exit; only doPinLogin overwrites it.
            output = new PinRuleReturnValue(null, PinVerifyReturn.ERR_UNDEFINED);
            try
            {
                //use the pin number for logins!
                byte[] bPinNo = SBConvert.HexStringToByte(sPinNumber);

                // Exactly one hex byte is accepted. For example, "81" gives 0x81 = 129 and takes
                // the application-select branch, "01" gives 1 and skips it, and "0102" is rejected
                // here.
                if ((bPinNo == null) || (bPinNo.Length != 1))
                    return UIFunctions.LoginReturn.ERR_INVALID_PARAMETERS;

                //virtual pins are determined by the pin no!
                if (bPinNo[0] >= 128)
                {
                    // select the wanted application 
                    CardResponse crSelApp = sc.SelectApplicationbyAppID(sAppID);
                    if (!crSelApp.Success)
                        return UIFunctions.LoginReturn.ERR_INVALID_PARAMETERS;
                }
                return UIFunctions.doPinLogin(bPinNo[0], UIFunctions.gr.mLoginDescription_t() + sPinNumber, sc,
                    UIFunctions.LoginAllowed.LogoutDontLogin, UIFunctions.LoginRequired.LoginBad, sPinValue, false, out output);
            }
            catch (Exception )
            {
                // Any exception thrown in the steps above is reported as invalid parameters
                // instead of reaching the caller.
                return UIFunctions.LoginReturn.ERR_INVALID_PARAMETERS;
            }
        }

        public static byte[] getLastBytes(byte[] bData, int iStart)
        {
            // Passing the full length as the count lets the clamp in the overload trim it: for 10
            // bytes and iStart 4, 6 bytes are copied.
            return getLastBytes(bData, iStart, bData.Length);
        }

        public static byte[] getLastBytes(byte[] bData, int iStart, int iCount)
        {
            // When iStart is at or past the end, the input array itself is returned, not an empty
            // one.
            if (bData.Length <= iStart)
                return bData;

            int iRead = iCount;
            // The count is clamped to what remains: length 10, iStart 8 and iCount 5 give 13 > 10,
            // so 2 bytes are copied.
            if (iStart + iCount > bData.Length)
                iRead = bData.Length - iStart;
            byte[] bOut = new byte[iRead];
            for (int i = 0; i < iRead; i++)
                bOut[i] = bData[iStart + i];

            return bOut;
        }
        
        // compare 2 byte arrays
        public static bool equalByteArray(byte[] first, byte[] second)
        {
            if (first == null)
            {
                if (second == null)
                    return true;
                else
                    return false;
            }
            if (second == null)
                return false;

            if (first.Length != second.Length)
                return false;

            for (int i = 0; i < first.Length; ++i)
                if (first[i] != second[i])
                    return false;

            return true;
        }

        // search a bytearray for subarray
        public static bool ContainsByteArray(byte[] Container, byte[] Search)
        {
            if (Container == null)
                return false;
            if (Search == null)
                return false;

            if (Search.Length > Container.Length)
                return false;

            // pos holds the current candidate start and is reset to -1 on the first mismatch. An
            // empty Search never mismatches, so it matches at 0 and returns true, even for an
            // empty Container.
            int pos = -1;
            for (int i = 0; i <= Container.Length - Search.Length; i++)
            {
                pos = i;
                for (int j = 0; j < Search.Length; j++)
                {
                    if (Container[i + j] != Search[j])
                    {
                        pos = -1;
                        break;
                    }
                }
                if (pos != -1)
                    break;
            }
            return !(pos == -1);
        }
    }
}
