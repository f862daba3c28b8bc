/*
 * Highlighting for an invalid resource value, with its severity configurable under the id
 * InvalidResourceValue. The constructor captures the element's document range, the message shown
 * as the tooltip and the current severity setting; the properties only return these stored values.
 */
using System;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;

namespace SydeLor.RGreatEx.Stages.Highlightings {
  [ConfigurableSeverityHighlighting(SEVERITY_ID, OverlapResolve = OverlapResolveKind.WARNING)]
  class InvalidResourceValue : HighlightingBase {
    internal const string SEVERITY_ID = "InvalidResourceValue";
    readonly DocumentRange documentRange_;
    readonly string message_;
    readonly Severity severity_;

    public InvalidResourceValue(IElement element, string message) {
      if (element == null)
        throw new ArgumentNullException("element");
      message_ = message;
      documentRange_ = element.GetDocumentRange();
      // Read once here, so a severity changed later does not affect a highlighting that already
      // exists.
      severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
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
