/*
 * Suggests replacing a string expression with a resource, as a highlighting that resolves overlaps
 * at warning level. It keeps both the expression and the resource files the string could move to,
 * so code acting on the highlighting can reach them through its properties. The message, range and
 * severity are fixed when the object is built.
 */
using System;
using System.Collections.Generic;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings
{
  [ConfigurableSeverityHighlighting(UseResourceInsteadOfString.SEVERITY_ID, OverlapResolve = OverlapResolveKind.WARNING)]
  class UseResourceInsteadOfString : HighlightingBase, ILocalizableString
  {
    #region Constants and Fields
    internal const string SEVERITY_ID = "UseResourceInsteadOfString";
    private readonly ICollection<ResourceFile> availableResources;
    private readonly DocumentRange documentRange_;
    private readonly IExpression element;
    private readonly string message_;
    private readonly Severity severity_;
    #endregion

    #region Constructors and Destructors
    public UseResourceInsteadOfString(IExpression element, ICollection<ResourceFile> availableResources)
    {
      // Both arguments are required because the properties below hand them on as given.
      if (element == null)
        throw new ArgumentNullException("element");
      if (availableResources == null)
        throw new ArgumentNullException("availableResources");
      this.element = element;
      this.availableResources = availableResources;
      this.message_ = SR.UseResourceInsteadOfString;
      this.documentRange_ = element.GetDocumentRange();
      // Severity comes from the settings under SEVERITY_ID and is read once per instance.
      this.severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(this.SeverityId);
    }
    #endregion
    #region Properties & Events

    /// <summary>
    /// Returns the same collection that was passed to the constructor.
    /// </summary>
    public ICollection<ResourceFile> AvailableResources
    {
      get
      {
        return this.availableResources;
      }
    }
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
        return UseResourceInsteadOfString.SEVERITY_ID;
      }
    }

    public IExpression Element
    {
      get
      {
        return this.element;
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
