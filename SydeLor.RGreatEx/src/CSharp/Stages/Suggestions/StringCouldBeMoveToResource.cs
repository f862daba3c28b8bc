/*
 * Holds a highlighting that marks one code element as a string that could be moved to a resource.
 * Its range, message and severity are fixed when it is created, and the highlighting properties
 * report them back.
 */
namespace SydeLor.RGreatEx.CSharp.Stages.Suggestions
{
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Daemon.CSharp.Stages;
  using JetBrains.ReSharper.Editor;
  using JetBrains.ReSharper.Psi.Tree;
  using JetBrains.Util;
  using SydeLor.RGreatEx.Common;
  using System.Drawing;

  [ConfigurableSeverityHighlighting(SEVERITY_ID)]
  internal class StringCouldBeMoveToResource : CSharpHighlightingBase, IHighlighting
  {
    /// <summary>
    /// The same id keys the configurable severity attribute and the settings lookup in the
    /// constructor, so changing it changes which setting controls this highlighting.
    /// </summary>
    internal const string SEVERITY_ID = "StringCouldBeMoveToResource";

    #region Fields

    private readonly string message_;

    private readonly Severity severity_;

    private readonly DocumentRange documentRange_;

    #endregion

    #region Ctor
    public StringCouldBeMoveToResource(IElement element)
    {
      Assertion.IsNotNull(element, "element");
      this.message_ = SR.StringCouldBeMoveToResource;
      this.documentRange_ = element.GetDocumentRange();
      // Severity is read from the settings once, at construction, so a changed setting affects
      // only highlightings created afterwards.
      this.severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    #endregion

    #region public properties

    public override DocumentRange Range
    {
      get
      {
        return this.documentRange_;
      }
    }

    #endregion

    #region IHighlighting members

    public string AttributeId
    {
      get
      {
        return "ReSharper Warning";
      }
    }

    public Color ColorOnStripe
    {
      get
      {
        // No specific stripe color is given here.
        return Color.Empty;
      }
    }

    public bool ShowToolTipInStatusBar
    {
      get
      {
        return true;
      }
    }

    public int NavigationOffsetPatch
    {
      get
      {
        return 0;
      }
    }

    public OverlapResolvePolicy OverlapResolvePolicy
    {
      get
      {
        return OverlapResolvePolicy.WARNING;
      }
    }

    public Severity Severity
    {
      get
      {
        return this.severity_;
      }
    }

    public string ToolTip
    {
      get
      {
        return this.message_;
      }
    }

    public string ErrorStripeToolTip
    {
      get
      {
        // The error stripe shows the same text as the tooltip.
        return this.ToolTip;
      }
    }

    public string SeverityId
    {
      get
      {
        return SEVERITY_ID;
      }
    }
    #endregion
  }
}
