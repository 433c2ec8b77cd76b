using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using libSmartCard;
using libSmartCard.UI;
using libSmartCard.Utility;
using Xunit;

namespace libSmartCard.Tests
{
    /// <summary>
    /// PIN dialogs against the card stand-in (stubs/tcoscard): the test fills the dialog from a timer on the dialog's thread
    /// </summary>
    public class UIFunctionsTests
    {
        private const string Reader = "Virtual PCD 00 00";

        /// <summary>
        /// answers the next PIN dialogs in turn: the values into txtPin0.., then OK (null: Cancel); returns the dialog's info texts
        /// </summary>
        private static List<string> Answer(params string[][] Answers)
        {
            List<string> infos = new List<string>();
            Queue<string[]> queue = new Queue<string[]>(Answers);
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (s, e) =>
            {
                PasswordEnter dlg = Application.OpenForms.OfType<PasswordEnter>().FirstOrDefault(f => f.Visible && f.DialogResult == DialogResult.None);
                if (dlg == null)
                    return;
                string[] values = queue.Dequeue();
                if (queue.Count == 0)
                    timer.Stop();
                if (values == null)
                {
                    ((Button)dlg.Controls["btnCancel"]).PerformClick();
                    return;
                }
                for (int i = 0; i < values.Length; i++)
                    dlg.Controls["txtPin" + i].Text = values[i];
                ((Button)dlg.Controls["btnOk"]).PerformClick();
                infos.Add(dlg.Controls["lblInfo"].Text);
            };
            timer.Start();
            return infos;
        }

        [Fact]
        public void PinLoginThroughDialog()
        {
            SmartCard sc = new CardFactory().GetCard(Reader);
            Assert.True(sc.SelectApplicationbyAppID("D27600006601").Success);
            string config = Path.Combine(Path.GetTempPath(), "uifunctionstests");
            Directory.CreateDirectory(config);
            File.WriteAllText(Path.Combine(config, PinRuleReturnValue.RulesFile), "# digits only\n^[0-9]+$\n");
            PinRuleReturnValue rules;
            short sw;

            // too short and against the rules: the dialog stays open; then a wrong PIN
            List<string> infos = Answer(new[] { "123" }, new[] { "abcdef" }, new[] { "654321" });
            Assert.Equal(UIFunctions.LoginReturn.Failed, UIFunctions.doPinLogin(0x81, "PIN", sc, 6, 20, false, config, false, out rules, out sw));
            Assert.Equal(unchecked((short)0x63C2), sw);
            Assert.Contains("at least 6", infos[0]);
            Assert.Contains("^[0-9]+$", infos[1]);

            Answer(new[] { "123456" });
            Assert.Equal(UIFunctions.LoginReturn.OK, UIFunctions.doPinLogin(0x81, "PIN", sc, 6, 20, false, config, false, out rules, out sw));
            Assert.Equal(unchecked((short)0x9000), sw);
            Assert.Equal(PinVerifyReturn.OK, rules.Result);

            Answer(new string[][] { null });
            Assert.Equal(UIFunctions.LoginReturn.Cancelled, UIFunctions.doPinLogin(0x81, "PIN", sc, 6, 20, false, "", false, out rules, out sw));

            // the virtual reader has no pin pad
            Assert.Equal(UIFunctions.LoginReturn.CheckReader, UIFunctions.doPinLogin(0x81, "PIN", sc, 6, 20, true, "", false, out rules, out sw));
        }

        /// <summary>
        /// sets global PIN 01 from its NullPIN to 111111 (PIN 01 leaves the NullPIN state for the rest of the run)
        /// </summary>
        [Fact]
        public void PinInitFromNullPin()
        {
            SmartCard sc = new CardFactory().GetCard(Reader);
            PinRuleReturnValue rules;
            short sw;

            List<string> infos = Answer(new[] { "111111", "222222" }, new[] { "111111", "111111" });
            Assert.Equal(UIFunctions.LoginReturn.OK, UIFunctions.doPinInit(0x01, "PIN", "000000000000", sc, 6, 20, false, "", out rules, out sw));
            Assert.Contains("differ", infos[0]);
            Assert.Equal(UIFunctions.LoginReturn.OK, UIFunctions.doPinLogin(0x01, "PIN", sc, UIFunctions.LoginAllowed.LogoutDontLogin, UIFunctions.LoginRequired.LoginBad, "111111", false, out rules));
        }
    }
}
