/*
 * Toggles whether the member that takes the selected string expression as an argument is recorded
 * as non-localizable in the solution's LocalizableManager. IsAvailableInternal finds the string,
 * resolves the member through PsiService and picks the caption from the member's current state.
 * ExecuteInternal reuses the stored expression, flips the recorded state and refreshes
 * highlightings.
 */
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;
using SR = SydeLor.RGreatEx.Resources.SR;

namespace SydeLor.RGreatEx.ContextActions
{
    internal abstract class MarkAsLocalizable : OneItemContextActionBase
    {
        /// <summary>
        /// Set by IsAvailableInternal and read by ExecuteInternal, so availability must be checked
        /// before execution.
        /// </summary>
        private IExpression expression;
        private string text;

        protected MarkAsLocalizable(IContextActionDataProvider provider)
            : base(provider)
        {
        }

        public override string Text { get { return text; } }

        protected override bool IsAvailableInternal()
        {
            expression = Provider.GetSelectedElement<IExpression>(true, true);
            if (expression != null && Provider.Solution != null)
            {
                var psiService = PsiService.GetInstance(expression);
                if (psiService.IsString(expression) && psiService.GetArgument(expression) != null)
                {
                    Pair<string, MemberInfo> memberInfo = psiService.GetNonLocalizableMemberInfo(expression, true);
                    var manager = LocalizableManager.GetInstanse(Provider.Solution);
                    // Requires a resolved member with a non-empty name that the manager does not
                    // skip.
                    if (memberInfo.Second != null && !string.IsNullOrEmpty(memberInfo.First) && !manager.IsSkipped(memberInfo.Second))
                    {
                        string methodName = psiService.PrintMember(memberInfo.Second, memberInfo.First);

                        // The caption mirrors the toggle: a member already recorded as
                        // non-localizable is offered to be marked localizable, and any other
                        // member is offered to be marked non-localizable.
                        if (manager.IsNonLocalizable(memberInfo.Second))
                            text = SR.MarkAsLocalizableFormat(methodName);
                        else
                            text = SR.MarkAsNonLocalizableFormat(methodName);

                        return !string.IsNullOrEmpty(text);
                    }
                }
            }
            return false;
        }

        protected override void ExecuteInternal()
        {
            using (JetBrains.Application.ReadLockCookie.Create())
            {
                var psiService = PsiService.GetInstance(expression);
                var memberInfo = psiService.GetNonLocalizableMemberInfo(expression, true);
                if (memberInfo.Second != null)
                {
                    var manager = LocalizableManager.GetInstanse(Provider.Solution);
                    if (manager.IsNonLocalizable(memberInfo.Second))
                        manager.RemoveElementInfo(memberInfo.Second);
                    else
                        manager.AddNonLocalizableElementInfo(memberInfo.Second);
                    // Highlightings are refreshed so the changed setting shows at once.
                    PsiUtil.RefreshHighlightings();
                }
            }
        }
    }
}
