namespace SydeLor.RGreatEx.CSharp.Stages.Suggestions
{
    using System.Drawing;
    using JetBrains.ReSharper.Daemon;
    using JetBrains.ReSharper.Daemon.CSharp.Stages;
    using JetBrains.ReSharper.Editor;
    using JetBrains.ReSharper.Psi.Tree;
    using SydeLor.RGreatEx.Common;

    /// <summary>
    ///     Highlighting for unresolved resource references.
    /// </summary>
    [ConfigurableSeverityHighlighting(SEVERITY_ID)]
    internal class CannotResolveResource : CSharpHighlightingBase, IHighlighting
    {
        #region Constants

        /// <summary>
        /// Идентификатор typed highlighting.
        /// </summary>
        internal const string SEVERITY_ID = "CannotResolveResource";

        #endregion

        #region Fields

        /// <summary>
        /// The message_.
        /// </summary>
        private readonly string message_;

        /// <summary>
        /// Severity of the message.
        /// </summary>
        private readonly Severity severity_;

        /// <summary>
        /// Document range for this highlighting.
        /// </summary>
        private readonly DocumentRange documentRange_;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the CannotResolveResource class.
        /// </summary>
        /// <param name="argument">
        /// The argument.
        /// </param>
        public CannotResolveResource(IElement argument)
        {
            Assertion.IsNotNull(argument, "argument");

            this.message_ = SR.CannotResolveResource;
            // The range is captured at construction, so later edits to the document do not move
            // it.
            this.documentRange_ = argument.GetDocumentRange();

            // The severity is read once from the current settings. A settings change applies only
            // to highlightings created after it.
            this.severity_ = HighlightingSettingsManager.Instance.Settings.GetSeverity(this.SeverityId);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Range.
        /// </summary>
        public override DocumentRange Range
        {
            get
            {
                return this.documentRange_;
            }
        }

        #endregion

        #region Implemented Interfaces

        #region IHighlightingInfo

        /// <summary>
        /// Gets AttributeId.
        /// </summary>
        public string AttributeId
        {
            get
            {
                return "ReSharper Error Highlighting";
            }
        }

        /// <summary>
        /// Gets ColorOnStripe.
        /// </summary>
        public Color ColorOnStripe
        {
            get
            {
                // Color.Empty leaves the stripe colour to be taken from the severity or
                // attributes.
                return Color.Empty;
            }
        }

        /// <summary>
        /// Gets a value indicating whether ShowToolTipInStatusBar.
        /// </summary>
        public bool ShowToolTipInStatusBar
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region IHighlighting

        /// <summary>
        /// Gets NavigationOffsetPatch.
        /// </summary>
        public int NavigationOffsetPatch
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Gets OverlapResolvePolicy.
        /// </summary>
        public OverlapResolvePolicy OverlapResolvePolicy
        {
            get
            {
                return OverlapResolvePolicy.DEFAULT;
            }
        }

        /// <summary>
        /// Gets Severity.
        /// </summary>
        public Severity Severity
        {
            get
            {
                return this.severity_;
            }
        }

        /// <summary>
        /// Gets ToolTip.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return this.message_;
            }
        }

        /// <summary>
        /// Gets ErrorStripeToolTip.
        /// </summary>
        public string ErrorStripeToolTip
        {
            get
            {
                return this.ToolTip;
            }
        }

        /// <summary>
        /// Gets SeverityId.
        /// </summary>
        public string SeverityId
        {
            get
            {
                return SEVERITY_ID;
            }
        }

        #endregion

        #endregion
    }
}
