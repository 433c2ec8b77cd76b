/*
 * A window that fills itself with one ucHexView showing the given bytes under the given title, in
 * language l.
 */
using System.Windows.Forms;
using libSmartCard.UI;
namespace libInterface
{
    public partial class frmHexView : Form
    {
        public frmHexView(byte [] bData, string title, Languages l)
        {
            InitializeComponent();
            ucHexView hv = new ucHexView(title, bData, l);
            hv.Parent = this;
            hv.Dock = DockStyle.Fill;
        }
    }
}
