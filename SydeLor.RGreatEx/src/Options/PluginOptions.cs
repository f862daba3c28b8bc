/*
 * Exposes two boolean plugin settings, a new-version check at startup and saving window size,
 * through a shell component whose Instance getter passes a static default instance to GetOptions.
 */
using JetBrains.Application;
using JetBrains.ComponentModel;

namespace SydeLor.RGreatEx.Options;

[ShellComponentImplementation]
[ShellComponentInterface(ProgramConfigurations.ALL)]
public class PluginOptions : OptionsBase
{
	private static readonly PluginOptions Default = new PluginOptions();

	internal const string ID = "SydeLor.RGreatEx.Options.RGreatExOptions";

	public static PluginOptions Instance
	{
		get { return GetOptions<PluginOptions>(Default); }
	}

	public override string OptionsId
	{
		get { return ID; }
	}

	public bool CheckNewVersionOnStartUp
	{
		// Each getter and its setter share one key string, so the two must be renamed together; a
		// getter passes true as its second argument.
		get { return GetBoolean("CheckNewVersionOnStartUp", true); }
		set { SetBoolean("CheckNewVersionOnStartUp", value); }
	}

	public bool SaveWindowsSize
	{
		get { return GetBoolean("SaveWindowsSize", true); }
		set { SetBoolean("SaveWindowsSize", value); }
	}
}
