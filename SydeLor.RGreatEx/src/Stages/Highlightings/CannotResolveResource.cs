/*
 * Error-level highlighting over an element whose resource cannot be resolved, with a fixed
 * message. Severity is read from the highlighting settings under "CannotResolveResource" once, in
 * the constructor. Later changes to the settings do not affect an existing instance.
 */
using System;

using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;

using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings
{
  /// <summary>
  /// Where this overlaps other highlightings, it is resolved as an error.
  /// </summary>
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.ERROR)]
  internal class CannotResolveResource : HighlightingBase
  {
    internal const string SEVERITY_ID = "CannotResolveResource";
    private readonly DocumentRange documentRange_;
    private readonly string message_;
    private readonly Severity severity_;

    /// <summary>
    /// A null argument throws before any state is set.
    /// </summary>
    public CannotResolveResource(IElement argument)
    {
      if (argument == null)
        throw new ArgumentNullException("argument");

      message_ = SR.CannotResolveResource;
      documentRange_ = argument.GetDocumentRange();
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    public override Severity Severity
    {
      get
      {
        return severity_;
      }
    }

    public override string ToolTip
    {
      get
      {
        return message_;
      }
    }

    public string SeverityId
    {
      get
      {
        return SEVERITY_ID;
      }
    }

    public override DocumentRange Range
    {
      get
      {
        return documentRange_;
      }
    }
  }
}
