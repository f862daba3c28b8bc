/*
 * A highlighting for a resource entry whose value matches the default resource. It holds the
 * element, the entry and both resource files for its quick fixes. The tooltip text, document range
 * and severity are captured once in the constructor and then only returned. Severity is looked up
 * under the same id that the ConfigurableSeverityHighlighting attribute declares. A severity
 * setting changed later therefore does not affect instances already created.
 */
using System;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.Highlightings;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings {
  [ConfigurableSeverityHighlighting(SEVERITY_ID, AttributeId = "ReSharper Dead Code", OverlapResolve = OverlapResolveKind.WARNING)]
  internal class ResourceSameWithDefault : HighlightingBase {
    internal const string SEVERITY_ID = "ResourceSameWithDefault";
    private readonly DocumentRange documentRange_;
    private readonly IElement element;
    private readonly ResourceEntry entry;
    private readonly string message_;
    private readonly Severity severity_;
    private readonly ResourceFile sourceResource;
    private readonly ResourceFile targetResource;

    public ResourceSameWithDefault(IElement element, ResourceEntry entry, ResourceFile sourceResource,
      ResourceFile targetResource) {
      // All four arguments are required, and a null one throws ArgumentNullException before any
      // field is set.
      if(element == null) throw new ArgumentNullException("element");
      if(entry == null) throw new ArgumentNullException("entry");
      if(sourceResource == null) throw new ArgumentNullException("sourceResource");
      if(targetResource == null) throw new ArgumentNullException("targetResource");

      this.element = element;
      this.targetResource = targetResource;
      this.sourceResource = sourceResource;
      this.entry = entry;
      this.message_ = SR.ResourceSameValue;
      // The range comes from the element at construction time, and Range returns that stored
      // value.
      this.documentRange_ = this.element.GetDocumentRange();
      // SeverityId can be called here because it only returns the constant and reads no instance
      // state.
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
      get { return message_; }
    }

    public string SeverityId {
      get { return SEVERITY_ID; }
    }
  }
}
