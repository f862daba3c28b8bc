/*
 * Shows the current and latest versions with their release dates, both read from a
 * VersionCheckerBase, plus a link that opens the checker's download URL. The constructor builds
 * the controls first, then fills the two value labels and sets the title to the product name.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SydeLor.Annotations;
using SydeLor.Licensing.Properties;

namespace SydeLor.Licensing
{
    public class NewVersionAvailableForm : Form
    {
        private Label lblCurrentVer;
        private Label lblNewVer;
        private Label lblDescription;
        private readonly string downloadUrl;

        public NewVersionAvailableForm([NotNull] VersionCheckerBase versionChecker)
        {
            if (versionChecker == null) throw new ArgumentNullException("versionChecker");
            InitializeComponent();
            SetText(lblCurrentVer, versionChecker.GetCurrentVersion());
            SetText(lblNewVer, versionChecker.GetLastVersion());
            Text = versionChecker.ProductName;
            downloadUrl = versionChecker.DownloadUrl;
        }

        private static void SetText(Control label, VersionInfo info)
        {
            label.Text = SR.NewVesrionReleasedFormat(info.Version.ToString(3), info.ReleaseDate);
        }


        void OnDownloadLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the URL that was captured from the checker at construction.
            Process.Start(downloadUrl);
        }

        #region Designer
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Close has no Click handler; its DialogResult of Cancel ends the dialog when it is shown
        /// modally.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDescription = new System.Windows.Forms.Label();
            lblCurrentVer = new System.Windows.Forms.Label();
            lblNewVer = new System.Windows.Forms.Label();
            Label lblCurrentVersion = new System.Windows.Forms.Label();
            Label lblNewVersion = new System.Windows.Forms.Label();
            Button btnClose = new System.Windows.Forms.Button();
            LinkLabel lblDownload = new System.Windows.Forms.LinkLabel();
            SuspendLayout();
            // 
            // lblCurrentVersion
            // 
            lblCurrentVersion.AutoSize = true;
            lblCurrentVersion.Location = new System.Drawing.Point(12, 61);
            lblCurrentVersion.Name = "lblCurrentVersion";
            lblCurrentVersion.Size = new System.Drawing.Size(81, 13);
            lblCurrentVersion.TabIndex = 1;
            lblCurrentVersion.Text = "Current version:";
            // 
            // lblNewVersion
            // 
            lblNewVersion.AutoSize = true;
            lblNewVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lblNewVersion.Location = new System.Drawing.Point(12, 87);
            lblNewVersion.Name = "lblNewVersion";
            lblNewVersion.Size = new System.Drawing.Size(81, 13);
            lblNewVersion.TabIndex = 1;
            lblNewVersion.Text = "New version:";
            // 
            // btnClose
            // 
            btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(264, 125);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(75, 23);
            btnClose.TabIndex = 3;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // lblDownload
            // 
            lblDownload.AutoSize = true;
            lblDownload.Location = new System.Drawing.Point(12, 130);
            lblDownload.Name = "lblDownload";
            lblDownload.Size = new System.Drawing.Size(115, 13);
            lblDownload.TabIndex = 4;
            lblDownload.TabStop = true;
            lblDownload.Text = "Download new version";
            lblDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnDownloadLinkClicked);
            // 
            // lblDescription
            // 
            this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.lblDescription.Location = new System.Drawing.Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new System.Drawing.Size(327, 36);
            this.lblDescription.TabIndex = 0;
            this.lblDescription.Text = "A new version is available now. \r\nClick the download button to download a new ver" +
    "sion.";
            // 
            // lblCurrentVer
            // 
            lblCurrentVer.AutoSize = true;
            lblCurrentVer.Location = new System.Drawing.Point(105, 61);
            lblCurrentVer.Name = "lblCurrentVer";
            lblCurrentVer.Size = new System.Drawing.Size(43, 13);
            lblCurrentVer.TabIndex = 2;
            lblCurrentVer.Text = "<none>";
            // 
            // lblNewVer
            // 
            lblNewVer.AutoSize = true;
            lblNewVer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            lblNewVer.Location = new System.Drawing.Point(105, 87);
            lblNewVer.Name = "lblNewVer";
            lblNewVer.Size = new System.Drawing.Size(49, 13);
            lblNewVer.TabIndex = 2;
            lblNewVer.Text = "<none>";
            // 
            // NewVersionAvailableForm
            // 
            this.AcceptButton = btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnClose;
            this.ClientSize = new System.Drawing.Size(351, 160);
            this.Controls.Add(lblDownload);
            this.Controls.Add(btnClose);
            this.Controls.Add(lblNewVer);
            this.Controls.Add(lblCurrentVer);
            this.Controls.Add(lblNewVersion);
            this.Controls.Add(lblCurrentVersion);
            this.Controls.Add(this.lblDescription);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewVersionAvailableForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Version Available";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
