/*
 * Marks an element as a duplicate resource name with a fixed localized tooltip and the severity
 * configured under SEVERITY_ID. The range and severity are captured once, in the constructor.
 */
namespace SydeLor.RGreatEx.Stages.Highlightings
{
  using System;

  using JetBrains.DocumentModel;
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Psi.Tree;

  using SydeLor.RGreatEx.Resources;

  /// <summary>
  /// Registers SEVERITY_ID as a configurable severity; OverlapResolveKind.NONE is passed for
  /// overlapping highlights.
  /// </summary>
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.NONE)]
  internal class DuplicateResourceName : HighlightingBase
  {
    internal const string SEVERITY_ID = "DuplicateResourceName";

    private readonly DocumentRange documentRange_;

    private readonly IElement element;

    private readonly string message_;

    private readonly Severity severity_;

    public DuplicateResourceName(IElement element)
    {
      // The null check must come before GetDocumentRange, which dereferences the element.
      if (element == null) { throw new ArgumentNullException("element"); }

      message_ = SR.DuplicateResourceName;

      this.element = element;
      // Computed once here; Range returns this stored value.
      documentRange_ = this.element.GetDocumentRange();

      // Read from the settings at construction, so later severity changes do not affect an
      // existing instance.
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    public IElement Element
    {
      get { return element; }
    }

    public override DocumentRange Range
    {
      get
      {
        return documentRange_;
      }
    }

    public override Severity Severity
    {
      get { return severity_; }
    }

    public override string ToolTip
    {
      get { return message_; }
    }

    public string SeverityId
    {
      get { return SEVERITY_ID; }
    }
  }
}
