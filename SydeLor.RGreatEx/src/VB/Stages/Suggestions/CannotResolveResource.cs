/*
 * Highlighting that marks a VB element as an unresolvable resource, spanning the element's
 * document range and showing the SR.CannotResolveResource text as both its tooltip and its
 * error-stripe tooltip. Its severity is looked up in the highlighting settings under the id
 * registered by the ConfigurableSeverityHighlighting attribute.
 */
using System.Drawing;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.Stages;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Common;

namespace SydeLor.RGreatEx.VB.Stages.Suggestions
{
    [ConfigurableSeverityHighlighting(SEVERITY_ID)]
    internal class CannotResolveResource : VBHighlightingBase, IHighlighting
    {
        internal const string SEVERITY_ID = "CannotResolveResource";
        private readonly DocumentRange documentRange_;
        private readonly string message_;
        private readonly Severity severity_;

        public CannotResolveResource(IElement argument)
        {
            // A null argument fails here before any field is set.
            Assertion.IsNotNull(argument, "argument");
            message_ = SR.CannotResolveResource;
            documentRange_ = argument.GetDocumentRange();
            // Severity is read once at construction, so a later settings change does not alter an
            // existing instance.
            severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
        }

        public override DocumentRange Range
        {
            get { return documentRange_; }
        }

        #region Implementation of IHighlighting

        public string SeverityId
        {
            get { return SEVERITY_ID; }
        }

        public string AttributeId
        {
            // Because this id is non-empty, the base process's AddHighlighting keeps this
            // highlighting unless its severity is DO_NOT_SHOW.
            get { return "ReSharper Error Highlighting"; }
        }

        public Color ColorOnStripe
        {
            get { return Color.Empty; }
        }

        public bool ShowToolTipInStatusBar
        {
            get { return true; }
        }

        public int NavigationOffsetPatch
        {
            get { return 0; }
        }

        public OverlapResolvePolicy OverlapResolvePolicy
        {
            get { return OverlapResolvePolicy.ERROR; }
        }

        public Severity Severity
        {
            get { return severity_; }
        }

        public string ToolTip
        {
            get { return message_; }
        }

        public string ErrorStripeToolTip
        {
            get { return ToolTip; }
        }

        #endregion
    }
}
