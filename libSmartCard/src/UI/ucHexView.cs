/*
 * Fills a read-only, monospaced text box with a hex dump of the given bytes, under a group box
 * whose title goes through LanguageManager.getOrNot. Each line shows the hex offset, sixteen bytes
 * in hex and their characters, with a dot for any byte outside 0x20 to 0x7E. Null data leaves the
 * box empty.
 */
using System.Text;
using System.Windows.Forms;

namespace libSmartCard.UI
{
    /// <summary>
    /// shows bytes as hex, 16 a line, with offset and the printable characters
    /// </summary>
    public class ucHexView : UserControl
    {
        /// <param name="sTitle">title, may be "German|English"</param>
        public ucHexView(string sTitle, byte[] bData, Languages l)
        {
            InitializeComponent();
            grpHex.Text = new LanguageManager(l).getOrNot(sTitle);
            StringBuilder sb = new StringBuilder();
            for (int iLine = 0; bData != null && iLine < bData.Length; iLine += 16)
            {
                StringBuilder sbChars = new StringBuilder();
                sb.Append(iLine.ToString("X4") + "  ");
                for (int i = iLine; i < iLine + 16; i++)
                {
                    sb.Append(i < bData.Length ? bData[i].ToString("X2") + " " : "   ");
                    if (i < bData.Length)
                        sbChars.Append(bData[i] >= 0x20 && bData[i] < 0x7F ? (char)bData[i] : '.');
                }
                sb.AppendLine(" " + sbChars);
            }
            txtHex.Text = sb.ToString();
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.grpHex = new System.Windows.Forms.GroupBox();
            this.txtHex = new System.Windows.Forms.TextBox();
            this.grpHex.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpHex
            // 
            this.grpHex.Controls.Add(this.txtHex);
            this.grpHex.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpHex.Name = "grpHex";
            // 
            // txtHex
            // 
            this.txtHex.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtHex.Font = new System.Drawing.Font("Courier New", 9F);
            this.txtHex.Multiline = true;
            this.txtHex.Name = "txtHex";
            this.txtHex.ReadOnly = true;
            this.txtHex.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // ucHexView
            // 
            this.Controls.Add(this.grpHex);
            this.Name = "ucHexView";
            this.Size = new System.Drawing.Size(600, 300);
            this.grpHex.ResumeLayout(false);
            this.grpHex.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private GroupBox grpHex;
        private TextBox txtHex;
    }
}
