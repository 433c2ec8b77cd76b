/*
 * Shows a message centred in a small always-on-top window without control box or buttons, so only
 * code holding the form can close it.
 */
using System.Windows.Forms;

namespace libSmartCard.UI
{
    /// <summary>
    /// shown while the PIN is entered on the reader's pin pad; the caller closes it
    /// </summary>
    public class PinEnterPinPad : Form
    {
        public PinEnterPinPad(string sMessage)
        {
            InitializeComponent();
            lblMessage.Text = sMessage;
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lblMessage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblMessage
            // 
            this.lblMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PinEnterPinPad
            // 
            this.ClientSize = new System.Drawing.Size(360, 90);
            this.ControlBox = false;
            this.Controls.Add(this.lblMessage);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PinEnterPinPad";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "PIN Pad";
            this.TopMost = true;
            this.ResumeLayout(false);
        }

        #endregion

        private Label lblMessage;
    }
}
