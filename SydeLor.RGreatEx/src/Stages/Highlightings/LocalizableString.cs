/*
 * Marks a string expression as localizable. The constructor captures the expression, its document
 * range, the message and the severity configured for the "LocalizableString" id. These values are
 * read once, so later changes to settings or to the document do not alter an existing instance.
 * The configurable-severity attribute ties the same id to the settings, and the id is what the
 * severity lookup uses.
 */
using System;

using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.DocumentModel;

namespace SydeLor.RGreatEx.Stages.Highlightings
{
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.ERROR)]
  internal class LocalizableString : HighlightingBase, ILocalizableString
  {
    /// <summary>
    /// Shared by the attribute, the SeverityId property and the settings lookup, so a change here
    /// applies to all three.
    /// </summary>
    internal const string SEVERITY_ID = "LocalizableString";

    private readonly DocumentRange documentRange_;

    private readonly IExpression element;

    private readonly string message_;

    private readonly Severity severity_;

    public LocalizableString(IExpression element)
    {
      this.element = element;
      // Throws before the range, message and severity are computed, so no instance exists for a
      // null expression.
      if (element == null) throw new ArgumentNullException("element");

      message_ = Resources.SR.LocalizableString;

      documentRange_ = element.GetDocumentRange();

      // This is a snapshot of the configured severity. Severity returns this value rather than
      // querying the settings on each access.
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }
    #region Overrides of HighlightingBase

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

    #endregion

    #region Implementation of ILocalizableString

    /// <inheritdoc />
    public string SeverityId
    {
      get
      {
        return SEVERITY_ID;
      }
    }

    /// <inheritdoc />
    public IExpression Element
    {
      get
      {
        return element;
      }
    }

    public override DocumentRange Range
    {
      get
      {
        return documentRange_;
      }
    }

    #endregion

  }

}
