/*
 * Dialog comparing the installed and newest released versions. The second constructor fills both
 * value labels through one formatter, and the download link starts the download address with
 * Process.Start.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using SydeLor.RGreatEx.Common;
using SydeLor.Licensing;

namespace SydeLor.RGreatEx.UI
{
  public partial class NewVersionAvailableFrom : Form
  {
    public NewVersionAvailableFrom()
    {
      InitializeComponent();
      this.Text = this.ProductName;
    }

    public NewVersionAvailableFrom(VersionInfo currentVersion, VersionInfo lastVersion) : this()
    {
      SetText(lblCurrentVer, currentVersion);
      SetText(lblNewVer, lastVersion);
    }

    private static void SetText(Control label, VersionInfo info)
    {
      label.Text = SR.NewVesrionReleasedFormat(info.Version.ToString(3), info.ReleaseDate);
    }

    private void OnDownloadLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      Process.Start("http://www.sydelor.example/Downloads/");
    }
  }
}
