/*
 * Flags an element as an invalid resource usage, showing a fixed message over the element's
 * document range with a severity read from the highlighting settings.
 */
using System;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings
{
  [ConfigurableSeverityHighlighting(InvalidResourceUsage.SEVERITY_ID, OverlapResolve = OverlapResolveKind.ERROR)]
  class InvalidResourceUsage : HighlightingBase
  {
    #region Constants and Fields
    internal const string SEVERITY_ID = "InvalidResourceUsage";
    private readonly DocumentRange documentRange_;
    private readonly string message_;
    private readonly Severity severity_;
    #endregion

    #region Constructors and Destructors
    public InvalidResourceUsage(IElement argument)
    {
      if (argument == null)
        throw new ArgumentNullException("argument");
      this.message_ = SR.InvalidResourceValueMismatchFormatArgs;
      this.documentRange_ = argument.GetDocumentRange();
      // Severity is read once here, so a later settings change does not alter highlightings
      // already created.
      this.severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(this.SeverityId);
    }
    #endregion
    #region Properties & Events

    public override Severity Severity
    {
      get
      {
        return this.severity_;
      }
    }

    public override string ToolTip
    {
      get
      {
        return this.message_;
      }
    }

    public string SeverityId
    {
      get
      {
        // Comes from the same constant as the class attribute, so the settings lookup and the
        // attribute use one id.
        return InvalidResourceUsage.SEVERITY_ID;
      }
    }
    public override DocumentRange Range
    {
      get
      {
        return this.documentRange_;
      }
    }
    #endregion
  }
}
