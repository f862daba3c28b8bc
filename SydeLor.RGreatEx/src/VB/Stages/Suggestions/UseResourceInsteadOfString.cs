/*
 * VB highlighting that marks an element's document range with a warning that suggests using a
 * resource instead of a string. The message and range are taken when it is built. Its severity is
 * looked up from the highlighting settings by SEVERITY_ID, and the stripe and status-bar tooltips
 * reuse the same message.
 */
using System;
using System.Drawing;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.Stages;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.VB.Stages.Suggestions
{
  [ConfigurableSeverityHighlighting(SEVERITY_ID)]
  internal class UseResourceInsteadOfString : VBHighlightingBase, IHighlighting
  {
    internal const string SEVERITY_ID = "UseResourceInsteadOfString";

    private readonly string message_;
    private readonly Severity severity_;
    private readonly DocumentRange documentRange_;

    public UseResourceInsteadOfString(IElement element)
    {
      Assertion.IsNotNull(element, "element");
      message_ = SR.UseResourceInsteadOfString;
      documentRange_ = element.GetDocumentRange();
      // The severity is read once here, so later settings changes do not affect a highlighting
      // that already exists.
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
      // The error stripe shows the same text as the tooltip.
      get { return ToolTip; }
    }

    public string SeverityId
    {
      get { return SEVERITY_ID; }
    }
  }
}
