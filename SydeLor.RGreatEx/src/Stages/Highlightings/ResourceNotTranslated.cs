/*
 * Warning highlighting on an element whose resource entry has no translation in a culture-specific
 * resource file. The tooltip names that file's culture. It exposes the element, entry, source file
 * and target file through read-only properties. Range, message and severity are fixed at
 * construction, and severity is read from the settings under "ResourceNotTranslated".
 */
using System;

using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;

using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings
{
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.WARNING)]
  internal class ResourceNotTranslated : HighlightingBase
  {
    internal const string SEVERITY_ID = "ResourceNotTranslated";
    private readonly DocumentRange documentRange_;
    private readonly IElement element;
    private readonly ResourceEntry entry;
    private readonly string message_;
    private readonly Severity severity_;
    private readonly ResourceFile sourceResource;
    private readonly ResourceFile targetResource;

    /// <summary>
    /// All four arguments are required; a null one throws before anything is stored.
    /// </summary>
    public ResourceNotTranslated(IElement element, ResourceEntry entry, ResourceFile sourceResource, ResourceFile targetResource)
    {
      if (element == null)
        throw new ArgumentNullException("element");
      if (entry == null)
        throw new ArgumentNullException("entry");
      if (sourceResource == null)
        throw new ArgumentNullException("sourceResource");
      if (targetResource == null)
        throw new ArgumentNullException("targetResource");

      this.element = element;
      this.targetResource = targetResource;
      this.sourceResource = sourceResource;
      this.entry = entry;

      // The tooltip names the target file's culture by its display name.
      message_ = SR.ResourceNotTranslatedToSpecificCultureFormat(targetResource.GetCultureInfo(true).DisplayName);
      documentRange_ = this.element.GetDocumentRange();
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    public IElement Element
    {
      get
      {
        return element;
      }
    }

    public ResourceEntry Entry
    {
      get
      {
        return entry;
      }
    }

    public ResourceFile SourceResource
    {
      get
      {
        return sourceResource;
      }
    }

    public ResourceFile TargetResource
    {
      get
      {
        return targetResource;
      }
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
  }
}
