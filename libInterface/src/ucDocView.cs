/*
 * Builds a read-only text view that fills its parent, with a title label above it. The second
 * constructor adds an Install button at the bottom; it installs the given plug-in and, only if
 * that succeeds, reloads the plug-in by name. Text comes in through setString or LoadFile.
 */
using System;
using System.IO;
using System.Windows.Forms;
using libSmartCard.UI;

namespace libInterface
{
    /// <summary>
    /// Shows a text or a documentation file (plain text or RTF); given the plug-in, it also offers to install it
    /// </summary>
    public class ucDocView : ucLanguage
    {
        private Label lblTitle;
        private RichTextBox rtbDoc;
        private Button btnInstall;
        private PlugInBase plugIn;

        public ucDocView(string title, LanguageManager l) : base(l)
        {
            rtbDoc = new RichTextBox();
            rtbDoc.ReadOnly = true;
            rtbDoc.Dock = DockStyle.Fill;
            // The text box is added before the docked label and button, so it is laid out last and
            // fills only the space they leave.
            Controls.Add(rtbDoc);
            lblTitle = new Label();
            lblTitle.Text = title;
            lblTitle.Dock = DockStyle.Top;
            Controls.Add(lblTitle);
            Dock = DockStyle.Fill;
        }

        public ucDocView(string title, LanguageManager l, PlugInBase p) : this(title, l)
        {
            plugIn = p;
            btnInstall = new Button();
            btnInstall.Text = myLanguage.getOrNot("Installieren|Install");
            btnInstall.Dock = DockStyle.Bottom;
            btnInstall.Click += new EventHandler(btnInstall_Click);
            Controls.Add(btnInstall);
        }

        public void setString(string text)
        {
            rtbDoc.Text = text;
        }

        public void LoadFile(string path)
        {
            // A missing file leaves the current text unchanged. Only a .rtf extension, in any
            // letter case, loads as rich text; every other file loads as plain text.
            if (File.Exists(path))
            {
                rtbDoc.LoadFile(path, Path.GetExtension(path).ToLower() == ".rtf" ? RichTextBoxStreamType.RichText : RichTextBoxStreamType.PlainText);
            }
        }

        private void btnInstall_Click(object sender, EventArgs e)
        {
            if (plugIn.InstallApp())
            {
                plugIn.ReloadPlugin(plugIn.Name);
            }
        }
    }
}
