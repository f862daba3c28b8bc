/*
 * Adds a page under Tools in the options dialog that shows license and version details and two
 * preferences. The constructor builds the controls, then fills the labels from the license manager
 * and version checker and the check boxes from LocalizationOptions. PressOk writes the check boxes
 * back, and the Register and Check New Version buttons open dialogs on demand.
 */
using System;
using System.Windows.Forms;
using JetBrains.ReSharper.UI.Components;
using JetBrains.UI.Options;
using JetBrains.UI.Options.Helpers;
using SydeLor.Licensing;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.UI.Options
{
  [OptionsPage("SydeLor.RGreatEx.Options.RGreatExOptions", "RGreatEx", null, ParentId = "Tools")]
  public class PluginOptionsPage : OptionPageBase
  {
    private Label lblLicenseInformation;
    private Label lblVersion;
    private Label lblReleased;
    private CheckBox chkCheckNewVersion;
    private CheckBox chkSaveWindowsSize;

    protected override void Dispose(bool disposing)
    {
      // Releases the designer container, if one exists, before the base class disposes the
      // control.
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }
    #region Component Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.lblLicenseInformation = new System.Windows.Forms.Label();
      this.chkCheckNewVersion = new System.Windows.Forms.CheckBox();
      this.lblReleased = new System.Windows.Forms.Label();
      this.lblVersion = new System.Windows.Forms.Label();
      this.chkSaveWindowsSize = new System.Windows.Forms.CheckBox();
      System.Windows.Forms.GroupBox grbLicenseInfo = new System.Windows.Forms.GroupBox();
      System.Windows.Forms.Button btnRegister = new System.Windows.Forms.Button();
      System.Windows.Forms.Label lblLicense = new System.Windows.Forms.Label();
      System.Windows.Forms.GroupBox grbVersion = new System.Windows.Forms.GroupBox();
      System.Windows.Forms.Button btnCheckNewVersion = new System.Windows.Forms.Button();
      System.Windows.Forms.Label lblReleasedLabel = new System.Windows.Forms.Label();
      System.Windows.Forms.Label lblVersionLabel = new System.Windows.Forms.Label();
      grbLicenseInfo.SuspendLayout();
      grbVersion.SuspendLayout();
      this.SuspendLayout();
      // 
      // grbLicenseInfo
      // 
      grbLicenseInfo.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      grbLicenseInfo.Controls.Add(btnRegister);
      grbLicenseInfo.Controls.Add(this.lblLicenseInformation);
      grbLicenseInfo.Controls.Add(lblLicense);
      grbLicenseInfo.Location = new System.Drawing.Point(13, 13);
      grbLicenseInfo.Name = "grbLicenseInfo";
      grbLicenseInfo.Padding = new System.Windows.Forms.Padding(7);
      grbLicenseInfo.Size = new System.Drawing.Size(388, 74);
      grbLicenseInfo.TabIndex = 0;
      grbLicenseInfo.TabStop = false;
      grbLicenseInfo.Text = "License Information:";
      // 
      // btnRegister
      // 
      btnRegister.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      btnRegister.AutoSize = true;
      btnRegister.Location = new System.Drawing.Point(10, 41);
      btnRegister.Name = "btnRegister";
      btnRegister.Size = new System.Drawing.Size(75, 23);
      btnRegister.TabIndex = 2;
      btnRegister.Text = "Register";
      btnRegister.UseVisualStyleBackColor = true;
      btnRegister.Click += new EventHandler(this.OnBtnRegisterClick);
      // 
      // lblLicenseInformation
      // 
      this.lblLicenseInformation.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblLicenseInformation.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
      this.lblLicenseInformation.Location = new System.Drawing.Point(63, 20);
      this.lblLicenseInformation.Name = "lblLicenseInformation";
      this.lblLicenseInformation.Size = new System.Drawing.Size(315, 13);
      this.lblLicenseInformation.TabIndex = 1;
      this.lblLicenseInformation.Text = "not registered";
      // 
      // lblLicense
      // 
      lblLicense.AutoSize = true;
      lblLicense.Location = new System.Drawing.Point(10, 20);
      lblLicense.Name = "lblLicense";
      lblLicense.Size = new System.Drawing.Size(47, 13);
      lblLicense.TabIndex = 0;
      lblLicense.Text = "License:";
      // 
      // grbVersion
      // 
      grbVersion.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      grbVersion.Controls.Add(this.chkCheckNewVersion);
      grbVersion.Controls.Add(btnCheckNewVersion);
      grbVersion.Controls.Add(this.lblReleased);
      grbVersion.Controls.Add(this.lblVersion);
      grbVersion.Controls.Add(lblReleasedLabel);
      grbVersion.Controls.Add(lblVersionLabel);
      grbVersion.Location = new System.Drawing.Point(13, 93);
      grbVersion.Margin = new System.Windows.Forms.Padding(7);
      grbVersion.Name = "grbVersion";
      grbVersion.Padding = new System.Windows.Forms.Padding(7);
      grbVersion.Size = new System.Drawing.Size(388, 122);
      grbVersion.TabIndex = 1;
      grbVersion.TabStop = false;
      grbVersion.Text = "Version Information:";
      // 
      // chkCheckNewVersion
      // 
      this.chkCheckNewVersion.AutoSize = true;
      this.chkCheckNewVersion.Location = new System.Drawing.Point(13, 63);
      this.chkCheckNewVersion.Name = "chkCheckNewVersion";
      this.chkCheckNewVersion.Size = new System.Drawing.Size(167, 17);
      this.chkCheckNewVersion.TabIndex = 4;
      this.chkCheckNewVersion.Text = "Check new version on startup";
      this.chkCheckNewVersion.UseVisualStyleBackColor = true;
      // 
      // btnCheckNewVersion
      // 
      btnCheckNewVersion.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      btnCheckNewVersion.AutoSize = true;
      btnCheckNewVersion.Location = new System.Drawing.Point(10, 89);
      btnCheckNewVersion.Name = "btnCheckNewVersion";
      btnCheckNewVersion.Size = new System.Drawing.Size(113, 23);
      btnCheckNewVersion.TabIndex = 5;
      btnCheckNewVersion.Text = "Check New Version";
      btnCheckNewVersion.UseVisualStyleBackColor = true;
      btnCheckNewVersion.Click += new EventHandler(this.OnBtnCheckNewVersionClick);
      // 
      // lblReleased
      // 
      this.lblReleased.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblReleased.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
      this.lblReleased.Location = new System.Drawing.Point(69, 40);
      this.lblReleased.Name = "lblReleased";
      this.lblReleased.Size = new System.Drawing.Size(309, 13);
      this.lblReleased.TabIndex = 3;
      this.lblReleased.Text = "09/09/2008";
      // 
      // lblVersion
      // 
      this.lblVersion.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lblVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte) (204)));
      this.lblVersion.Location = new System.Drawing.Point(66, 20);
      this.lblVersion.Name = "lblVersion";
      this.lblVersion.Size = new System.Drawing.Size(312, 13);
      this.lblVersion.TabIndex = 1;
      this.lblVersion.Text = "1.2.1";
      // 
      // lblReleasedLabel
      // 
      lblReleasedLabel.AutoSize = true;
      lblReleasedLabel.Location = new System.Drawing.Point(10, 40);
      lblReleasedLabel.Margin = new System.Windows.Forms.Padding(7);
      lblReleasedLabel.Name = "lblReleasedLabel";
      lblReleasedLabel.Size = new System.Drawing.Size(55, 13);
      lblReleasedLabel.TabIndex = 2;
      lblReleasedLabel.Text = "Released:";
      // 
      // lblVersionLabel
      // 
      lblVersionLabel.AutoSize = true;
      lblVersionLabel.Location = new System.Drawing.Point(10, 20);
      lblVersionLabel.Name = "lblVersionLabel";
      lblVersionLabel.Size = new System.Drawing.Size(45, 13);
      lblVersionLabel.TabIndex = 0;
      lblVersionLabel.Text = "Version:";
      // 
      // chkSaveWindowsSize
      // 
      this.chkSaveWindowsSize.AutoSize = true;
      this.chkSaveWindowsSize.Location = new System.Drawing.Point(13, 225);
      this.chkSaveWindowsSize.Name = "chkSaveWindowsSize";
      this.chkSaveWindowsSize.Size = new System.Drawing.Size(277, 17);
      this.chkSaveWindowsSize.TabIndex = 2;
      this.chkSaveWindowsSize.Text = "Save size for refactoring windows through executions";
      this.chkSaveWindowsSize.UseVisualStyleBackColor = true;
      // 
      // PluginOptionsPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.chkSaveWindowsSize);
      this.Controls.Add(grbVersion);
      this.Controls.Add(grbLicenseInfo);
      this.Name = "PluginOptionsPage";
      this.Padding = new System.Windows.Forms.Padding(10);
      this.Size = new System.Drawing.Size(418, 255);
      grbLicenseInfo.ResumeLayout(false);
      grbLicenseInfo.PerformLayout();
      grbVersion.ResumeLayout(false);
      grbVersion.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// The id passed to the base matches the id in the OptionsPage attribute.
    /// </summary>
    public PluginOptionsPage(IOptionsDialog dialog) : base(dialog, "SydeLor.RGreatEx.Options.RGreatExOptions")
    {
      #region Initialization
      // Required for Windows Form Designer support
      this.InitializeComponent();

      // InitializeComponent must run first, since these lines write into the labels and check
      // boxes it creates.
      RegisterForm.PrintLicenseInfo(LicenseManager.Instance.LicenseInfo, this.lblLicenseInformation);

      this.lblVersion.Text = (VersionChecker.Instance.GetCurrentVersion().Version).ToString();
      this.lblReleased.Text = VersionChecker.Instance.GetCurrentVersion().ReleaseDate.ToLongDateString();

      this.chkCheckNewVersion.Checked = SydeLor.RGreatEx.Options.LocalizationOptions.Instance.CheckNewVersionOnStartUp;
      this.chkSaveWindowsSize.Checked = SydeLor.RGreatEx.Options.LocalizationOptions.Instance.SaveWindowsSize;
      #endregion
    }

    protected override bool OnValidatePage()
    {
      // No control on the page can hold an invalid value, so validation always passes.
      return true;
    }

    protected override bool PressOk()
    {
      // Check box changes reach LocalizationOptions only here; until PressOk runs, the stored
      // options keep their values.
      SydeLor.RGreatEx.Options.LocalizationOptions.Instance.CheckNewVersionOnStartUp = this.chkCheckNewVersion.Checked;
      SydeLor.RGreatEx.Options.LocalizationOptions.Instance.SaveWindowsSize = this.chkSaveWindowsSize.Checked;
      return true;
    }

    private void OnBtnRegisterClick(object sender, EventArgs e)
    {
      RegisterForm registerForm = new RegisterForm(ProductLicense.Instance);
      // The license label is refreshed only when the registration dialog closes with OK.
      if (registerForm.ShowDialog() == DialogResult.OK)
        RegisterForm.PrintLicenseInfo(LicenseManager.Instance.LicenseInfo, this.lblLicenseInformation);
    }

    private void OnBtnCheckNewVersionClick(object sender, EventArgs e)
    {
      if (VersionChecker.Instance.IsNewVersionAvailable())
        new NewVersionAvailableForm(VersionChecker.Instance).ShowDialog();
      else
        MessageBox.Show("This version is up to date.", this.ProductName);
    }
  }
}
