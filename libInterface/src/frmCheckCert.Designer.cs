using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace libInterface
{
    partial class frmCheckCert
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmCheckCert));
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.labelCertValidaity = new System.Windows.Forms.Label();
            this.labelIssuerValidity = new System.Windows.Forms.Label();
            this.labelServerValidity = new System.Windows.Forms.Label();
            this.labelCertRevocation = new System.Windows.Forms.Label();
            this.labelIssuerRevocation = new System.Windows.Forms.Label();
            this.imgList = new System.Windows.Forms.ImageList(this.components);
            this.tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this.imgServerCertRevocation = new System.Windows.Forms.PictureBox();
            this.imgIssuerCertRevocation = new System.Windows.Forms.PictureBox();
            this.imgIssuerCertValidaity = new System.Windows.Forms.PictureBox();
            this.imgCertValidaity = new System.Windows.Forms.PictureBox();
            this.imgErrCertValidaity = new System.Windows.Forms.PictureBox();
            this.imgErrCertRevocation = new System.Windows.Forms.PictureBox();
            this.panelProgress = new System.Windows.Forms.Panel();
            this.pgChecking = new System.Windows.Forms.ProgressBar();
            this.tmMarquee = new System.Windows.Forms.Timer(this.components);
            this.tltipImage = new System.Windows.Forms.ToolTip(this.components);
            this.panelButtons.SuspendLayout();
            this.tlpMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgServerCertRevocation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIssuerCertRevocation)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIssuerCertValidaity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgCertValidaity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgErrCertValidaity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgErrCertRevocation)).BeginInit();
            this.panelProgress.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.BackColor = System.Drawing.SystemColors.Control;
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 234);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(272, 40);
            this.panelButtons.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(160, 7);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // labelCertValidaity
            // 
            this.labelCertValidaity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelCertValidaity.AutoSize = true;
            this.labelCertValidaity.Location = new System.Drawing.Point(64, 25);
            this.labelCertValidaity.Name = "labelCertValidaity";
            this.labelCertValidaity.Size = new System.Drawing.Size(69, 13);
            this.labelCertValidaity.TabIndex = 1;
            this.labelCertValidaity.Text = "Cert Validity";
            // 
            // labelIssuerValidity
            // 
            this.labelIssuerValidity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelIssuerValidity.AutoSize = true;
            this.labelIssuerValidity.Location = new System.Drawing.Point(56, 63);
            this.labelIssuerValidity.Name = "labelIssuerValidity";
            this.labelIssuerValidity.Size = new System.Drawing.Size(77, 1);
            this.labelIssuerValidity.TabIndex = 2;
            this.labelIssuerValidity.Text = "Issuer Validity";
            // 
            // labelServerValidity
            // 
            this.labelServerValidity.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelServerValidity.AutoSize = true;
            this.labelServerValidity.Location = new System.Drawing.Point(25, 88);
            this.labelServerValidity.Name = "labelServerValidity";
            this.labelServerValidity.Size = new System.Drawing.Size(108, 13);
            this.labelServerValidity.TabIndex = 3;
            this.labelServerValidity.Text = "Cert Revocation Status";
            // 
            // labelCertRevocation
            // 
            this.labelCertRevocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelCertRevocation.AutoSize = true;
            this.labelCertRevocation.Location = new System.Drawing.Point(66, 189);
            this.labelCertRevocation.Name = "labelCertRevocation";
            this.labelCertRevocation.Size = new System.Drawing.Size(67, 1);
            this.labelCertRevocation.TabIndex = 4;
            this.labelCertRevocation.Text = "CRL Issuer";
            // 
            // labelIssuerRevocation
            // 
            this.labelIssuerRevocation.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.labelIssuerRevocation.AutoSize = true;
            this.labelIssuerRevocation.Location = new System.Drawing.Point(74, 151);
            this.labelIssuerRevocation.Name = "labelIssuerRevocation";
            this.labelIssuerRevocation.Size = new System.Drawing.Size(59, 13);
            this.labelIssuerRevocation.TabIndex = 5;
            this.labelIssuerRevocation.Text = "CRL Cert";
            // 
            // imgList
            // 
            this.imgList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imgList.ImageStream")));
            this.imgList.TransparentColor = System.Drawing.Color.Transparent;
            this.imgList.Images.SetKeyName(0, "Cancel.ico");
            this.imgList.Images.SetKeyName(1, "Help.ico");
            this.imgList.Images.SetKeyName(2, "Ok.ico");
            this.imgList.Images.SetKeyName(3, "Warning.ico");
            this.imgList.Images.SetKeyName(4, "check.ico");
            this.imgList.Images.SetKeyName(5, "alert.ico");
            this.imgList.Images.SetKeyName(6, "ico_cross.ico");
            // 
            // tlpMain
            // 
            this.tlpMain.ColumnCount = 2;
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpMain.Controls.Add(this.labelCertValidaity, 0, 0);
            this.tlpMain.Controls.Add(this.labelIssuerValidity, 0, 1);
            this.tlpMain.Controls.Add(this.labelCertRevocation, 0, 4);
            this.tlpMain.Controls.Add(this.imgServerCertRevocation, 1, 3);
            this.tlpMain.Controls.Add(this.labelServerValidity, 0, 2);
            this.tlpMain.Controls.Add(this.imgIssuerCertRevocation, 1, 2);
            this.tlpMain.Controls.Add(this.labelIssuerRevocation, 0, 3);
            this.tlpMain.Controls.Add(this.imgIssuerCertValidaity, 1, 1);
            this.tlpMain.Controls.Add(this.imgCertValidaity, 1, 0);
            this.tlpMain.Controls.Add(this.imgErrCertValidaity, 0, 5);
            this.tlpMain.Controls.Add(this.imgErrCertRevocation, 1, 4);
            this.tlpMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpMain.Location = new System.Drawing.Point(0, 0);
            this.tlpMain.Margin = new System.Windows.Forms.Padding(10);
            this.tlpMain.Name = "tlpMain";
            this.tlpMain.RowCount = 6;
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 0F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 0F));
            this.tlpMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpMain.Size = new System.Drawing.Size(272, 211);
            this.tlpMain.TabIndex = 11;
            // 
            // imgServerCertRevocation
            // 
            this.imgServerCertRevocation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.imgServerCertRevocation.Location = new System.Drawing.Point(139, 147);
            this.imgServerCertRevocation.Name = "imgServerCertRevocation";
            this.imgServerCertRevocation.Size = new System.Drawing.Size(20, 20);
            this.imgServerCertRevocation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgServerCertRevocation.TabIndex = 9;
            this.imgServerCertRevocation.TabStop = false;
            // 
            // imgIssuerCertRevocation
            // 
            this.imgIssuerCertRevocation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.imgIssuerCertRevocation.Location = new System.Drawing.Point(139, 84);
            this.imgIssuerCertRevocation.Name = "imgIssuerCertRevocation";
            this.imgIssuerCertRevocation.Size = new System.Drawing.Size(20, 20);
            this.imgIssuerCertRevocation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgIssuerCertRevocation.TabIndex = 8;
            this.imgIssuerCertRevocation.TabStop = false;
            this.tltipImage.SetToolTip(this.imgIssuerCertRevocation, "testing");
            // 
            // imgIssuerCertValidaity
            // 
            this.imgIssuerCertValidaity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.imgIssuerCertValidaity.Location = new System.Drawing.Point(139, 66);
            this.imgIssuerCertValidaity.Name = "imgIssuerCertValidaity";
            this.imgIssuerCertValidaity.Size = new System.Drawing.Size(20, 1);
            this.imgIssuerCertValidaity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgIssuerCertValidaity.TabIndex = 7;
            this.imgIssuerCertValidaity.TabStop = false;
            // 
            // imgCertValidaity
            // 
            this.imgCertValidaity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.imgCertValidaity.Location = new System.Drawing.Point(139, 21);
            this.imgCertValidaity.Name = "imgCertValidaity";
            this.imgCertValidaity.Size = new System.Drawing.Size(20, 20);
            this.imgCertValidaity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgCertValidaity.TabIndex = 6;
            this.imgCertValidaity.TabStop = false;
            // 
            // imgErrCertValidaity
            // 
            this.imgErrCertValidaity.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.imgErrCertValidaity.Location = new System.Drawing.Point(3, 199);
            this.imgErrCertValidaity.Name = "imgErrCertValidaity";
            this.imgErrCertValidaity.Size = new System.Drawing.Size(20, 1);
            this.imgErrCertValidaity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgErrCertValidaity.TabIndex = 10;
            this.imgErrCertValidaity.TabStop = false;
            // 
            // imgErrCertRevocation
            // 
            this.imgErrCertRevocation.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.imgErrCertRevocation.Location = new System.Drawing.Point(139, 192);
            this.imgErrCertRevocation.Name = "imgErrCertRevocation";
            this.imgErrCertRevocation.Size = new System.Drawing.Size(20, 1);
            this.imgErrCertRevocation.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.imgErrCertRevocation.TabIndex = 11;
            this.imgErrCertRevocation.TabStop = false;
            // 
            // panelProgress
            // 
            this.panelProgress.Controls.Add(this.pgChecking);
            this.panelProgress.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelProgress.Location = new System.Drawing.Point(0, 211);
            this.panelProgress.Name = "panelProgress";
            this.panelProgress.Size = new System.Drawing.Size(272, 23);
            this.panelProgress.TabIndex = 1;
            // 
            // pgChecking
            // 
            this.pgChecking.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pgChecking.ForeColor = System.Drawing.Color.Goldenrod;
            this.pgChecking.Location = new System.Drawing.Point(0, 0);
            this.pgChecking.Maximum = 200;
            this.pgChecking.Name = "pgChecking";
            this.pgChecking.Size = new System.Drawing.Size(272, 23);
            this.pgChecking.Step = 1;
            this.pgChecking.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pgChecking.TabIndex = 1;
            this.pgChecking.Visible = false;
            // 
            // tmMarquee
            // 
            this.tmMarquee.Tick += new System.EventHandler(this.tmMarquee_Tick);
            // 
            // frmCheckCert
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(272, 274);
            this.Controls.Add(this.tlpMain);
            this.Controls.Add(this.panelProgress);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmCheckCert";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Verify Certificate";
            this.TopMost = true;
            this.panelButtons.ResumeLayout(false);
            this.tlpMain.ResumeLayout(false);
            this.tlpMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imgServerCertRevocation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIssuerCertRevocation)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgIssuerCertValidaity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgCertValidaity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgErrCertValidaity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imgErrCertRevocation)).EndInit();
            this.panelProgress.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private Panel panelButtons;
        private Button btnOk;
        private Label labelCertValidaity;
        private Label labelIssuerValidity;
        private Label labelServerValidity;
        private Label labelCertRevocation;
        private Label labelIssuerRevocation;
        private ImageList imgList;
        private TableLayoutPanel tlpMain;
        private PictureBox imgServerCertRevocation;
        private PictureBox imgIssuerCertRevocation;
        private PictureBox imgIssuerCertValidaity;
        private PictureBox imgCertValidaity;
        private PictureBox imgErrCertValidaity;
        private Panel panelProgress;
        private ProgressBar pgChecking;
        private Timer tmMarquee;
        private ToolTip tltipImage;
        private PictureBox imgErrCertRevocation;
    }
}
