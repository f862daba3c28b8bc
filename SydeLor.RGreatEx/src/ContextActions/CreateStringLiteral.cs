/*
 * Provides a base for context actions that show a single bulb item, which is the action itself;
 * Execute passes the action's Text to the base Execute. The parameterised ExecuteInternal from
 * ContextActionBase forwards to a parameterless abstract one. CreateStringLiteral is available
 * when the selected range is valid and non-empty. Its PSI-phase ExecuteInternal does nothing, and
 * after the PSI transaction it replaces the selected text with a string literal built by the
 * language's PsiService.
 */
#region Using Directives

using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Psi;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;

#endregion

namespace SydeLor.RGreatEx.ContextActions
{
    /// <summary>The context action base.</summary>
    public abstract class OneItemContextActionBase : ContextActionBase, IBulbItem
    {
        #region Constructors and Destructors

        protected OneItemContextActionBase(IContextActionDataProvider provider) : base(provider)
        {
        }

        #endregion

        #region Properties

        public abstract string Text { get; }

        /// <summary>Gets the single bulb item, which is this action itself.</summary>
        public override IBulbItem[] Items
        {
            // A new one-element array is created on every read.
            get { return new IBulbItem[] {this}; }
        }

        #endregion

        #region Public methods

        public void Execute(ISolution solution, ITextControl textControl)
        {
            base.Execute(solution, textControl, Text);
        }

        #endregion

        #region Methods

        protected override void ExecuteInternal(params object[] param)
        {
            // The params are discarded, so subclasses only implement the parameterless overload.
            ExecuteInternal();
        }

        protected abstract void ExecuteInternal();

        #endregion
    } 

    internal abstract class CreateStringLiteral : OneItemContextActionBase
    {
        #region Constants and Fields

        public const string Description = "Creates string literal of selection text.";

        public const string Name = "Surround with \"\"";

        public const int Priority = 20;

        #endregion

        #region Constructors and Destructors

        protected CreateStringLiteral(IContextActionDataProvider provider) : base(provider)
        {
        }

        #endregion

        #region Properties

        public override string Text
        {
            get { return SR.CreateStringLiteral; }
        }

        #endregion

        #region Methods

        protected override bool IsAvailableInternal()
        {
            return IsValidRange(Provider.SelectedRange);
        }

        /// <summary>
        /// Left empty on purpose, because this action edits the document as plain text in
        /// ExecuteInternalPostPSITransaction rather than through the PSI tree.
        /// </summary>
        protected override void ExecuteInternal()
        {
        }

        /// <summary>
        /// The check is made on the text control's current selection, not on
        /// Provider.SelectedRange, because that current selection is the range that gets replaced.
        /// </summary>
        protected override object[] ExecuteInternalPostPSITransaction(params object[] data)
        {
            if (Provider.TextControl != null && Provider.TextControl.SelectionModel != null && IsValidRange(Provider.TextControl.SelectionModel.Range))
            {
                using (var cookie = Provider.Document.EnsureWritable())
                {
                    // If the document cannot be made writable, nothing is replaced, but the base
                    // method still runs.
                    if (cookie.EnsureWritableResult != EnsureWritableResult.FAILURE)
                    {
                        var text = Provider.TextControl.SelectionModel.GetSelectionText();
                        if (text != null)
                        {
                            var service = PsiService.GetInstance(Service.LanguageType);
                            Provider.Document.ReplaceText(Provider.TextControl.SelectionModel.Range, service.CreateStringLiteral(text));
                        }
                    }
                }
            }
            return base.ExecuteInternalPostPSITransaction(data);
        }

        /// <summary>
        /// A zero-length selection, such as a bare caret position, is rejected, so no empty literal
        /// is ever created.
        /// </summary>
        private static bool IsValidRange(TextRange range)
        {
            return range.IsValid() && !range.IsEmpty;
        }

        #endregion
    } 
}
