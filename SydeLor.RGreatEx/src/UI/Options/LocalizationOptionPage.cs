/*
 * Top-level options page for general settings. It loads two check boxes from the
 * LocalizationOptions singleton in InitializeUI and saves them in PressOk, and a button checks for
 * a newer release on demand.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.UI.Options;
using JetBrains.UI.Shell;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Options;

namespace SydeLor.RGreatEx.UI.Options
{
  [OptionsPage("SydeLor.RGreatEx.Options.LocalizationOptions", TITLE, IMG, Sequence = 1)]
  public class LocalizationOptionPage : OptionPageBase
  {
    internal const string TITLE = "Localization";
    internal const string IMG = null;
    private CheckBox chkCheckNewVersion;
    private CheckBox chkSaveWindowsSize;

    private IContainer components = null;

    public LocalizationOptionPage(IOptionsDialog dialog)
      : base(dialog, "SydeLor.RGreatEx.Options.LocalizationOptions")
    {
      InitializeComponent();
    }

    protected override void InitializeUI()
    {
      base.InitializeUI();
      chkCheckNewVersion.Checked = LocalizationOptions.Instance.CheckNewVersionOnStartUp;
      chkSaveWindowsSize.Checked = LocalizationOptions.Instance.SaveWindowsSize;
    }

    protected override bool PressOk()
    {
      LocalizationOptions.Instance.CheckNewVersionOnStartUp = chkCheckNewVersion.Checked;
      LocalizationOptions.Instance.SaveWindowsSize = chkSaveWindowsSize.Checked;
      return base.PressOk();
    }

    /// <summary>
    /// Asks the version checker separately for availability and for both versions. When a newer one
    /// exists the version dialog is shown; otherwise a message reports that the version is current.
    /// </summary>
    private void OnBtnCheckNewVersionClick(object sender, System.EventArgs e)
    {
      if (VersionChecker.Instance.IsNewVersionAvailable())
        WindowUtil.ShowDialog(
          new NewVersionAvailableFrom(VersionChecker.Instance.GetCurrentVersion(), VersionChecker.Instance.GetLastVersion()));
      else
        WindowUtil.ShowMessageBox(SR.VersionIsUpToDate, this.ProductName);
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// The button and group box stay locals, and the button is reached only through its Click
    /// handler. The startup check box is disabled here, though its value is still loaded and saved.
    /// </summary>
    private void InitializeComponent()
    {
      this.chkSaveWindowsSize = new System.Windows.Forms.CheckBox();
      this.chkCheckNewVersion = new System.Windows.Forms.CheckBox();
      var btnCheckNewVersion = new System.Windows.Forms.Button();
      var grbApplication = new System.Windows.Forms.GroupBox();
      grbApplication.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnCheckNewVersion
      // 
      btnCheckNewVersion.Location = new System.Drawing.Point(194, 45);
      btnCheckNewVersion.Name = "btnCheckNewVersion";
      btnCheckNewVersion.Size = new System.Drawing.Size(112, 23);
      btnCheckNewVersion.TabIndex = 2;
      btnCheckNewVersion.Text = "Check new version";
      btnCheckNewVersion.UseVisualStyleBackColor = true;
      btnCheckNewVersion.Click += new System.EventHandler(this.OnBtnCheckNewVersionClick);
      // 
      // grbApplication
      // 
      grbApplication.Controls.Add(this.chkSaveWindowsSize);
      grbApplication.Controls.Add(btnCheckNewVersion);
      grbApplication.Controls.Add(this.chkCheckNewVersion);
      grbApplication.Location = new System.Drawing.Point(10, 10);
      grbApplication.Name = "grbApplication";
      grbApplication.Size = new System.Drawing.Size(326, 86);
      grbApplication.TabIndex = 0;
      grbApplication.TabStop = false;
      grbApplication.Text = "Application:";
      // 
      // chkSaveWindowsSize
      // 
      this.chkSaveWindowsSize.AutoSize = true;
      this.chkSaveWindowsSize.Location = new System.Drawing.Point(6, 22);
      this.chkSaveWindowsSize.Name = "chkSaveWindowsSize";
      this.chkSaveWindowsSize.Size = new System.Drawing.Size(277, 17);
      this.chkSaveWindowsSize.TabIndex = 0;
      this.chkSaveWindowsSize.Text = "Save size for refactoring windows through executions";
      this.chkSaveWindowsSize.UseVisualStyleBackColor = true;
      // 
      // chkCheckNewVersion
      // 
      this.chkCheckNewVersion.AutoSize = true;
      this.chkCheckNewVersion.Enabled = false;
      this.chkCheckNewVersion.Location = new System.Drawing.Point(6, 49);
      this.chkCheckNewVersion.Name = "chkCheckNewVersion";
      this.chkCheckNewVersion.Size = new System.Drawing.Size(182, 17);
      this.chkCheckNewVersion.TabIndex = 1;
      this.chkCheckNewVersion.Text = "Check for new version on startup";
      this.chkCheckNewVersion.UseVisualStyleBackColor = true;
      // 
      // LocalizationOptionPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(grbApplication);
      this.MinimumSize = new System.Drawing.Size(351, 128);
      this.Name = "LocalizationOptionPage";
      this.Size = new System.Drawing.Size(453, 128);
      grbApplication.ResumeLayout(false);
      grbApplication.PerformLayout();
      this.ResumeLayout(false);

    }
  }
}
