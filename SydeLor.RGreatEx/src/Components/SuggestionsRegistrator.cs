/*
 * Registers four configurable highlighting severities with the shared HighlightingSettingsManager
 * instance when the shell component is initialized. Each registration pairs a string ID with a
 * localized title and description from SR and a default severity. All four go into the same group.
 * Dispose has nothing to release.
 */
using JetBrains.ComponentModel;
using JetBrains.Shell;
using JetBrains.ReSharper.Daemon;

using SydeLor.RGreatEx.Common;

namespace SydeLor.RGreatEx.Components
{
  [ShellComponentImplementation]
  [ShellComponentInterface(ProgramConfigurations.ALL)]
  internal sealed class SuggestionsRegistrator : IShellComponent
  {
    /// <summary>
    /// Group name shared by all four registrations below.
    /// </summary>
    private const string LOCALIZATION_GROUP = "Localization";

    public void Init()
    {
      var highlightingSettings = HighlightingSettingsManager.Instance;

      // Registered with a default of SUGGESTION, the strongest default among the four.
      highlightingSettings.RegisterConfigurableSeverity("LocalizableString", LOCALIZATION_GROUP,
                                                        SR.StringLiteralCouldMovedToResource,
                                                        SR.StringLiteralCouldMovedToResourceDescription,
                                                        Severity.SUGGESTION);

      // Defaults to HINT, as does the next registration; users can change it because the severity
      // is registered as configurable.
      highlightingSettings.RegisterConfigurableSeverity("UseResourceInsteadOfString", LOCALIZATION_GROUP,
                                                        SR.UseResourceIinsteadOfString, 
                                                        SR.UseResourceIinsteadOfStringDescription,
                                                        Severity.HINT); 
      
      highlightingSettings.RegisterConfigurableSeverity("UseMoreSafetyResourceAccessor", LOCALIZATION_GROUP, 
                                                        SR.UseMoreSafetyResourceAccessor,
                                                        SR.UseMoreSafetyResourceAccessorDescription,
                                                        Severity.HINT);

      // Defaults to INFO.
      highlightingSettings.RegisterConfigurableSeverity("CannotResolveResource", LOCALIZATION_GROUP, 
                                                        SR.CannotResolveResource, 
                                                        SR.CannotResolveResourceDescription,
                                                        Severity.INFO);
    }

    public void Dispose()
    {
    }
  }
}
