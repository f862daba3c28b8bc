/*
 * A highlighting on a call or object creation that reaches a resource by name, suggesting a safer
 * accessor. It keeps the arguments owner, the usage expression, the resource file and the resource
 * name for the fix that handles it. The message, range and severity are fixed in the constructor.
 * Severity comes from the user's setting for SEVERITY_ID at that moment.
 */
using System;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.Highlightings;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Stages.Highlightings {
  /// <summary>
  /// Unlike ResourceSameWithDefault, no AttributeId is given here.
  /// </summary>
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.WARNING)]
  internal class UseMoreSafetyResourceAccessor : HighlightingBase {
    internal const string SEVERITY_ID = "UseMoreSafetyResourceAccessor";
    private readonly IArgumentsOwner argumentsOwner;
    private readonly DocumentRange documentRange_;
    private readonly string message_;
    private readonly ResourceFile resourceFile;
    private readonly string resourceName;
    private readonly Severity severity_;
    private readonly IExpression usage;

    public UseMoreSafetyResourceAccessor(IArgumentsOwner argumentsOwner,
      IExpression usage, ResourceFile resourceFile, string resourceName) {
      // Usage is not checked, so the Usage property may return null. The other three arguments
      // must be non-null.
      if(argumentsOwner == null) throw new ArgumentNullException("argumentsOwner");
      if(resourceFile == null) throw new ArgumentNullException("resourceFile");
      if(resourceName == null) throw new ArgumentNullException("resourceName");
      this.argumentsOwner = argumentsOwner;
      this.usage = usage;
      this.resourceFile = resourceFile;
      this.resourceName = resourceName;
      // The range covers the whole arguments owner, such as the entire call, not only the usage
      // expression.
      this.documentRange_ = argumentsOwner.GetDocumentRange();
      this.message_ = SR.UseSafeResourceAccessor;
      // The severity is read once, so later changes to the setting do not reach this instance.
      this.severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
    }
    public IArgumentsOwner ArgumentsOwner {
      get { return argumentsOwner; }
    }

    public IExpression Usage {
      get { return usage; }
    }

    public ResourceFile ResourceFile {
      get { return resourceFile; }
    }

    public string ResourceName {
      get { return resourceName; }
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

    public override DocumentRange Range {
      get { return documentRange_; }
    }
  }
}
