/*
 * A VB highlighting that captures an element's document range, the
 * SR.UseMoreSafetyResourceAccessor message and the configured severity once, in its constructor,
 * and then serves them through fixed highlighting properties.
 */
using System.Drawing;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.VB.Stages;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Resources;
using JetBrains.ReSharper.Psi.VB.Tree;

namespace SydeLor.RGreatEx.VB.Stages.Suggestions
{
    [ConfigurableSeverityHighlighting(SEVERITY_ID)]
    class UseMoreSafetyResourceAccessor : VBHighlightingBase, IHighlighting
    {
        internal const string SEVERITY_ID = "UseMoreSafetyResourceAccessor";
        private readonly string message_;
        private readonly Severity severity_;
        private readonly DocumentRange documentRange_;
        
        public UseMoreSafetyResourceAccessor(IElement element)
        {
            Assertion.IsNotNull(element, "element");
            
            message_ = SR.UseMoreSafetyResourceAccessor;
            
            documentRange_ = element.GetDocumentRange();
            
            // SeverityId returns the constant, so this lookup needs no other field set first; the
            // severity is read once, and a later settings change does not affect an existing
            // instance.
            severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(SeverityId);
        }
        
        public override DocumentRange Range { get { return documentRange_; } }
        
        public string AttributeId { get { return "ReSharper Warning"; } }
        
        public Color ColorOnStripe { get { return Color.Empty; } }
        
        public bool ShowToolTipInStatusBar { get { return true; } }
        
        public int NavigationOffsetPatch { get { return 0; } }
        
        public OverlapResolvePolicy OverlapResolvePolicy { get { return OverlapResolvePolicy.WARNING; } }
        
        public Severity Severity { get { return severity_; } }
        
        public string ToolTip { get { return message_; } }
        
        /// <summary>
        /// The error-stripe tooltip reuses the same message as the editor tooltip.
        /// </summary>
        public string ErrorStripeToolTip { get { return ToolTip; } }
        
        public string SeverityId { get { return SEVERITY_ID; } }
    }
}
