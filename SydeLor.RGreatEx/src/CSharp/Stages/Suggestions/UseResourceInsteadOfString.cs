/*
 * Builds the highlighting that tells the user a string literal can be replaced by a resource. The
 * constructor captures the element's document range, the message text and the severity configured
 * for SEVERITY_ID at that moment. Every property afterwards only returns those stored values or
 * fixed constants.
 */
using System.Drawing;

using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.CSharp.Stages;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi.Tree;

using SydeLor.RGreatEx.Common;

namespace SydeLor.RGreatEx.CSharp.Stages.Suggestions
{
  [ConfigurableSeverityHighlighting(SEVERITY_ID)]
  internal class UseResourceInsteadOfString : CSharpHighlightingBase, IHighlighting
  {
    /// <summary>
    /// Key under which the severity is configured; both the attribute and SeverityId use it, so
    /// renaming it changes which user setting applies.
    /// </summary>
    internal const string SEVERITY_ID = "UseResourceInsteadOfString";

    private readonly string message_;
    private readonly Severity severity_;
    private readonly DocumentRange documentRange_;

    public UseResourceInsteadOfString(IElement element)
    {
      Assertion.IsNotNull(element, "element");

      message_ = SR.UseResourceInsteadOfString;

      documentRange_ = element.GetDocumentRange();
      // The severity is read once, so a later settings change affects only highlightings created
      // after it.
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    public override DocumentRange Range
    {
      get { return documentRange_; }
    }

    public string AttributeId
    {
      get { return "ReSharper Warning"; }
    }

    public Color ColorOnStripe
    {
      get { return Color.Empty; }
    }

    public bool ShowToolTipInStatusBar
    {
      get { return true; }
    }

    public int NavigationOffsetPatch
    {
      get { return 0; }
    }

    public OverlapResolvePolicy OverlapResolvePolicy
    {
      get { return OverlapResolvePolicy.WARNING; }
    }

    public Severity Severity
    {
      get { return severity_; }
    }

    public string ToolTip
    {
      get { return message_; }
    }

    public string ErrorStripeToolTip
    {
      get { return ToolTip; }
    }

    public string SeverityId
    {
      get { return SEVERITY_ID; }
    }
  }
}
