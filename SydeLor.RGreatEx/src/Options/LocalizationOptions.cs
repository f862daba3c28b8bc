/*
 * Shell options component holding two boolean user settings. Each is stored under its own key and
 * defaults to true when nothing is saved. Instance resolves the options through GetOptions, with a
 * default object as the fallback.
 */
using JetBrains.ComponentModel;
using JetBrains.Shell;

namespace SydeLor.RGreatEx.Options
{
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  [ShellComponentImplementation]
  public class LocalizationOptions : OptionsBase
  {
    private static readonly LocalizationOptions Default = new LocalizationOptions();

    internal const string ID = "SydeLor.RGreatEx.Options.LocalizationOptions";

    public override string OptionsId
    {
      get { return ID; }
    }

    public static LocalizationOptions Instance
    {
      get { return GetOptions<LocalizationOptions>(Default); }
    }

    public bool CheckNewVersionOnStartUp
    {
      // VersionChecker reads this setting at start-up to decide whether to look for a newer
      // version.
      get { return GetBoolean("CheckNewVersionOnStartUp", true); }
      set { SetBoolean("CheckNewVersionOnStartUp", value); }
    }

    public bool SaveWindowsSize
    {
      get { return GetBoolean("SaveWindowsSize", true); }
      set { SetBoolean("SaveWindowsSize", value); }
    }
  }
}
