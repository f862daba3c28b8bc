/*
 * Replaces an empty string literal with a reference to the empty-string field, spelled in keyword
 * form or as the full class name depending on the UseKeywordsWherePossible option.
 * IsAvailableInternal stores the selected expression for ExecuteInternal. ExecuteInternal builds
 * the replacement in the literal's module, swaps it into the tree under a write lock and optimizes
 * usings around the result.
 */
using System;
using JetBrains.Application;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;
using SR = SydeLor.RGreatEx.Resources.SR;

namespace SydeLor.RGreatEx.ContextActions
{
    internal abstract class UseStringEmpty : OneItemContextActionBase
    {
        public const string Description = "Use System.String.Empty instead of \"\" literal.";
        public const string Name = "Use System.String.Empty";
        private const string UsedClassName = "System.String.Empty";
        private const string UsedKeyWord = "string.Empty";

        private IExpression stringLiteral;

        protected UseStringEmpty(IContextActionDataProvider provider)
            : base(provider)
        {
        }

        public override string Text
        {
            get { return SR.UseStringEmptyFormat(GetExperssion()); }
        }

        protected override bool IsAvailableInternal()
        {
            using (JetBrains.Application.ReadLockCookie.Create())
            {
                stringLiteral = GetSelectedString();
                if (stringLiteral != null)
                {
                    var psiService = PsiService.GetInstance(stringLiteral);
                    // Literals inside constant expressions are left alone, since a field reference
                    // cannot take part in a constant expression.
                    return !psiService.IsConstantExpression(stringLiteral) && psiService.IsEmptyString(stringLiteral);
                }
                return false;
            }
        }

        protected IExpression GetSelectedString()
        {
            return Provider.GetSelectedElement<IExpression>(true, true);
        }

        protected override void ExecuteInternal()
        {
            using (JetBrains.Application.WriteLockCookie.Create())
            {
                var psiService = PsiService.GetInstance(stringLiteral);
                IExpression newExpression = psiService.CreateExpression(stringLiteral.GetPsiModule(), GetExperssion());
                if (newExpression != null)
                {
                    // Usings are optimized around the node ReplaceElement returns, and only when
                    // that node is not null.
                    newExpression = psiService.ReplaceElement(stringLiteral, newExpression);
                    if (newExpression != null)
                        PsiUtil.OptimizeUsings(newExpression, Provider.PsiFile);
                }
            }
        }

        /// <summary>
        /// The option is read on each call, so both the caption and the inserted text follow its
        /// current value.
        /// </summary>
        private static string GetExperssion()
        {
            if (Options.Languages.CommonOptions.Instance.UseKeywordsWherePossible)
                return UsedKeyWord;
            return UsedClassName;
        }
    }
}
