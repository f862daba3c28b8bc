/*
 * Offers to swap the receiver and the single argument of a selected method call, turning
 * left.Equals(right) into right.Equals(left). IsAvailableInternal allows this only for a qualified
 * call with exactly one valid argument whose type and the qualifier's type are each implicitly
 * convertible to the other, and on success it stores the menu caption in text. ExecuteInternal
 * fetches the selected invocation again and builds a replacement from a template that keeps the
 * method name and any explicit type arguments. It then swaps the call node for the replacement
 * under a write lock.
 */
#region Using Directives

using JetBrains.Application;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.ContextActions;

#endregion

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [ContextAction(Group = "C#", Name = "Flip an invocation expression", Description = "Flips the current invocation expression e.g. left.Equals(right) to right.Equals(left).", Priority = 15)]
    internal class FlipInvocationAction : OneItemContextAction
    {
        #region Constants and Fields

        /// <summary>
        /// $0 and $1 are left for CreateExpression to fill, while {0} and {1} are filled by
        /// string.Format; for example, the name Equals and the type argument list &lt;int&gt; give
        /// "$0.Equals&lt;int&gt;($1)".
        /// </summary>
        private const string GenericInvokeExpression = "$0.{0}{1}($1)";
        private const string InvokeExpression = "$0.{0}($1)";
        /// <summary>
        /// Caption shown for the action; it is only assigned by IsAvailableInternal, so Text
        /// returns null until an availability check has succeeded.
        /// </summary>
        private string text;

        #endregion

        #region Constructors and Destructors

        public FlipInvocationAction(ICSharpContextActionDataProvider provider) : base(provider)
        {
        }

        #endregion

        #region Properties

        public override string Text
        {
            get { return text; }
        }

        #endregion

        #region Methods

        protected override bool IsAvailableInternal()
        {
            var innocationExpression = Provider.GetSelectedElement<IInvocationExpression>(true, false);
            if (innocationExpression != null)
            {
                var innocationExpressionNode = innocationExpression.ToTreeNode();
                // Exactly one argument is required, because only a single argument can trade
                // places with the receiver.
                if (innocationExpressionNode.Arguments.Count == 1)
                {
                    var argument = innocationExpressionNode.Arguments[0];
                    var value = argument.Value;
                    if (value != null && value.IsValid())
                    {
                        var argumentType = value.Type();
                        var referenceExpression = innocationExpression.InvokedExpression as IReferenceExpression;
                        // An unqualified call such as Equals(x) has no receiver to move into the
                        // argument position, so it is rejected.
                        if (referenceExpression != null && referenceExpression.IsValid() && referenceExpression.QualifierExpression != null)
                        {
                            var qualifierType = referenceExpression.QualifierExpression.Type();
                            // Argument types are checked in both directions: string with string
                            // passes, but object with string fails, since string converts
                            // implicitly to object but not the reverse.
                            if (IsValidTypes(qualifierType, argumentType, innocationExpressionNode.Language))
                            {
                                var referenceExpressionNode = referenceExpression.ToTreeNode();
                                if (referenceExpressionNode != null)
                                {
                                    var identifier = referenceExpressionNode.NameIdentifier;
                                    if (identifier != null)
                                    {
                                        // For a call to Equals, this yields the caption "Flip
                                        // '.Equals()'".
                                        text = string.Format("Flip '.{0}()'", identifier.GetText());
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        protected override void ExecuteInternal()
        {
            // The selection is read again here; ExecuteInternal does not reuse any node found by
            // IsAvailableInternal.
            var innocationExpression = Provider.GetSelectedElement<IInvocationExpression>(true, false);
            if (innocationExpression != null)
            {
                var innocationExpressionNode = innocationExpression.ToTreeNode();
                if (innocationExpressionNode.Arguments.Count == 1)
                {
                    var value = innocationExpressionNode.Arguments[0].Value;
                    if (value != null && value.IsValid())
                    {
                        var referenceExpression = innocationExpression.InvokedExpression as IReferenceExpression;
                        if (referenceExpression != null && referenceExpression.IsValid())
                        {
                            var referenceExpressionNode = referenceExpression.ToTreeNode();
                            // When the call names explicit type arguments, the generic template
                            // keeps their text so the flipped call resolves to the same overload.
                            var expression = referenceExpressionNode.TypeArgumentsNumber > 0
                                ? string.Format(GenericInvokeExpression, referenceExpressionNode.NameIdentifier.GetText(), referenceExpressionNode.TypeArgumentList.GetText())
                                : string.Format(InvokeExpression, referenceExpressionNode.NameIdentifier.GetText());

                            // The extra arguments fill $0 and $1 in order, so the former argument
                            // becomes the receiver and the former qualifier becomes the argument.
                            var replaceExpression = Provider.ElementFactory.CreateExpression(expression, value, referenceExpression.QualifierExpression);
                            if (replaceExpression != null)
                            {
                                // The PSI tree is only changed while the write lock cookie is
                                // held; disposing the cookie releases it.
                                using (WriteLockCookie.Create())
                                {
                                    innocationExpression.ReplaceBy(replaceExpression);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Both types must be resolved, and each must be implicitly convertible to the other in the
        /// given language.
        /// </summary>
        private static bool IsValidTypes(IType refType, IType type, PsiLanguageType language)
        {
            return refType.IsResolved && type.IsResolved && refType.IsImplicitlyConvertibleTo(type, language) && type.IsImplicitlyConvertibleTo(refType, language);
        }

        #endregion
    }
}
