using System;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings {
  /// <summary>
  /// An entry of a culture-specific file (sourceResource) whose name the default culture file (targetResource)
  /// does not declare.
  /// </summary>
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.WARNING)]
  internal class ResourceNotDeclared : HighlightingBase {
    /// <summary>
    /// Used both by the attribute and by the settings lookup through SeverityId. Changing it
    /// changes the key looked up in the highlighting settings.
    /// </summary>
    internal const string SEVERITY_ID = "ResourceNotDeclared";
    private readonly DocumentRange documentRange_;
    private readonly IElement element;
    private readonly ResourceEntry entry;
    private readonly Severity severity_;
    private readonly ResourceFile sourceResource;
    private readonly ResourceFile targetResource;

    public ResourceNotDeclared(IElement element, ResourceEntry entry, ResourceFile sourceResource,
      ResourceFile targetResource) {
      // All four arguments are required, and none may be null.
      if(element == null) throw new ArgumentNullException("element");
      if(entry == null) throw new ArgumentNullException("entry");
      if(sourceResource == null) throw new ArgumentNullException("sourceResource");
      if(targetResource == null) throw new ArgumentNullException("targetResource");

      this.element = element;
      this.entry = entry;
      this.sourceResource = sourceResource;
      this.targetResource = targetResource;
      // The range is taken from element once, at construction.
      this.documentRange_ = this.element.GetDocumentRange();
      // Severity is read from the current settings once, so later setting changes do not reach
      // this instance.
      this.severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }

    public IElement Element {
      get { return element; }
    }

    public ResourceEntry Entry {
      get { return entry; }
    }

    public ResourceFile SourceResource {
      get { return sourceResource; }
    }

    public ResourceFile TargetResource {
      get { return targetResource; }
    }

    public override DocumentRange Range {
      get { return documentRange_; }
    }

    public override Severity Severity {
      get { return severity_; }
    }

    public override string ToolTip {
      // The tooltip is a fixed message that names neither the entry nor either file.
      get { return SR.ResourceNotDeclaredMessage; }
    }

    public string SeverityId {
      get { return SEVERITY_ID; }
    }
  }
}
