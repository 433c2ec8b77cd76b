/*
 * A dialog that shows a public key's modulus in the upper half and its exponent in the lower half
 * of a horizontal split container, each in its own ucHexView, under the caller's title.
 */
using System;
using System.Windows.Forms;
using libSmartCard.UI;
namespace libInterface
{
    public partial class frmPublicKey : Form
    {
        public frmPublicKey(string sTitle, byte[] bModulus, byte[] bExponent, Languages l)
        {
            InitializeComponent();
            this.Text = sTitle;
            ucHexView hvM = new ucHexView(UIFunctions.gr.mMod_t(), bModulus, l);
            hvM.Parent = splitContainerModExp.Panel1;
            hvM.Dock = DockStyle.Fill;

            ucHexView hvE = new ucHexView(UIFunctions.gr.mExp_t(), bExponent, l);
            hvE.Parent = splitContainerModExp.Panel2;
            hvE.Dock = DockStyle.Fill;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
