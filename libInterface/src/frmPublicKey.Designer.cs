using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using libSmartCard.UI;
using libSmartCard;

namespace libInterface
{
    partial class frmPublicKey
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
            this.panelButtons = new System.Windows.Forms.Panel();
            this.btnOk = new System.Windows.Forms.Button();
            this.splitContainerModExp = new System.Windows.Forms.SplitContainer();
            this.panelButtons.SuspendLayout();
            this.splitContainerModExp.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelButtons
            // 
            this.panelButtons.Controls.Add(this.btnOk);
            this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelButtons.Location = new System.Drawing.Point(0, 421);
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Size = new System.Drawing.Size(696, 37);
            this.panelButtons.TabIndex = 0;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(584, 8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(100, 25);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // splitContainerModExp
            // 
            this.splitContainerModExp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerModExp.Location = new System.Drawing.Point(0, 0);
            this.splitContainerModExp.Name = "splitContainerModExp";
            this.splitContainerModExp.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainerModExp.Size = new System.Drawing.Size(696, 421);
            this.splitContainerModExp.SplitterDistance = 300;
            this.splitContainerModExp.TabIndex = 1;
            // 
            // frmPublicKey
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(696, 458);
            this.Controls.Add(this.splitContainerModExp);
            this.Controls.Add(this.panelButtons);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPublicKey";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Public Key Modulus / Exponent";
            this.panelButtons.ResumeLayout(false);
            this.splitContainerModExp.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panelButtons;
        private Button btnOk;
        private SplitContainer splitContainerModExp;
    }
}
