/*
 * Drives the gateway's request handling end to end, mostly in-process through
 * Program.processRequest and once through the built executable over its pipes. A class fixture
 * creates one hidden main window on a dedicated STA thread, and every test passes it into
 * processRequest. Run builds each JSON request with id "42". A background thread answers any
 * dialog the request opens, running each scripted action on the dialog's own thread through
 * Invoke. Several tests change card state: the certificate in C002, record 2 of EF 5302 and PIN
 * 01. The update test restores the certificate and the record afterwards because other tests here
 * read them back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json.Linq;
using libPCSC;
using Xunit;

namespace TCOSBrowserGateway.Tests
{
    /// <summary>
    /// hidden main window on its own UI thread, as Main has it
    /// </summary>
    public class MainWindowFixture : IDisposable
    {
        /// <summary>
        /// Set on the UI thread before the ready event fires, so the constructor never hands out a
        /// null window.
        /// </summary>
        public Form MainWindow;

        public MainWindowFixture()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            // Reading Handle forces the window handle to be created on this thread. Later Invoke
            // and BeginInvoke calls from test threads depend on that handle. The event holds the
            // constructor until it exists.
            Thread ui = new Thread(() =>
            {
                MainWindow = new Form();
                IntPtr hWnd = MainWindow.Handle;
                ready.Set();
                Application.Run();
            });
            // WinForms needs an STA thread. Making it a background thread means a message loop
            // that is still running cannot keep the test process alive.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            ready.WaitOne();
        }

        public void Dispose()
        {
            // Queues ExitThread onto the UI thread's own loop, because Application.ExitThread only
            // ends the message loop of the thread that calls it.
            MainWindow.BeginInvoke(new Action(Application.ExitThread));
        }
    }

    /// <summary>
    /// every action through Program.processRequest against the card stand-in (stubs/host.sh, fresh card), dialogs filled under Xvfb
    /// </summary>
    public class GatewayTests : IClassFixture<MainWindowFixture>
    {
        const string CARD = "Virtual PCD 00 00", EMPTY = "Virtual PCD 00 01", AID = "D27600006601";
        private Form mainWindow;

        public GatewayTests(MainWindowFixture fixture)
        {
            mainWindow = fixture.MainWindow;
        }

        /// <summary>
        /// sends one request; each dialog that opens meanwhile gets the next answer (from a timer thread, on the dialog's thread)
        /// </summary>
        private JObject Run(string action, string reader, object payload, params Action<Form>[] dialogs)
        {
            // The fixed id "42" is what Code later checks the response echoes back.
            JObject request = new JObject { { "action", action }, { "id", "42" }, { "readername", reader } };
            if (payload != null)
            {
                request["payload"] = JToken.FromObject(payload);
            }
            bool done = false;
            Thread answerer = new Thread(() =>
            {
                HashSet<Form> seen = new HashSet<Form>();
                // Polls every 200 ms. It stops once every scripted answer is used, or once
                // processRequest has returned and set done. With no dialogs given, the loop never
                // runs.
                for (int next = 0; next < dialogs.Length && !done; Thread.Sleep(200))
                {
                    Form dialog = null;
                    try
                    {
                        // The hidden main window is never Visible, so it is never picked. The seen
                        // set keeps a dialog that is still closing from getting a second answer.
                        dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && !seen.Contains(f));
                    }
                    catch (InvalidOperationException)
                    {
                    }
                    if (dialog != null)
                    {
                        seen.Add(dialog);
                        // Invoke runs the action on the thread that created the dialog, as
                        // WinForms controls require, and blocks until it finishes.
                        dialog.Invoke(dialogs[next++], dialog);
                    }
                }
            });
            answerer.IsBackground = true;
            answerer.Start();
            // Blocks until the gateway has its answer, while the answerer thread fills in the
            // modal dialogs the call opens.
            JObject response = Program.processRequest(request, mainWindow);
            done = true;
            return response;
        }

        /// <summary>
        /// types the values into the dialog's text boxes (in tab order) and presses its OK button
        /// </summary>
        private static Action<Form> Type(params string[] values)
        {
            return f =>
            {
                // Sorting by TabIndex fixes the order of the values. For example, in changepin the
                // three values go to the old PIN, the new PIN and its repeat. The count must match
                // exactly.
                TextBox[] boxes = f.Controls.OfType<TextBox>().OrderBy(t => t.TabIndex).ToArray();
                Assert.Equal(values.Length, boxes.Length);
                for (int i = 0; i < values.Length; i++)
                {
                    boxes[i].Text = values[i];
                }
                ((Button)f.AcceptButton).PerformClick();
            };
        }

        private static Action<Form> Click(string text)
        {
            // Strips the mnemonic marker before comparing, so a button captioned "&Cancel" matches
            // "Cancel".
            return f => f.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == text).PerformClick();
        }

        private static int Code(JObject response)
        {
            Assert.Equal("42", (string)response["id"]);
            return (int)response["error"]["code"];
        }

        private static JToken Ok(JObject response)
        {
            Assert.Equal(0, Code(response));
            return response["response"];
        }

        private X509Certificate2 CardCertificate()
        {
            // Reads EF C002 in the application AID and decodes the hex data into a certificate.
            // The update and PIN tests compare against it.
            return new X509Certificate2(HelperClass.HexStringToByte((string)Ok(Run("getcertificate", CARD, new { aid = AID, ef = "C002" }))["data"]));
        }

        [Fact]
        public void GetVersion()
        {
            JToken version = Ok(Run("getversion", "", null));
            Assert.Equal(typeof(Program).Assembly.GetName().Version.Major.ToString(), (string)version["major"]);
        }

        [Fact]
        public void ListReaders()
        {
            JArray readers = (JArray)Ok(Run("listreaders", "", null))["readerlist"];
            // The "empty" flag is numeric: 0 for the reader that holds a card and 1 for the one
            // that does not.
            Assert.Contains(readers, r => (string)r["readername"] == CARD && (int)r["empty"] == 0);
            Assert.Contains(readers, r => (string)r["readername"] == EMPTY && (int)r["empty"] == 1);
        }

        [Fact]
        public void UnknownAction()
        {
            // An action the gateway does not know comes back with its action field set to
            // "unknown", not with an error code.
            Assert.Equal("unknown", (string)Run("formatcard", CARD, null)["action"]);
        }

        [Fact]
        public void GetCardInfo()
        {
            JToken info = Ok(Run("getcardinfo", CARD, null));
            Assert.Equal("89490199000001234567", (string)info["cardNumber"]);
            // Spaces are removed and the string upper-cased so the ATR prefix compares the same
            // whatever its formatting.
            Assert.StartsWith("3BBF96", ((string)info["atr"]).Replace(" ", "").ToUpper());
        }

        [Fact]
        public void Transmit()
        {
            JToken answer = Ok(Run("transmit", CARD, new { capdu = "00A40004023F0000" }));
            Assert.StartsWith("62", (string)answer["rapdu"]);
            // The rapdu includes the trailing status word, which is also reported on its own in
            // statusword.
            Assert.EndsWith("9000", (string)answer["rapdu"]);
            Assert.Equal("9000", (string)answer["statusword"]);
        }

        [Fact]
        public void GetCertificate()
        {
            Assert.Equal("TCOS Stand-in Card", CardCertificate().GetNameInfo(X509NameType.SimpleName, false));
        }

        [Fact]
        public void UpdateCertificate_FileAndRecord()
        {
            byte[] original = CardCertificate().RawData;
            byte[] changed = (byte[])original.Clone();
            // Flipping every bit of the last byte gives data that is sure to differ from the
            // original and is just as long.
            changed[changed.Length - 1] ^= 0xFF;
            try
            {
                Assert.Equal("9000", (string)Ok(Run("updatecertificate", CARD, new { aid = AID, ef = "C002", data = HelperClass.HexValuesToHexString(changed) }))["statusword"]);
                Assert.Equal(changed, CardCertificate().RawData);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests still read the original
                // certificate from C002.
                Run("updatecertificate", CARD, new { aid = AID, ef = "C002", data = HelperClass.HexValuesToHexString(original) });
            }
            Assert.Equal(original, CardCertificate().RawData);
            // record 2 of the public key EF (the exponent): a new value, read back, then the old one again
            Assert.Equal("9000", (string)Ok(Run("updatecertificate", CARD, new { aid = AID, ef = "5302", record = "2", data = "0000000000000003" }))["statusword"]);
            // Both commands, built from AID and the file id 5302, must answer 9000, giving
            // "90009000" when joined. The record read that follows then targets that file.
            Assert.Equal("90009000", string.Concat(new[] { "00A4040C06" + AID, "00A4020C025302" }.Select(c => (string)Ok(Run("transmit", CARD, new { capdu = c }))["statusword"])));
            // The read returns the record just written followed by the status word 9000.
            Assert.Equal("00000000000000039000", (string)Ok(Run("transmit", CARD, new { capdu = "00B2020400" }))["rapdu"]);
            // Puts back the value that GetCardStructure_WithAndWithoutContent expects in record 2
            // of 5302.
            Assert.Equal("9000", (string)Ok(Run("updatecertificate", CARD, new { aid = AID, ef = "5302", record = "2", data = "0000000000010001" }))["statusword"]);
        }

        [Fact]
        public void GetCardStructure_WithAndWithoutContent()
        {
            XmlDocument tree = new XmlDocument();
            // The structure arrives as base64 of UTF-8 XML. The root DF must carry fid 3F00.
            tree.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String((string)Ok(Run("getcardstructure", CARD, new { fileContent = "false" }))["data"])));
            Assert.Equal("3F00", tree.DocumentElement.GetAttribute("fid"));
            // The file ids are sorted, so the check does not depend on the order the card lists
            // its EFs.
            Assert.Equal(new[] { "0013", "5202", "5302", "C002" }, tree.SelectNodes("/DF/DF[@fid='5000']/EF/@fid").Cast<XmlNode>().Select(n => n.Value).OrderBy(s => s));
            // With fileContent "false", EFs are present but have empty content.
            Assert.Equal("", tree.SelectSingleNode("/DF/EF[@fid='2F02']").InnerText);
            tree.LoadXml(Encoding.UTF8.GetString(Convert.FromBase64String((string)Ok(Run("getcardstructure", CARD, new { fileContent = "true" }))["data"])));
            // With content, EF 2F02 holds 5A0A followed by the card number that GetCardInfo
            // reports. Spaces are removed because the content may be space-separated.
            Assert.Equal("5A0A89490199000001234567", tree.SelectSingleNode("/DF/EF[@fid='2F02']").InnerText.Replace(" ", ""));
            Assert.Equal("0000000000010001", tree.SelectSingleNode("/DF/DF/EF[@fid='5302']/Record[@nr='2']").InnerText.Replace(" ", ""));
        }

        [Fact]
        public void ShowMessage_EachType()
        {
            // Each message type is paired with the button to press. The result must echo that
            // button's text, so okcancel and yesno are checked with their Cancel and No answers.
            foreach (string[] typeAndButton in new[] { new[] { "info", "OK" }, new[] { "error", "OK" }, new[] { "warning", "OK" }, new[] { "okcancel", "Cancel" }, new[] { "yesno", "No" } })
            {
                JToken answer = Ok(Run("showmessage", "", new { title = "Gateway", message = "Nachricht für " + typeAndButton[0], type = typeAndButton[0] }, Click(typeAndButton[1])));
                Assert.Equal(typeAndButton[1], (string)answer["result"]);
            }
            // without a type: the OK box
            Assert.Equal("OK", (string)Ok(Run("showmessage", "", new { title = "Gateway", message = "Nachricht ohne Typ" }, Click("OK")))["result"]);
        }

        [Fact]
        public void BeginAndEndTransaction()
        {
            Ok(Run("begintransaction", CARD, null));
            // A command sent while the transaction is open must still succeed.
            Assert.Equal("9000", (string)Ok(Run("transmit", CARD, new { capdu = "00A4000C023F00" }))["statusword"]);
            Ok(Run("endtransaction", CARD, null));
        }

        /// <summary>
        /// the card's PIN 01 from its NullPIN state through every PIN action, signing and deciphering with key 02, and reconnect ending the login
        /// </summary>
        [Fact]
        public void PinFlow_SignDecipherAndReconnect()
        {
            object[] pins = { new { id = "01" }, new { id = "02" }, new { id = "81", aid = AID }, new { id = "05" } };
            // getpinstatus takes an array and answers one state per entry, in the same order. A
            // single object instead yields code 4, as MissingOrMalformedPayload shows.
            JArray states = (JArray)Ok(Run("getpinstatus", CARD, pins));
            Assert.Equal(new[] { "nullpin", "ok", "ok", "unknown" }, states.Select(s => (string)s["state"]));
            Assert.Equal(3, (int)states[2]["retries"]);

            // initpin shows two text boxes, the new PIN and its repeat, and leaves PIN 01 out of
            // its NullPIN state.
            JToken answer = Ok(Run("initpin", CARD, new { id = "01" }, Type("123123", "123123")));
            Assert.Equal("ok", (string)answer["state"]);

            answer = Ok(Run("verifypin", CARD, new { id = "01" }, Type("999999")));
            // A wrong PIN is reported as "failed" together with the card's status word. It uses up
            // one try, which the correct PIN on the next line then clears.
            Assert.Equal(new[] { "failed", "63C2" }, new[] { (string)answer["state"], (string)answer["statusword"] });
            answer = Ok(Run("verifypin", CARD, new { id = "01" }, Type("123123")));
            Assert.Equal(new[] { "ok", "9000" }, new[] { (string)answer["state"], (string)answer["statusword"] });

            X509Certificate2 cert = CardCertificate();
            RSACryptoServiceProvider publicKey = (RSACryptoServiceProvider)cert.PublicKey.Key;
            byte[] hash = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("sign me"));
            byte[] digestInfo = HelperClass.HexStringToByte("3031300D060960864801650304020105000420").Concat(hash).ToArray();
            // Key 82 signs the prefixed hash while PIN 01 is verified. The answer also returns the
            // certificate from C002, which must equal the one read directly.
            answer = Ok(Run("signandgetcert", CARD, new { aid = AID, ef = "C002", keyid = "82", data = HelperClass.HexValuesToHexString(digestInfo), decryption = false }));
            Assert.Equal(cert.RawData, HelperClass.HexStringToByte((string)answer["certificate"]));
            Assert.True(publicKey.VerifyHash(hash, CryptoConfig.MapNameToOID("SHA256"), HelperClass.HexStringToByte((string)answer["signature"])));
            byte[] secret = Encoding.ASCII.GetBytes("session key");
            // Encrypt with false uses PKCS#1 v1.5 padding. With decryption true, the decrypted
            // plaintext comes back in the same signature field.
            answer = Ok(Run("signandgetcert", CARD, new { aid = AID, ef = "C002", keyid = "82", data = HelperClass.HexValuesToHexString(publicKey.Encrypt(secret, false)), decryption = true }));
            Assert.Equal(secret, HelperClass.HexStringToByte((string)answer["signature"]));

            Assert.Equal("ok", (string)Ok(Run("changepin", CARD, new { id = "01" }, Type("123123", "654321", "654321")))["state"]);
            Assert.Equal("ok", (string)Ok(Run("resetpin", CARD, new { id = "01" }, Type("12345678", "111111", "111111")))["state"]);
            // After the reset above set the PIN to 111111, the previous PIN 654321 fails.
            Assert.Equal("63C2", (string)Ok(Run("verifypin", CARD, new { id = "01" }, Type("654321")))["statusword"]);
            // soloreset shows a single box and sets no new PIN. Afterwards the retry counter reads
            // 3 again, and 111111 still verifies on the line below.
            Assert.Equal("ok", (string)Ok(Run("resetpin", CARD, new { id = "01", soloreset = true }, Type("12345678")))["state"]);
            Assert.Equal(3, (int)((JArray)Ok(Run("getpinstatus", CARD, new[] { new { id = "01" } })))[0]["retries"]);

            Assert.Equal("ok", (string)Ok(Run("verifypin", CARD, new { id = "01" }, Type("111111")))["state"]);
            // Reconnecting drops the verified login, so the next signature fails with code 3
            // instead of succeeding.
            Assert.True((bool)Ok(Run("reconnect", CARD, null))["result"]);
            JObject failed = Run("signandgetcert", CARD, new { aid = AID, ef = "C002", keyid = "82", data = HelperClass.HexValuesToHexString(digestInfo), decryption = false });
            Assert.Equal(3, Code(failed));
        }

        [Fact]
        public void MissingOrMalformedPayload()
        {
            Assert.Equal(4, Code(Run("transmit", CARD, null)));
            // A record number that is not numeric is rejected as a malformed payload.
            Assert.Equal(4, Code(Run("getcertificate", CARD, new { aid = AID, ef = "C002", record = "x" })));
            Assert.Equal(4, Code(Run("getpinstatus", CARD, new { id = "01" })));
            Assert.Equal(4, Code(Run("getcardstructure", CARD, null)));
        }

        /// <summary>
        /// an application that the card can't select: no PIN dialog, a communication error
        /// </summary>
        [Fact]
        public void InitAndResetPinInAnUnknownApplication()
        {
            foreach (string action in new[] { "initpin", "resetpin" })
            {
                // The Cancel answer is never used when no dialog opens. The answerer thread stops
                // once processRequest returns.
                Assert.Equal(3, Code(Run(action, CARD, new { id = "81", aid = "D27600006699" }, Click("Cancel"))));
            }
        }

        [Fact]
        public void StringToByteReadsTwoHexDigits()
        {
            byte b;
            Assert.True(BrowserCmdFactory.StringToByte("5A", out b));
            Assert.Equal(0x5A, b);
            Assert.False(BrowserCmdFactory.StringToByte("5G", out b));
        }

        [Fact]
        public void UnknownOrEmptyReader()
        {
            // Code 1 for a reader name that does not exist, code 2 for a known reader with no
            // card.
            Assert.Equal(1, Code(Run("getcardinfo", "No Such Reader 00 00", null)));
            Assert.Equal(2, Code(Run("getcardinfo", EMPTY, null)));
        }

        /// <summary>
        /// the built exe as the browser starts it: a message that is no JSON and two requests written at once, two framed answers, exit when stdin closes
        /// </summary>
        [Fact]
        public void Exe_AnswersFramedRequestsOnItsPipes()
        {
            // Starts the built executable under mono, with its pipes redirected so that the test
            // plays the browser.
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TCOSBrowserGateway.exe") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process gateway = Process.Start(start))
            {
                MemoryStream requests = new MemoryStream();
                foreach (string request in new[] { "not json", "{\"action\":\"getversion\",\"id\":\"1\"}", "{\"action\":\"getcardinfo\",\"id\":\"2\",\"readername\":\"" + CARD + "\"}" })
                {
                    byte[] data = Encoding.UTF8.GetBytes(request);
                    // Each message is a 4-byte length from BitConverter, in host byte order,
                    // followed by the UTF-8 text. All three are written in one block, so the
                    // gateway must split messages that arrive together.
                    requests.Write(BitConverter.GetBytes(data.Length), 0, 4);
                    requests.Write(data, 0, data.Length);
                }
                Stream stdin = gateway.StandardInput.BaseStream;
                requests.WriteTo(stdin);
                stdin.Flush();
                BinaryReader stdout = new BinaryReader(gateway.StandardOutput.BaseStream);
                // ReadInt32 reads the same little-endian length prefix. The first answer carries
                // id 1, so the message that is no JSON got no answer.
                JObject first = JObject.Parse(Encoding.UTF8.GetString(stdout.ReadBytes(stdout.ReadInt32())));
                JObject second = JObject.Parse(Encoding.UTF8.GetString(stdout.ReadBytes(stdout.ReadInt32())));
                Assert.Equal(new[] { "1", "2" }, new[] { (string)first["id"], (string)second["id"] });
                Assert.Equal("89490199000001234567", (string)second["response"]["cardNumber"]);
                stdin.Close();
                // Closing stdin must end the process within 20 seconds.
                Assert.True(gateway.WaitForExit(20000));
            }
        }
    }
}
