/*
 * Writes hex data into a file on the card. The payload fields aid, ef, data and an optional record
 * are checked first; then, inside a card transaction, the application and the file are selected
 * and either the numbered record is updated or the whole file is written as binary. A failed card
 * response or an exception becomes a code 3 error carrying the response hex or the message, and
 * success returns the last status word in hex.
 */
using System;
using Newtonsoft.Json.Linq;
using System.Windows.Forms;
using libSmartCard;
using libPCSC;

namespace TCOSBrowserGateway
{
    public class updateCertificateCMD : CardBrowserCMD
    {
        public updateCertificateCMD(JObject RequestData) : base(RequestData)
        {
        }

        // overwrite generic method
        public override JObject proceed(SmartCard myCard)
        {
            // errors from PCSC
            CardResponse response = null;
            // check data
            string sId = null, sEf = null, sRecord = null;
            string sData = null;
            byte[] bData = null;
            // Stays 0 and is used only when a record number is supplied.
            byte bRecord = 0;
            // Validation runs before the card null check, so a malformed request reports a
            // parameter error even when no reader is available.
            try
            {
                // If "payload" is absent, indexing into it throws, and the catch below turns that
                // into a parameter error.
                sId = (string)myData["payload"]["aid"];
                sEf = (string)myData["payload"]["ef"];
                sRecord = (string)myData["payload"]["record"];
                sData = (string)myData["payload"]["data"];
                if ((sId == null) || (sEf == null) || (sData == null)) return BrowserCmdFactory.constructErrorParam(myData);
                if ((sId == "") || (sEf == "") || (sData == "")) return BrowserCmdFactory.constructErrorParam(myData);
                bData = libPCSC.HelperClass.HexStringToByte(sData);
                if (bData == null) return BrowserCmdFactory.constructErrorParam(myData);
                // A missing or empty record selects a binary write of the whole file instead of a
                // record update.
                if (sRecord == null) sRecord = "";
                // Byte.TryParse uses decimal here, so "3" gives record 3, while "1F" or "256" fail
                // and return a parameter error.
                if ((sRecord != "") && (!Byte.TryParse(sRecord, out bRecord))) return BrowserCmdFactory.constructErrorParam(myData);
            }
            catch (Exception)
            {
                return BrowserCmdFactory.constructErrorParam(myData);
            }
            if (myCard == null) return BrowserCmdFactory.constructErrorNoReader(myData);
            try
            {
                // first try/catch block for commands on the smart card
                // begin transaction
                myCard.BeginTransaction();
                // Each step stores its result in response, so the failing step's hex is what the
                // error carries; these early returns still run the finally block, so
                // EndTransaction is always called.
                if (!((response = myCard.SelectApplicationbyAppID(sId)).Success)) return BrowserCmdFactory.constructErrorComm(myData, response.ResponseHexString);
                if (!((response = myCard.SelectFilebyID(sEf)).Success)) return BrowserCmdFactory.constructErrorComm(myData, response.ResponseHexString);
                if (sRecord != "")
                {
                    response = myCard.updateRecord(bRecord, bData);
                }
                else
                {
                    response = myCard.writeBinaryFile(bData);
                }
                if (!response.Success)
                {
                    return BrowserCmdFactory.constructErrorComm(myData, response.ResponseHexString);
                }
            }
            catch (Exception ex)
            {
                // This also catches failures thrown by BeginTransaction or by the select and write
                // calls.
                return BrowserCmdFactory.constructErrorComm(myData, ex.Message);
            }
            finally
            {
                // finally end transaction
                myCard.EndTransaction();
            }
            // process payload
            JObject jPayload = new JObject();
            // The response holds the write's result, and the status word is formatted as uppercase
            // hex without padding.
            jPayload.Add("statusword", response.SW.ToString("X"));
            // return with SUCCESS
            return BrowserCmdFactory.constructResponse(myData, BrowserCmdFactory.ERROR_SUCCESS, jPayload);
        }
    }
}
