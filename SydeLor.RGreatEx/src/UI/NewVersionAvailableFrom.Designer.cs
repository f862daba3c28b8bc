namespace SydeLor.RGreatEx.UI
{
  partial class NewVersionAvailableFrom
  {
    private System.Windows.Forms.Label lblCurrentVer;
    private System.Windows.Forms.Label lblNewVer;
    private System.Windows.Forms.Label lblDescription;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.lblDescription = new System.Windows.Forms.Label();
      this.lblCurrentVer = new System.Windows.Forms.Label();
      this.lblNewVer = new System.Windows.Forms.Label();
      var lblCurrentVersion = new System.Windows.Forms.Label();
      var lblNewVersion = new System.Windows.Forms.Label();
      var btnClose = new System.Windows.Forms.Button();
      var lblDownload = new System.Windows.Forms.LinkLabel();
      this.SuspendLayout();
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
      lblDownload.Location = new System.Drawing.Point(12, 135);
      lblDownload.Name = "lblDownload";
      lblDownload.Size = new System.Drawing.Size(76, 13);
      lblDownload.TabIndex = 4;
      lblDownload.TabStop = true;
      lblDownload.Text = "download now";
      lblDownload.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnDownloadLinkClicked);
      // 
      // lblDescription
      // 
      this.lblDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lblDescription.Location = new System.Drawing.Point(12, 9);
      this.lblDescription.Name = "lblDescription";
      this.lblDescription.Size = new System.Drawing.Size(327, 36);
      this.lblDescription.TabIndex = 0;
      this.lblDescription.Text = "A new version is available now. \r\nClick the download button to download a new ve" +
    "rsion.";
      // 
      // lblCurrentVer
      // 
      this.lblCurrentVer.AutoSize = true;
      this.lblCurrentVer.Location = new System.Drawing.Point(105, 61);
      this.lblCurrentVer.Name = "lblCurrentVer";
      this.lblCurrentVer.Size = new System.Drawing.Size(43, 13);
      this.lblCurrentVer.TabIndex = 2;
      this.lblCurrentVer.Text = "<none>";
      // 
      // lblNewVer
      // 
      this.lblNewVer.AutoSize = true;
      this.lblNewVer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.lblNewVer.Location = new System.Drawing.Point(105, 87);
      this.lblNewVer.Name = "lblNewVer";
      this.lblNewVer.Size = new System.Drawing.Size(49, 13);
      this.lblNewVer.TabIndex = 2;
      this.lblNewVer.Text = "<none>";
      // 
      // NewVersionAvailableFrom
      // 
      this.AcceptButton = btnClose;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = btnClose;
      this.ClientSize = new System.Drawing.Size(351, 160);
      this.Controls.Add(lblDownload);
      this.Controls.Add(btnClose);
      this.Controls.Add(this.lblNewVer);
      this.Controls.Add(this.lblCurrentVer);
      this.Controls.Add(lblNewVersion);
      this.Controls.Add(lblCurrentVersion);
      this.Controls.Add(this.lblDescription);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "NewVersionAvailableFrom";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "New Version Available";
      this.TopMost = true;
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.ComponentModel.IContainer components = null;
  }
}
