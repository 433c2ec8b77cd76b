/*
 * Implements the browser commands: each class keeps the JSON request it was built with, and its
 * proceed method takes a SmartCard, which may be null, performs one action and returns a JObject
 * built with BrowserCmdFactory. The classes deriving from NoCardBrowserCMD (unknown, version,
 * reader list, message box) never touch the card passed in, while each CardBrowserCMD class
 * returns constructErrorNoReader when the card is null. The verify, change, reset, init, transmit
 * and certificate commands read their payload fields before that check, so malformed parameters
 * give constructErrorParam even without a reader. Exceptions from card calls are mostly caught and
 * returned through constructErrorComm with the exception message, and the PIN commands report
 * success or failure of the dialogue in a "state" field of an otherwise successful response.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using libPCSC;
using libSmartCard;

using System.Windows.Forms;




namespace TCOSBrowserGateway
{
    // General Unknown CMD
    public class unknownCMD : NoCardBrowserCMD
    {
        public unknownCMD(JObject RequestData) : base(RequestData)
        {
        }

        /// <summary>
        /// Unlike the other commands, this returns a bare object holding only "action": "unknown",
        /// built without constructResponse, so it carries no result code and nothing from the
        /// request.
        /// </summary>
        public override JObject proceed(SmartCard myCard)
        {
            JProperty jpAction = new JProperty("action", "unknown");
            JObject jrData = new JObject(jpAction);

            return jrData;

        } // End Function proceed

    }


    // Get Software Version
    public class getVersionCMD : NoCardBrowserCMD
    {
        public getVersionCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            String jsmajor = version.Major.ToString();
            String jsminor = version.Minor.ToString();
            String jsfix = version.Build.ToString();

            JObject jdata = new JObject();
            jdata.Add("major", jsmajor);
            jdata.Add("minor", jsminor);
            jdata.Add("fix", jsfix);


            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);

        } // End Function proceed

    }// End Class getVersionCMD : noCardBrowserCMD 




    // List Readers
    public class listReadersCMD : NoCardBrowserCMD
    {
        public listReadersCMD(JObject RequestData) : base(RequestData)
        {
        }
        public override JObject proceed(SmartCard myCard)
        {

            // A fresh CardFactory is created per call, so every request sees the readers present
            // at that moment.
            CardFactory myCardFactory = new CardFactory();

            List<libSmartCard.UI.ReaderListItem> myReaderList = myCardFactory.ListReaders();
            JArray jReaderList = new JArray();

            foreach (libSmartCard.UI.ReaderListItem curItem in myReaderList)
            {
                JObject jCurReaderItem = new JObject();
                jCurReaderItem.Add("readername", curItem.ReaderName); // readerlist[readername]
                // IsEmpty is sent as the integer 1 or 0 rather than a JSON boolean.
                jCurReaderItem.Add("empty", curItem.IsEmpty ? 1 : 0); // readerlist[empty]
                // Every reader is reported with pinpad 0, whatever the reader actually offers.
                jCurReaderItem.Add("pinpad", 0); // readerlist[pinpad]

                jReaderList.Add(jCurReaderItem); // readerlist
            }

            JObject jreturn = new JObject();
            // An empty reader list still gives a success response, with "readerlist" as an empty
            // array.
            jreturn.Add("readerlist", jReaderList);

            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jreturn);
        } // End Function proceed

    } // End Class listReadersCMD : noCardBrowserCMD 





    // Read Card Structure
    public class getCardStructureCMD : CardBrowserCMD
    {
        public getCardStructureCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            CardFactory myCardFactory = new CardFactory();

            // This command checks the card before reading any parameter, so a missing reader wins
            // over a bad payload.
            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);
            } //End if (myCard == null)

            bool readWithContent;
            // fileContent must be a string that Boolean.TryParse accepts ("true" or "false", in
            // any case); a missing payload or field yields a null string, TryParse fails and a
            // parameter error is returned.
            if (!Boolean.TryParse((string)this.myData["payload"]?["fileContent"], out readWithContent)) return BrowserCmdFactory.constructErrorParam(this.myData);

            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            // When readWithContent is true the parser is given the card with file contents
            // requested, otherwise only the structure.
            TCOS_CardManager.CardParser cParser = new TCOS_CardManager.CardParser(myCard, readWithContent);
            List<string> lp = new List<string>();
            // The walk starts at directory "3F00" with an empty path list; the returned XML node
            // is serialised and sent as Base64, so the browser must decode it before parsing the
            // XML.
            System.Xml.XmlNode result = cParser.getDirectoryNode("3F00", xmlDocument, lp);

            JObject jdata = new JObject();
            jdata.Add("data", HelperClass.Base64Encode(result.OuterXml));
            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);

        } // End Function proceed


    } // End Class getCardStructureCMD : CardBrowserCMD



    // Get Card Info ?  CardName, Serial, ATR 
    public class getCardInfoCMD : CardBrowserCMD
    {
        public getCardInfoCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JObject jdata = new JObject();

            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null) 


            // All three getters run inside one try, so if any of them throws, no partial card info
            // is returned, only the communication error with the exception text.
            try
            {
                jdata.Add("name", myCard.getCardType());
                jdata.Add("cardNumber", myCard.getCardNumber());
                jdata.Add("atr", myCard.getATRAsString());
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch


            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed


    } // End Class getCardInfoCMD : CardBrowserCMD 



    // Reconnect, just to reset the session and the authentication status 
    public class reConnectCMD : CardBrowserCMD
    {
        public reConnectCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JObject jdata = new JObject();

            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null)

            try
            {
                // The boolean returned by Reconnect is passed through unchanged as "result"; only
                // an exception turns into an error response.
                bool cur_result = myCard.Reconnect();
                jdata.Add("result", cur_result);
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch

            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed

    } // End Class reConnectCMD : CardBrowserCMD






    // Begin Transaction
    public class beginTransactionCMD : CardBrowserCMD
    {
        public beginTransactionCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {

            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);
            } // End if (myCard == null) 

            try
            {
                // Opens a transaction on the card as a separate request, so a caller can span
                // several later commands; the card is left in that state until an
                // endTransactionCMD runs.
                myCard.BeginTransaction();
            } // End Try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            }

            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS);
        } // End Function proceed

    } // End Class beginTransactionCMD : CardBrowserCMD




    // end transaction
    public class endTransactionCMD : CardBrowserCMD
    {
        public endTransactionCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {

            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);
            } // End if (myCard == null)


            try
            {
                // Closes the transaction opened by a previous beginTransactionCMD; the success
                // response carries no data.
                myCard.EndTransaction();
            } // End Try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            }

            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS);
        } // End Function proceed

    } // End Class endTransactionCMD : CardBrowserCMD




    // Show Message
    public class showMessageCMD : NoCardBrowserCMD
    {
        public showMessageCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            // These lookups assume payload is present; title, message or type may be absent and
            // then come back as null strings.
            string title = (string)this.myData["payload"]["title"];
            string message = (string)this.myData["payload"]["message"];
            string type = (string)this.myData["payload"]["type"];

            MessageBoxButtons messageBoxButtons = MessageBoxButtons.OK;
            MessageBoxIcon messageBoxIcon = MessageBoxIcon.Information;

            // type is compared in lower case, so "YesNo" and "yesno" match; null, "info" and any
            // unlisted value all keep the defaults of an OK button with the information icon.
            // Buttons and icon are chosen by separate cases, so one request cannot ask for both.
            switch (type?.ToLower())
            {
                case "okcancel":
                    messageBoxButtons = MessageBoxButtons.OKCancel;
                    break;
                case "yesno":
                    messageBoxButtons = MessageBoxButtons.YesNo;
                    break;
                case "error":
                    messageBoxIcon = MessageBoxIcon.Error;
                    break;
                case "warning":
                    messageBoxIcon = MessageBoxIcon.Warning;
                    break;
                case "info":
                    break;
            } // End Switch 


            // MessageBox.Show blocks until the user closes the dialog, so this command does not
            // answer before that happens.
            DialogResult cur_result = MessageBox.Show(message, title, messageBoxButtons, messageBoxIcon);

            JObject jdata = new JObject();
            // The DialogResult is sent by its enum name, for example "OK", "Cancel", "Yes" or
            // "No".
            jdata.Add("result", cur_result.ToString());
            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);

        } // End Function proceed

    } // End Class showMessageCMD : noCardBrowserCMD


    // get Pin status
    public class getPinStatusCMD : CardBrowserCMD
    {
        public getPinStatusCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            CardFactory myCardFactory = new CardFactory();

            libSmartCard.CardResponse result = null;
            JArray jOResults = new JArray();
            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null) 
            try
            {
                if (((JArray)this.myData["payload"]).ToString() == null)
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (((JObject)this.myData["payload"]).ToString() == null) 

                // Children<JObject>() yields only the elements that are JSON objects, so a payload
                // with no object entries is refused as a parameter error, and non-object entries
                // are skipped.
                if (this.myData["payload"].Children<JObject>().Count() < 1)
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (this.myData["payload"].Children<JObject>().Count() < 1) 

                foreach (JObject jOPin in this.myData["payload"].Children<JObject>())
                {
                    string aid = "";
                    string name = "";
                    byte pinnumber = 0;

                    // A missing aid becomes an empty string, which below means no application is
                    // selected and the PIN is queried in whatever is currently selected.
                    aid = (string)jOPin["aid"];
                    if (aid == null)
                    {
                        aid = "";
                    }// End if (aid == null)
                    
                    name = (string)jOPin["id"];
                    // The PIN number is derived from the "id" string; this runs outside the inner
                    // try, so a failure here reaches the outer catch and becomes a parameter error
                    // instead of a communication error.
                    pinnumber = jHelper.getByte(name);


                    try
                    {
                        JObject jCurPinStatus = new JObject();
                        // Each PIN entry gets its own transaction, and the finally below ends it
                        // even when the loop returns early, for example after a failed application
                        // selection.
                        myCard.BeginTransaction();
                        
                        if (aid != "")
                        {
                            result = myCard.SelectApplicationbyAppID(aid);
                            // A null result from the selection is treated as success; only a
                            // non-null response without Success aborts the whole request.
                            if (result != null && !result.Success)
                            {
                                return BrowserCmdFactory.constructErrorComm(this.myData, "SelectApplicationbyAppID failed");
                            } // End if (result != null && !result.Success)  

                        } // End if (aid != "")

                        libSmartCard.PinStatus cur_Pin_result = myCard.getPinStatus(pinnumber);

                        string pinstatus = "ok";
                        int retrycount = 0;
                        // Mapping of the card's answer: not found gives "unknown", a null PIN
                        // gives "nullpin", a locked PIN gives "locked", and only the remaining
                        // "ok" case copies RetryCount; in every other case retries stays 0.
                        if (cur_Pin_result.Found)
                        {
                            if (cur_Pin_result.NullPin)
                            {
                                pinstatus = "nullpin";
                            } // End if (cur_Pin_result.NullPin ) 
                            else if (cur_Pin_result.Locked)
                            {
                                pinstatus = "locked";
                            } // End else if (cur_Pin_result.Locked) 
                            else
                            {
                                retrycount = cur_Pin_result.RetryCount;
                            } // End else 

                        } // End if (cur_Pin_result.Found) 
                        else
                        {
                            pinstatus = "unknown";
                        }// End else


                        jCurPinStatus.Add("id", name);
                        jCurPinStatus.Add("state", pinstatus);
                        jCurPinStatus.Add("retries", retrycount);
                        // The status word is formatted as hexadecimal without leading zeros, so a
                        // word of 0x63C2 is sent as "63C2".
                        jCurPinStatus.Add("statusword", cur_Pin_result.statusword.ToString("X"));
                        // Expose all relevant information like status word
                        jOResults.Add(jCurPinStatus);

                    } // End try 
                    catch (Exception ex)
                    {
                        return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
                    } // End Catch
                    finally
                    {
                        myCard.EndTransaction();
                    } // End Finaly 

                } // Next jOPin 

            } // End Try 
            catch (Exception ex)
            {
                // Reached for errors outside the per-PIN handling, such as a payload that is not
                // an array or a failing PIN number conversion, and always reported as a parameter
                // error.
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch


            // The response data is the array of per-PIN objects, in the same order as the object
            // entries of the payload.
            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jOResults);
        } // End Function proceed

    } // End Class getPinStatusCMD : CardBrowserCMD





    // login
    public class verifyPinCMD : CardBrowserCMD
    {
        public verifyPinCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JArray jIResults = new JArray();
            CardFactory myCardFactory = new CardFactory();

            libSmartCard.CardResponse result = null;
            JObject jdata = new JObject();
            string aid = "";
            string name = "";
            int minlen = 0;
            int maxlen = 0;
            byte pinnumber = 0;

            try
            {

                // Only id is needed; aid defaults to empty, name to "PIN", and the length limits
                // to 6 and 24, which are handed to the PIN dialogue below.
                aid = jHelper.getStringOrEmpty(this.myData["payload"]["aid"]);

                pinnumber = jHelper.getByte((string)this.myData["payload"]["id"]);
                name =     jHelper.getStringOrDefault(this.myData["payload"]["name"], "PIN"); //name
                minlen =   jHelper.getIntOrDefault(this.myData["payload"]["minlen"], 6); //minlen
                maxlen =   jHelper.getIntOrDefault(this.myData["payload"]["maxlen"], 24); //maxlen
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch


            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null) 

            try
            {
                if (aid != "")
                {
                    result = myCard.SelectApplicationbyAppID(aid);
                    // When an aid is given the selection must succeed; its response bytes as a hex
                    // string become the error message.
                    if (result.Success == false)
                    {
                        return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                    } // End if (result.Success == false) 
                } // End if (aid != "") 

                libSmartCard.Utility.PinRuleReturnValue pinResultCode;
                short statusword;
                // doPinLogin runs the PIN entry for the given PIN number and length limits and
                // also yields the card's status word through the out parameter.
                libSmartCard.UI.UIFunctions.LoginReturn cur_result = libSmartCard.UI.UIFunctions.doPinLogin(pinnumber, name, myCard, minlen, maxlen, false, "", false, out pinResultCode, out statusword);

                // The status word is added before the state so it is present whether the login
                // worked or not.
                jdata.Add("statusword", statusword.ToString("X"));

                // Any LoginReturn other than OK is reported as "failed", while the response itself
                // still carries ERROR_SUCCESS; callers must read "state" to learn the outcome.
                if (cur_result == libSmartCard.UI.UIFunctions.LoginReturn.OK)
                {
                    jdata.Add("state", "ok");
                }
                else
                {
                    jdata.Add("state", "failed");
                }// End else

            } // End try 
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch


            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed

    } // End Class verifyPinCMD : CardBrowserCMD





    // Pin Change
    public class changePinCMD : CardBrowserCMD
    {
        public changePinCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JArray jIResults = new JArray();
            CardFactory myCardFactory = new CardFactory();

            libSmartCard.CardResponse result = null;
            JObject jdata = new JObject();
            string aid = "";
            string name = "";
            int minlen =0, maxlen = 0;
            byte pinnumber = 0;

            try
            {
                // Same parameter handling as verifyPinCMD: id is needed, the others default to an
                // empty aid, "PIN", 6 and 24.
                aid = jHelper.getStringOrEmpty(this.myData["payload"]["aid"]);

                pinnumber = jHelper.getByte((string)this.myData["payload"]["id"]);
                name =   jHelper.getStringOrDefault(this.myData["payload"]["name"],   "PIN"); //name
                minlen = jHelper.getIntOrDefault(this.myData["payload"]["minlen"], 6); //minlen
                maxlen = jHelper.getIntOrDefault(this.myData["payload"]["maxlen"],24); //maxlen
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch




            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null) 
            
            try
            {
                if (aid != "")
                {
                    result = myCard.SelectApplicationbyAppID(aid);
                    if (result.Success == false)
                    {
                        return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                    } // End if (result.Success == false) 
                } // End if (aid != "") 

                libSmartCard.Utility.PinRuleReturnValue pinResultCode;
                short statusword;
                // doPinChange is given one pair of length limits, so these bounds are the ones
                // passed for the PIN change.
                libSmartCard.UI.UIFunctions.LoginReturn cur_result = libSmartCard.UI.UIFunctions.doPinChange(pinnumber, name, myCard, minlen, maxlen, false, "", out pinResultCode, out statusword);

                jdata.Add("statusword", statusword.ToString("X"));
                // As with login, only LoginReturn.OK counts as "ok"; every other outcome is
                // "failed" inside a success response.
                if (cur_result == libSmartCard.UI.UIFunctions.LoginReturn.OK)
                {
                    jdata.Add("state", "ok");
                }
                else
                {
                    jdata.Add("state", "failed");
                } // End else


            } // End try 
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch


            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed


    } // End Class changePinCMD : CardBrowserCMD






    // Pin Reset To Default
    public class resetPinCMD : CardBrowserCMD
    {
        public resetPinCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JArray jIResults = new JArray();
            CardFactory myCardFactory = new CardFactory();

            JObject jdata = new JObject();

            string aid = "";
            string name = "";
            string namenew = "";
            int minlen = 0, maxlen = 0, minlennew = 0, maxlennew = 0;
            byte pinnumber = 0;
            bool soloreset = false;


            try
            {
                // soloreset defaults to false; the reset PIN takes its own name and limits from
                // namereset, minlenreset and maxlenreset, which default to "Reset - PIN", 8 and
                // 24.
                soloreset = jHelper.getBoolOrFalse(this.myData["payload"]["soloreset"]);
                aid = jHelper.getStringOrEmpty(this.myData["payload"]["aid"]);

                pinnumber = jHelper.getByte((string)this.myData["payload"]["id"]);
                name =      jHelper.getStringOrDefault(this.myData["payload"]["name"], "PIN");
                namenew =   jHelper.getStringOrDefault(this.myData["payload"]["namereset"], "Reset - PIN"); //namenew
                minlen =    jHelper.getIntOrDefault(this.myData["payload"]["minlen"], 6); //minlen
                maxlen =    jHelper.getIntOrDefault(this.myData["payload"]["maxlen"], 24); //maxlen
                minlennew = jHelper.getIntOrDefault(this.myData["payload"]["minlenreset"], 8); //minlennew 
                maxlennew = jHelper.getIntOrDefault(this.myData["payload"]["maxlenreset"], 24); //maxlennew
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch


            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null)

            
            try
            {
                // With soloreset set, the aid is ignored and no application is selected, even when
                // one is given.
                if (aid != "" && !soloreset)
                {
                   libSmartCard.CardResponse result = myCard.SelectApplicationbyAppID(aid);
                   if (result.Success == false)
                   {
                       return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                   } // End if (result.Success == false) 
                } // End if (aid != "" && !soloreset) 

                libSmartCard.Utility.PinRuleReturnValue pinResultCode;
                libSmartCard.UI.UIFunctions.LoginReturn cur_result; 
                short statusword;

                if (soloreset)
                {
                    // The solo variant receives only the name and limits of the PIN itself, not
                    // the reset PIN's values.
                    cur_result = libSmartCard.UI.UIFunctions.doPinResetSolo(pinnumber, name, myCard , minlen, maxlen, false, "", false, out pinResultCode, out statusword);
                } // End if (soloreset) 
                else
                {
                    // Argument order matters here: the reset PIN's name follows the PIN name, and
                    // the reset PIN's limits (minlennew, maxlennew) come before the PIN's own
                    // limits.
                    cur_result = libSmartCard.UI.UIFunctions.doPinReset(pinnumber, name, namenew, myCard, minlennew, maxlennew, minlen, maxlen, false, "", false, out pinResultCode, out statusword);
                } // End else 



                jdata.Add("statusword", statusword.ToString("X"));
                
                if (cur_result == libSmartCard.UI.UIFunctions.LoginReturn.OK)
                {
                    jdata.Add("state", "ok");
                }
                else
                {
                    jdata.Add("state", "failed");
                } // End else

            } // End try 
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch





            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed

    } // End Class resetPinCMD : CardBrowserCMD




    // Pin Default
    public class initPinCMD : CardBrowserCMD
    {
        public initPinCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JArray jIResults = new JArray();
            CardFactory myCardFactory = new CardFactory();

            JObject jdata = new JObject();

            string aid = "";
            string name = "";
            string nullpin = "";
            int minlen = 0, maxlen = 0;
            byte pinnumber = 0;


            try
            {
                aid = jHelper.getStringOrEmpty(this.myData["payload"]["aid"]);

                pinnumber = jHelper.getByte((string)this.myData["payload"]["id"]);
                name =    jHelper.getStringOrDefault(this.myData["payload"]["name"], "PIN");
                // nullpin is the value handed to doPinInit as the existing null PIN; when absent
                // it defaults to the string of twelve zeros.
                nullpin = jHelper.getStringOrDefault(this.myData["payload"]["nullpin"], "000000000000"); //nullpin 
                minlen =  jHelper.getIntOrDefault(this.myData["payload"]["minlen"],6); //minlen
                maxlen =  jHelper.getIntOrDefault(this.myData["payload"]["maxlen"],24); //maxlen
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch


            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null) 

            
            try
            {
                if (aid != "")
                {
                    libSmartCard.CardResponse result = myCard.SelectApplicationbyAppID(aid);
                    if (result.Success == false)
                    {
                        return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                    } // End if (result.Success == false) 
                } // End if (aid != "") 

                libSmartCard.Utility.PinRuleReturnValue pinResultCode;
                short statusword;
                // Only a given aid triggers the selection above; otherwise doPinInit runs against
                // the currently selected application.
                libSmartCard.UI.UIFunctions.LoginReturn cur_result = libSmartCard.UI.UIFunctions.doPinInit(pinnumber, name, nullpin, myCard, minlen, maxlen, false, "", out pinResultCode, out statusword);
                jdata.Add("statusword", statusword.ToString("X"));
                

                if (cur_result == libSmartCard.UI.UIFunctions.LoginReturn.OK)
                {
                    jdata.Add("state", "ok");
                }
                else
                {
                    jdata.Add("state", "failed");
                } // End else
            } // End try 
            catch(Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch



            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed

    } // End Class initPinCMD : CardBrowserCMD






    // send datagram
    // return datagram
    public class transmitCMD : CardBrowserCMD
    {
        public transmitCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JObject jdata = new JObject();
            string capdu = "";

            try
            {
                // The only parameter is capdu, a hex string holding the whole command APDU; any
                // exception while reading it is a parameter error.
                capdu = jHelper.getString(this.myData["payload"]["capdu"]);
            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch


            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);
            } // End if (myCard == null)


            try
            {
                // The hex string is converted to bytes, sent unchanged, and the raw response is
                // returned in full as "rapdu".
                byte[] rapdu = myCard.Transmit(HelperClass.HexStringToByte( capdu));

                jdata.Add("rapdu", HelperClass.HexValuesToHexString(rapdu));
                // The status word is the last two bytes of the response, so for a five-byte
                // response bytes 3 and 4 are taken; a response shorter than two bytes gets no
                // "statusword" field.
                if (rapdu.Length >= 2)
                {
                    jdata.Add("statusword", HelperClass.HexValuesToHexString(rapdu, rapdu.Length - 2, 2));
                } // End if (rapdu.Length >= 2) 

                return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);


            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch


        } // End Function proceed

    } // End Class transmitCMD : CardBrowserCMD





    public class getCertificateCMD : CardBrowserCMD
    {
        public getCertificateCMD(JObject RequestData) : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JArray jIResults = new JArray();
            CardFactory myCardFactory = new CardFactory();


            JObject jdata = new JObject();

            string aid = "";
            string ef = "";
            string record = "";
            string certid = "";

            byte irecord = 0x00;


            try
            {
                // aid and ef are both required; NullOrEmpty is applied to each, and the first one
                // that comes back empty stops the request with a parameter error.
                if ((aid = NullOrEmpty((string)this.myData["payload"]["aid"])) == "" 
                 || (ef = NullOrEmpty((string)this.myData["payload"]["ef"])) == "")
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (aid == "" || ef == "")
                
                // record is optional, but when given it must be a decimal value from 0 to 255,
                // otherwise the request is refused.
                if ((record = NullOrEmpty((string)this.myData["payload"]["record"])) != "")
                {
                    // Try parse 
                    if (record != "" && Byte.TryParse(record, out irecord) == false)
                    {
                        return BrowserCmdFactory.constructErrorParam(this.myData);
                    } // End if (record!="" && Byte.TryParse(record, out irecord) == false) 
                } // End if ((record = NullOrEmpty((string) this.myData["payload"]["record"])) != "") 

                // certid is not used for loading; it is only echoed back in the response so the
                // caller can match answers to requests.
                if ((certid = NullOrEmpty((string)this.myData["payload"]["certid"])) != "")
                {
                    jdata.Add("certid", certid);
                } // End if ((certid = NullOrEmpty((string)this.myData["payload"]["certid"])) != "") 

            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch



            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);
            } // End if (myCard == null)



            try
            {
                System.Security.Cryptography.X509Certificates.X509Certificate2 curCert;
                // The certificate is loaded by aid, ef and the record string as received; a null
                // result is reported as a communication error.
                curCert = libInterface.CertificateManager.LoadCert(myCard, aid, ef, record, null);


                if (curCert == null)
                {
                    return BrowserCmdFactory.constructErrorComm(this.myData, "error while loading certificate");
                }// End if (curCert == null) 

                // The certificate is returned as the hex string of its raw encoded bytes, and the
                // status word is always the fixed string "9000" here, not one read from the card.
                jdata.Add("data", HelperClass.HexValuesToHexString(curCert.RawData));
                jdata.Add("statusword", "9000");

            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch

            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed

    } // End Class getCertificateCMD : CardBrowserCMD






    public class signAndGetCertCMD : CardBrowserCMD
    {
        public signAndGetCertCMD(JObject RequestData)
            : base(RequestData)
        {
        }

        public override JObject proceed(SmartCard myCard)
        {
            JArray jIResults = new JArray();
            CardFactory myCardFactory = new CardFactory();


            libSmartCard.CardResponse result = null;
            JObject jdata = new JObject();

            // Cert fields
            string aid = "";
            string ef = "";
            string record = "";

            // Sign fields 
            string keyid = "";
            string algoid = "";
            string data = "";

            byte irecord = 0x00;
            byte ikeyid = 0x00;
            byte ialgo = 0x00;

            byte[] ikeyid_array = null;

            bool decryption = false;

            byte[] idata = null;

            try
            {
                // aid, ef, keyid and data are required; decryption is read as a boolean, and any
                // exception while reading these fields becomes a parameter error.
                aid = (string)this.myData["payload"]["aid"];
                ef = (string)this.myData["payload"]["ef"];
                keyid = (string)this.myData["payload"]["keyid"];

                decryption = this.myData["payload"]["decryption"].Value<bool>();

                data = (string)this.myData["payload"]["data"];

                if (aid == null || ef == null || data == null || keyid == null)
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (aid == null || ef == null || data == null || keyID == null) 

                if (aid == "" || ef == "" || data == "" || keyid == "")
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (aid == "" || ef == "" || data == "" || key == "") 

                // keyid is hex and must decode to exactly one byte, for example "03"; an input
                // that yields two bytes or none is refused.
                ikeyid_array = HelperClass.HexStringToByte(keyid);
                if (ikeyid_array == null)
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (ikeyid_array == null) 

                if (ikeyid_array.Length != 1)
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (ikeyid_array.Length != 1) 

                idata = HelperClass.HexStringToByte(data);
                if (idata == null)
                {
                    return BrowserCmdFactory.constructErrorParam(this.myData);
                } // End if (idata == null) 

                // record and algoid are optional decimal bytes (0 to 255); when algoid is absent,
                // ialgo stays 0 and MSESet is told below that no algorithm was given.
                if ((record = NullOrEmpty((string)this.myData["payload"]["record"])) != "")
                {
                    // Try parse 
                    if (record != "" && Byte.TryParse(record, out irecord) == false)
                    {
                        return BrowserCmdFactory.constructErrorParam(this.myData);
                    } // End if (record != "" && Byte.TryParse(record, out irecord) == false) 
                } // End if ((record = NullOrEmpty((string) this.myData["payload"]["record"])) != "") 

                if ((algoid = NullOrEmpty((string)this.myData["payload"]["algoid"])) != "")
                {
                    // Try parse 
                    if (algoid != "" && Byte.TryParse(algoid, out ialgo) == false)
                    {
                        return BrowserCmdFactory.constructErrorParam(this.myData);
                    } // End if (algoid != "" && Byte.TryParse(algoid, out ialgo) == false) 

                } // End if ((algoid = (string) this.myData["payload"]["algoid"]) != "") 

            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorParam(this.myData);
            } // End Catch




            if (myCard == null)
            {
                return BrowserCmdFactory.constructErrorNoReader(this.myData);

            } // End if (myCard == null)



            try
            {
                // Application selection, file selection, certificate read, key set-up and signing
                // are all issued inside one transaction, and the finally ends it on every return
                // path, including the early error returns.
                myCard.BeginTransaction();

                result = myCard.SelectApplicationbyAppID(aid);
                if (result.Success == false)
                {
                    return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                } // End if (result.Success == false) 


                // ef is selected inside the application just selected, so the selection order
                // matters.
                result = myCard.SelectFilebyID(ef);
                if (result.Success == false)
                {
                    return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                } // End if (result.Success == false) 


                // A given record, even "0", is read as that record number; without one the whole
                // selected file is read as binary.
                if (record != "")
                {
                    result = myCard.readRecord(irecord);
                }
                else
                {
                    result = myCard.readBinaryFile();
                }// End if (record != "")


                if (result.Success == false)
                {
                    return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                } // End if (result.Success == false) 


                // The certificate is added as the hex response of the read, before any signing, so
                // it is read while ef is still the selected file.
                jdata.Add("certificate", result.ResponseHexString);


                // Chooses the key and algorithm for the next operation: the decryption flag picks
                // 0xB8 instead of 0xB6, and the last argument is true only when an algoid was
                // supplied.
                result = myCard.MSESet(ialgo, ikeyid_array[0], 0x84, 0x41, decryption ? (byte)0xB8 : (byte)0xB6, algoid != "");
                if (result.Success == false)
                {
                    return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                } // End if (result.Success == false) 


                // The same decryption flag goes to SignData, which runs only after MSESet
                // succeeded; its hex response becomes "signature" and its status word is sent in
                // hexadecimal.
                result = myCard.SignData(idata, decryption);
                if (result.Success == false)
                {
                    return BrowserCmdFactory.constructErrorComm(this.myData, result.ResponseHexString);
                } // End if (result.Success == false) 


                jdata.Add("signature", result.ResponseHexString);
                jdata.Add("statusword", result.SW.ToString("X"));




            } // End try
            catch (Exception ex)
            {
                return BrowserCmdFactory.constructErrorComm(this.myData, ex.Message);
            } // End Catch
            finally
            {

                myCard.EndTransaction();

            } // End Finaly 


            return BrowserCmdFactory.constructResponse(this.myData, BrowserCmdFactory.ERROR_SUCCESS, jdata);
        } // End Function proceed

    } // End Class signAndGetCertCMD 


} // End Namespace TCOSBrowserGateway 
