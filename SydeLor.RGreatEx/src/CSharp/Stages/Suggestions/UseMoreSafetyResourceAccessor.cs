/*
 * Defines a configurable-severity warning on a code element, telling the user to use a safer
 * resource accessor. The element's document range, the localized message and the severity are read
 * once, in the constructor. The severity comes from the highlighting settings under SEVERITY_ID,
 * so a change in settings only affects instances created afterwards. The remaining IHighlighting
 * members return fixed values, or reuse the message for both tooltips.
 */
namespace SydeLor.RGreatEx.CSharp.Stages.Suggestions {
  using JetBrains.Diagnostics;
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Daemon.CSharp.Stages;
  using JetBrains.ReSharper.Editor;
  using JetBrains.ReSharper.Psi.Tree;
  using SydeLor.RGreatEx.Common;
  using System.Drawing;

  [ConfigurableSeverityHighlighting(SEVERITY_ID)]
  internal class UseMoreSafetyResourceAccessor : CSharpHighlightingBase, IHighlighting {
    internal const string SEVERITY_ID = "UseMoreSafetyResourceAccessor";

    private readonly string message_;
    private readonly Severity severity_;

    public UseMoreSafetyResourceAccessor(IElement element) {
      Assertion.IsNotNull(element, "element");
      message_ = SR.UseMoreSafetyResourceAccessor;
      documentRange_ = element.GetDocumentRange();
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    private readonly DocumentRange documentRange_;
    public override DocumentRange Range { get { return documentRange_; } }

    //=============================IHighlighting property implementation=============================
    public string AttributeId { get { return "ReSharper Warning"; } }
    public Color ColorOnStripe { get { return Color.Empty; } }
    public bool ShowToolTipInStatusBar { get { return true; } }
    public int NavigationOffsetPatch { get { return 0; } }
    public OverlapResolvePolicy OverlapResolvePolicy { get { return OverlapResolvePolicy.WARNING; } }
    public Severity Severity { get { return severity_; } }
    public string ToolTip { get { return message_; } }
    public string ErrorStripeToolTip { get { return ToolTip; } }
    public string SeverityId { get { return SEVERITY_ID; } }
  }
}
