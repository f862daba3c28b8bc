/*
 * Offers a context action that replaces a string literal whose value is a newline sequence with
 * System.Environment.NewLine. The availability check runs under a read lock and stores the literal
 * it finds in a field. Execution reuses that stored literal under a write lock, replaces it, and
 * then optimizes the using directives of the file.
 */
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using JetBrains.ReSharper.Daemon;
using JetBrains.Application;
using System;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.ContextActions
{
    internal abstract class UseEnvironmentNewLine : OneItemContextActionBase
    {
        #region Constants

        public const string Name = "Use System.Environment.NewLine";

        public const string Description = "Use System.Environment.NewLine instead of \"\\n\", \"\\r\" or \"\\r\\n\" literal.";
        #endregion

        private IExpression stringLiteral;

        protected UseEnvironmentNewLine(IContextActionDataProvider provider)
            : base(provider)
        {
        }

        #region Overriden methods

        public override String Text
        {
            get { return SR.UseEnvironmentNewLine; }
        }

        /// <summary>
        /// Stores the literal under the caret in the field that ExecuteInternal reads later, so
        /// this check must run before execution. Without a literal, or with a constant or empty
        /// one, the action is unavailable.
        /// </summary>
        protected override Boolean IsAvailableInternal()
        {
            using (var cookie = ReadLockCookie.Create())
            {
                stringLiteral = GetSelectedString();

                if (stringLiteral != null)
                {
                    var service = PsiService.GetInstance(stringLiteral);

                    if (!service.IsConstantExpression(stringLiteral) && !service.IsEmptyString(stringLiteral))
                    {
                        var value = service.GetValueSafety(stringLiteral);

                        // The literal's value must occur inside Environment.NewLine. Where NewLine
                        // is "\r\n", the values "\r", "\n" and "\r\n" pass, while "\n\n" does not.
                        if (value != null)
                            return Environment.NewLine.Contains(value);
                    }
                }
            }
            return false;
        }

        private IExpression GetSelectedString()
        {
            return Provider.GetSelectedElement<ILiteralExpression>(true, true);
        }

        protected override void ExecuteInternal()
        {
            // Nothing happens if the availability check found no literal. The fully qualified name
            // is inserted, so the replacement needs no using directive, and unused usings can then
            // be removed.
            if (stringLiteral != null)
            {
                using (var cookie = WriteLockCookie.Create())
                {
                    var service = PsiService.GetInstance(stringLiteral);
                    var expression = service.CreateExpression(stringLiteral.GetPsiModule(), "System.Environment.NewLine");

                    if (expression != null)
                    {
                        expression = service.ReplaceElement(stringLiteral, expression);

                        // Optimizes using directives
                        if (expression != null)
                            PsiUtil.OptimizeUsings(expression, Provider.PsiFile);
                    }
                }
            }
        }

        #endregion
    }
}
