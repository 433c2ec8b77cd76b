/*
 * Builds a modal dialog with one masked text box per label, stacked 30 pixels apart, and checks
 * the entries when OK is pressed. The caller passes parallel arrays of labels, minimum lengths and
 * maximum lengths. OK checks each box's length through PinRuleReturnValue.Check and can require
 * the last two entries to match. Only when all checks pass does it set DialogResult, which closes
 * the form. The caller then reads Values or MyPasswordAsString and RuleResult.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using libSmartCard.Utility;

namespace libSmartCard.UI
{
    /// <summary>
    /// dialog asking for one or more PINs / passwords in masked text boxes (txtPin0, txtPin1, ...);
    /// OK only closes it when each entry keeps its lengths
    /// </summary>
    public class PasswordEnter : Form
    {
        private TextBox[] txtPins;
        private int[] minLen;
        private int[] maxLen;
        private bool repeatLast;

        /// <summary>
        /// asks for one password of any length
        /// </summary>
        public PasswordEnter(string sTitle) : this(sTitle, new string[] { UIFunctions.gr.mPassword_t() }, new int[] { 0 }, new int[] { short.MaxValue }, false)
        {
        }

        /// <param name="Labels">one label per text box</param>
        /// <param name="bRepeatLast">the last box repeats the one before it</param>
        internal PasswordEnter(string sTitle, string[] Labels, int[] MinLen, int[] MaxLen, bool bRepeatLast)
        {
            // These must be set before InitializeComponent, which reads maxLen[i] for each box's
            // MaxLength; MinLen and MaxLen need at least one entry per label.
            minLen = MinLen;
            maxLen = MaxLen;
            repeatLast = bRepeatLast;
            InitializeComponent(Labels);
            this.Text = sTitle;
            // Stays ERR_UNDEFINED until OK is pressed, so a dialog cancelled at once reports that.
            RuleResult = new PinRuleReturnValue(null, PinVerifyReturn.ERR_UNDEFINED);
        }

        /// <summary>
        /// the result of the last check of the entries
        /// </summary>
        internal PinRuleReturnValue RuleResult { get; private set; }

        /// <summary>
        /// the entries, without the repeated one
        /// </summary>
        internal string[] Values
        {
            get
            {
                // With repeatLast and three boxes, this returns only the first two entries.
                string[] sValues = new string[repeatLast ? txtPins.Length - 1 : txtPins.Length];
                for (int i = 0; i < sValues.Length; i++)
                    sValues[i] = txtPins[i].Text;
                return sValues;
            }
        }

        public string MyPasswordAsString
        {
            get { return txtPins[0].Text; }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < txtPins.Length; i++)
            {
                // Boxes are checked in order, the repeat box included; the first failure shows its
                // message, takes focus and leaves the dialog open.
                RuleResult = PinRuleReturnValue.Check(txtPins[i].Text, minLen[i], maxLen[i]);
                if (RuleResult.Result != PinVerifyReturn.OK)
                {
                    lblInfo.Text = RuleResult.Message;
                    txtPins[i].Focus();
                    return;
                }
            }
            if (repeatLast && txtPins[txtPins.Length - 1].Text != txtPins[txtPins.Length - 2].Text)
            {
                RuleResult = new PinRuleReturnValue(UIFunctions.gr.mPinNotEqual_t(), PinVerifyReturn.ERR_NOT_EQUAL);
                lblInfo.Text = RuleResult.Message;
                return;
            }
            this.DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent(string[] Labels)
        {
            this.lblInfo = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.txtPins = new TextBox[Labels.Length];
            this.SuspendLayout();
            for (int i = 0; i < Labels.Length; i++)
            {
                Label lblPin = new Label();
                lblPin.Location = new System.Drawing.Point(12, 15 + 30 * i);
                lblPin.Name = "lblPin" + i;
                lblPin.Size = new System.Drawing.Size(150, 20);
                lblPin.Text = Labels[i];
                this.Controls.Add(lblPin);
                this.txtPins[i] = new TextBox();
                this.txtPins[i].Location = new System.Drawing.Point(170, 12 + 30 * i);
                this.txtPins[i].Name = "txtPin" + i;
                this.txtPins[i].PasswordChar = '*';
                this.txtPins[i].MaxLength = maxLen[i];
                this.txtPins[i].Size = new System.Drawing.Size(200, 20);
                this.txtPins[i].TabIndex = i;
                this.Controls.Add(this.txtPins[i]);
            }
            int iTop = 15 + 30 * Labels.Length;
            // 
            // lblInfo
            // 
            this.lblInfo.ForeColor = System.Drawing.Color.Red;
            this.lblInfo.Location = new System.Drawing.Point(12, iTop);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(358, 30);
            // 
            // btnOk
            // 
            this.btnOk.Location = new System.Drawing.Point(164, iTop + 35);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 25);
            this.btnOk.TabIndex = Labels.Length;
            this.btnOk.Text = "Ok";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(270, iTop + 35);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(100, 25);
            this.btnCancel.TabIndex = Labels.Length + 1;
            this.btnCancel.Text = "Cancel";
            // 
            // PasswordEnter
            // 
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(382, iTop + 72);
            this.Controls.Add(this.lblInfo);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordEnter";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion

        private Label lblInfo;
        private Button btnOk;
        private Button btnCancel;
    }
}
