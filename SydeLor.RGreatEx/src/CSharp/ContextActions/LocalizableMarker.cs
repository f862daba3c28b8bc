/*
 * Context action that offers to switch whether the member receiving a string argument is treated
 * as localizable or not. IsAvailableInternal checks the selected expression through the language's
 * StringLiteralService and LocalizableManager, and caches the expression and a caption in fields.
 * Text returns that cached caption, so it only has meaning after a successful availability check.
 * Executing the action only shows a message box.
 */
namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    using JetBrains.ProjectModel;
    using JetBrains.ReSharper.Daemon;
    using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
    using JetBrains.ReSharper.Psi;
    using JetBrains.ReSharper.Psi.Tree;
    using JetBrains.ReSharper.TextControl;
    using JetBrains.UI.Shell;
    using JetBrains.Util;

    using SydeLor.RGreatEx.Common;
    using SydeLor.RGreatEx.Components;
    using SydeLor.RGreatEx.Utils.Services;

    [ContextAction(Group = "C#", Name = "Mark as (non) localizable", Description = "Marks argument as (non) localizable.", Priority = 4)]
    internal class LocalizableMarker : OneItemContextActionBase
    {
        #region Fields

        /// <summary>
        /// Both fields are set by IsAvailableInternal; text stays null until a check succeeds and
        /// is left unchanged when a later check fails.
        /// </summary>
        private IExpression expression;
        private string text;

        #endregion

        #region Constructors and Destructors
        public LocalizableMarker([NotNull] ISolution solution, [NotNull] ITextControl textControl) : base(solution, textControl)
        {
        }

        #endregion

        #region Public Properties

        public override string Text
        {
            get
            {
                return text;
            }
        }

        #endregion

        #region Methods

        protected override bool IsAvailableInternal()
        {
            this.expression = Provider.GetSelectedElement<IExpression>(true, true);
            if (Assertion.IsAllNotNull(this.expression, this.Provider.Solution))
            {
                StringLiteralService literalService = LanguageSpecific.Instance.Get<StringLiteralService>(this.expression.Language);
                // Only a string expression that is passed as an argument qualifies, and the string
                // service is chosen by the expression's language.
                if (literalService.IsString(expression) && literalService.GetArgument(expression) != null)
                {
                    Pair<string, MemberInfo> nonLocalizableMemberInfo = literalService.GetNonLocalizableMemberInfo(expression, true);
                    LocalizableManager localizableManager = LocalizableManager.GetInstanse(this.Provider.Solution);
                    // The action needs a member and a non-empty name, and the member must not be
                    // on the LocalizableManager skip list.
                    if (nonLocalizableMemberInfo.Second != null 
                        && !string.IsNullOrEmpty(nonLocalizableMemberInfo.First)
                        && !localizableManager.IsSkipped(nonLocalizableMemberInfo.Second))
                    {
                        var mathodName =
                            ExpressionsService.GetInstance(expression).PrintMember(
                                nonLocalizableMemberInfo.Second, nonLocalizableMemberInfo.First);
                        // The caption offers the opposite of the current state: a member already
                        // marked non-localizable gets the mark-as-localizable text, and any other
                        // member gets mark-as-non-localizable.
                        if (localizableManager.IsNonLocalizable(nonLocalizableMemberInfo.Second))
                        {
                            text = SR.MarkAsLocalizableFormat(mathodName);
                        }
                        else
                        {
                            text = SR.MarkAsNonLocalizableFormat(mathodName);
                        }

                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Shows a message box with the SR.IsNotAvailableInTheLightVersion text; no marking is done
        /// here.
        /// </summary>
        protected override void ExecuteInternal()
        {
            WindowUtil.ShowMessageBox(
                SR.IsNotAvailableInTheLightVersion,
                "RGreatEx Light",
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
        #endregion
    }
}
