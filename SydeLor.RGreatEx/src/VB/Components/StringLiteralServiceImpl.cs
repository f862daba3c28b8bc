/*
 * Does the same work for VB code, registered under "VBASIC": a literal check, a value check, a
 * constant-context check and a non-localizable member check decide whether a literal is
 * localizable. Constant detection differs from C#. Inside a local declaration statement the answer
 * depends only on whether that declaration is Const. Otherwise the code looks for an enclosing
 * attribute, case statement, goto statement or constant declaration. Argument owners resolve to a
 * parameters owner only for object creation and index expressions.
 */
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.ReSharper.Psi.VB.Resolve;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.Util;
using JetBrains.ReSharper.Psi;
using SydeLor.RGreatEx.Components;
using JetBrains.ProjectModel;
using JetBrains.Shell.Progress;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.VB.Components
{
    [LanguageSpecificImplementation("VBASIC", typeof (StringLiteralService))]
    class StringLiteralServiceImpl : StringLiteralService
    {
        public override PsiLanguageType LanguageType { get { return VBLanguageService.VBASIC; } }

        public override bool IsString(IExpression expression)
        {
            return expression is ILiteralExpression && base.IsString(expression);
        }

        public override void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression, IProgressIndicator progressIndicator)
        {
            if (IsString(stringLiteral))
            {
                ILiteralExpression stringLiteralExpression = (ILiteralExpression) stringLiteral;
                // expression must be a VB expression node, since this cast is unchecked; a null
                // one passes the cast and is skipped below.
                IVBExpression newExpression = (IVBExpression) expression;

                using (new SubProgressIndicator(progressIndicator, 1))
                {
                    if (stringLiteral != null && stringLiteral.IsValid() && (expression != null))
                    {
                        stringLiteralExpression.ReplaceBy(newExpression);
                    }
                }
            }
        }

        public override bool IsLocalizebleString(IExpression stringLiteral)
        {
            // For example, Dim s As String = "Hi" can stay localizable, while a local Const s =
            // "Hi" is rejected by IsConstantExpression.
            return stringLiteral != null && IsString(stringLiteral) 
                   && GetValueSafety(stringLiteral) != null 
                   && !IsConstantExpression(stringLiteral) && !IsNonLocalizableMember(stringLiteral);
        }

        public override bool IsConstantExpression(IExpression expression)
        {
            if (expression != null)
            {
                // An enclosing local declaration settles the answer on its own, so the attribute,
                // case and goto checks run only for literals outside one.
                ILocalDeclarationStatement container = expression.GetContainingElement<ILocalDeclarationStatement>(true);
                if (container == null)
                    return ((expression.GetContainingElement<IAttribute>(true) != null)
                        || (expression.GetContainingElement<ICaseStatementNode>(true) != null)
                        || (expression.GetContainingElement<IGotoStatement>(true) != null)
                        || (expression.GetContainingElement<IConstantDeclaration>(true) != null));
                // Dim s = "x" yields false here, and a local Const s = "x" yields true.
                return container.Kind == LocalDeclarationKind.Const;
            }
            return base.IsConstantExpression(expression);
        }

        public override Pair<string, MemberInfo> GetNonLocalizableMemberInfo(IExpression expression, bool create)
        {
            IArgument argument = GetArgument(expression);
            IArgumentsOwner argumentList = GetArgumentList(argument);
            IParametersOwner parametersOwner = GetParametersOwner(argumentList);
            if (parametersOwner != null)
            {
                Pair<string, MemberInfo> info = LocalizableManager.GetNonLocalizableElement(argument, argumentList, parametersOwner, create);
                // When create is set, a missing MemberInfo is built by CreateMemberInfo instead of
                // returning the manager's pair.
                if (info.Second == null && create) return CreateMemberInfo(expression);
                return info;
            }
            return new Pair<string, MemberInfo>();
        }

        public override IArgumentsOwner GetArgumentList(IArgument argument)
        {
            if (argument != null)
            {
                // Only VB argument nodes are navigated; any other IArgument yields null.
                if (argument is IVBArgumentNode)
                {
                    IArgumentListNode byArgument = ArgumentListNodeNavigator.GetByArgument((IVBArgumentNode)argument);
                    if (byArgument != null)
                    {
                        return byArgument.Parent as IArgumentsOwner;
                    }
                }
            }
            return null;
        }

        public override IParametersOwner GetParametersOwner(IArgumentsOwner argumentsOwner)
        {
            if (argumentsOwner != null)
            {
                // Only object creation and index expressions resolve here; every other owner
                // yields null, so GetNonLocalizableMemberInfo returns the empty pair for them.
                if (argumentsOwner is IObjectCreationExpression)
                {
                    IObjectCreationExpression objectCreationExpression = argumentsOwner as IObjectCreationExpression;
                    IReference constructorReference = objectCreationExpression.ConstructorReference;
                    if (constructorReference != null)
                    {
                        // The as cast yields null when the constructor reference resolves to
                        // something that is not a parameters owner.
                        return GetDeclaredElement(constructorReference) as IParametersOwner;
                    }
                }
                else if (argumentsOwner is IIndexExpression)
                {
                    IIndexExpression indexExpression = argumentsOwner as IIndexExpression;
                    IReference reference = indexExpression.Reference;
                    if (reference != null)
                    {
                        return GetDeclaredElement(reference) as IParametersOwner;
                    }
                }
            }
            return null;
        }
    }
}
