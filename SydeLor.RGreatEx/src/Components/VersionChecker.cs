/*
 * Shell component that, at start-up and only when the option allows it, downloads the product's
 * version list. It compares the newest listed version with this assembly's version and shows a
 * dialog if a newer one exists. Errors at each stage are logged silently rather than raised.
 * NULL_VERSION acts as the "unknown" marker both when the current version cannot be read and when
 * no versions were loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using JetBrains.ComponentModel;
using JetBrains.Shell;
using JetBrains.UI.Shell;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.Licensing;
using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.UI;

namespace SydeLor.RGreatEx.Components
{
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  [ShellComponentImplementation]
  internal sealed class VersionChecker : VersionCheckerBase, IShellComponent
  {
    /// <summary>
    /// Compared by reference in IsNewVersionAvailable, so only this exact instance means "current
    /// version unknown".
    /// </summary>
    private readonly static VersionInfo NULL_VERSION =
      new VersionInfo(String.Empty, new Version("0.0.0.0"), DateTime.MinValue);

    public static VersionChecker Instance
    {
      get { return Shell.Instance.GetComponent<VersionChecker>(); }
    }

    void IComponent.Init()
    {
      try
      {
        if (LocalizationOptions.Instance.CheckNewVersionOnStartUp)
        {
          if (IsNewVersionAvailable())
            WindowUtil.ShowDialog(new NewVersionAvailableFrom(GetCurrentVersion(), GetLastVersion()));
        }
      }
      catch (Exception ex)
      {
        // Swallowed so that a network or UI failure does not stop the shell from starting.
        Logger.LogExceptionSilently(ex);
      }
    }

    void IDisposable.Dispose()
    {
    }

    public override string ProductName
    {
      get { return "RGreatEx"; }
    }

    public override string DownloadUrl
    {
      get { return "http://www.sydelor.example/Downloads/"; }
    }

    public override VersionInfo GetCurrentVersion()
    {
      try
      {
        // If the assembly has no ReleaseDateAttribute, ReleaseInfo returns null, the ReleaseDate
        // access throws, and the catch returns NULL_VERSION.
        return new VersionInfo("RGreatEx", typeof (VersionChecker).Assembly.GetName().Version,
          ReleaseInfo.ReleaseDate);
      }
      catch (Exception ex)
      {
        Logger.LogExceptionSilently(ex);
        return NULL_VERSION;
      }
    }

    public static ReleaseDateAttribute ReleaseInfo
    {
      get
      {
        var result =
          (ReleaseDateAttribute)Attribute.GetCustomAttribute(typeof (VersionChecker).Assembly,
            typeof (ReleaseDateAttribute));
        return result;
      }
    }

    public override VersionInfo GetLastVersion()
    {
      // The list is sorted newest first, so index 0 is the latest version. An empty list gives
      // NULL_VERSION.
      if (versionInfos_.Count > 0)
        return versionInfos_[0];
      return NULL_VERSION;
    }

    public bool IsNewVersionAvailable()
    {
      LoadData();
      var lastVerison = GetLastVersion();
      var currentVersion = GetCurrentVersion();
      if (!ReferenceEquals(currentVersion, NULL_VERSION) && lastVerison.Version > currentVersion.Version)
        return true;
      return false;
    }

    private List<VersionInfo> versionInfos_ = new List<VersionInfo>();

    public void LoadData()
    {
      try
      {
        using (var webClient = new System.Net.WebClient())
        {
          var bytes =
            webClient.DownloadData(
              "http://www.vendor.example/Products/RGreatEx/versions.xml");

          using (var ms = new MemoryStream(bytes))
          {
            using (var sr = new StreamReader(ms))
            {
              // With no resolver, external resources named in the downloaded XML are not fetched.
              using (XmlReader reader = new XmlTextReader(sr) { XmlResolver = null })
              {
                versionInfos_ = VersionInfo.LoadVersionInfos("RGreatEx", reader);
              }
            }
          }
        }

        // The comparison is y against x, which sorts in descending order so that GetLastVersion
        // can take the first entry.
        versionInfos_.Sort(
          delegate(VersionInfo x, VersionInfo y) { return y.Version.CompareTo(x.Version); });
      }
      catch (Exception ex)
      {
        // On failure the previously loaded list is kept, and at first that list is empty.
        Logger.LogExceptionSilently(ex);
      }
    }
  }
}
