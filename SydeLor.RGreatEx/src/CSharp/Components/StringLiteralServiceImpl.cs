/*
 * Decides, for C# code, whether a string literal should be offered for localization, and rewrites
 * literals in place. IsLocalizebleString chains the checks: the node must be a literal the base
 * service accepts and must yield a value from GetValueSafety. It must also not sit in a constant
 * context such as an attribute, switch label, goto case or const declaration, and must not be
 * reported by IsNonLocalizableMember. GetNonLocalizableMemberInfo walks upward from the literal to
 * its argument, the owner of the argument list and the resolved parameters owner, then asks
 * LocalizableManager. The remaining methods read the literal's source text to tell verbatim @"..."
 * strings from regular ones.
 */
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.CSharp.Resolve;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.Util;
using JetBrains.ReSharper.Psi;
using SydeLor.RGreatEx.Components;
using JetBrains.ProjectModel;
using JetBrains.Shell.Progress;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.Components
{
    [LanguageSpecificImplementation("CSHARP", typeof (StringLiteralService))]
    class StringLiteralServiceImpl : StringLiteralService
    {
        public override PsiLanguageType LanguageType { get { return CSharpLanguageService.CSHARP; } }

        public override bool IsString(IExpression expression)
        {
            // Only literal nodes reach the base check, so a reference to a string constant or a
            // concatenation is never treated as a string here.
            return expression is ILiteralExpression && base.IsString(expression);
        }

        public override void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression, IProgressIndicator progressIndicator)
        {
            // The unchecked casts below rely on IsString having confirmed a literal, and they
            // require expression to be a C# expression node.
            if (IsString(stringLiteral))
            {
                ILiteralExpression stringLiteralExpression = (ILiteralExpression) stringLiteral;
                ICSharpExpression newExpression = (ICSharpExpression) expression;

                // The replacement runs inside a sub-indicator of weight 1, and the using block
                // disposes it even when nothing is replaced.
                using (new SubProgressIndicator(progressIndicator, 1))
                {
                    // stringLiteral is already known to be non-null here; IsValid skips a literal
                    // that is no longer valid, and a null replacement passes the cast above but is
                    // skipped here.
                    if (stringLiteral != null && stringLiteral.IsValid() && (expression != null))
                    {
                        stringLiteralExpression.ReplaceBy(newExpression);
                    }
                }
            }
        }

        public override bool IsLocalizebleString(IExpression stringLiteral)
        {
            // The && chain short-circuits, so the value and context lookups run only for literals;
            // for example "OK" inside [Description("OK")] fails at IsConstantExpression.
            return stringLiteral != null && IsString(stringLiteral) 
                   && GetValueSafety(stringLiteral) != null
                   && !IsConstantExpression(stringLiteral) && !IsNonLocalizableMember(stringLiteral);
        }

        public override bool IsConstantExpression(IExpression expression)
        {
            // For any non-null expression the answer comes only from its ancestors; for example
            // const string Name = "x"; finds an IConstantDeclaration and returns true. The base is
            // consulted only for null.
            if (expression != null)
                return ((expression.GetContainingElement<IAttribute>(true) != null)
                        || (expression.GetContainingElement<ISwitchLabelStatement>(true) != null)
                        || (expression.GetContainingElement<IGotoCaseStatement>(true) != null)
                        || (expression.GetContainingElement<ILocalConstantDeclaration>(true) != null)
                        || (expression.GetContainingElement<IConstantDeclaration>(true) != null));
            return base.IsConstantExpression(expression);
        }

        public override Pair<string, MemberInfo> GetNonLocalizableMemberInfo(IExpression expression, bool create)
        {
            // GetArgumentList and GetParametersOwner both return null for null input, so a failure
            // anywhere in this chain ends in the empty pair below.
            IArgument argument = GetArgument(expression);
            IArgumentsOwner argumentList = GetArgumentList(argument);
            IParametersOwner parametersOwner = GetParametersOwner(argumentList);
            if (parametersOwner != null)
            {
                Pair<string, MemberInfo> info = LocalizableManager.GetNonLocalizableElement(argument, argumentList, parametersOwner, create);
                // When create is set, a missing MemberInfo is replaced by one from
                // CreateMemberInfo, and the manager's pair is discarded.
                if (info.Second == null && create) return CreateMemberInfo(expression);
                return info;
            }
            return new Pair<string, MemberInfo>();
        }

        public override IArgumentsOwner GetArgumentList(IArgument argument)
        {
            if (argument != null)
            {
                // Only C# argument nodes are navigated; the parent of the argument list is the
                // node that owns the arguments, such as an invocation or object creation.
                if (argument is ICSharpArgumentNode)
                {
                    IArgumentListNode byArgument = ArgumentListNodeNavigator.GetByArgument((ICSharpArgumentNode)argument);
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
                // Four owner kinds can resolve to a target. An invocation resolves only when the
                // invoked part is a reference expression, so Foo("x") or a.Foo("x") work but
                // GetAction()("x") yields null.
                if (argumentsOwner is IInvocationExpression)
                {
                    IInvocationExpression invocationExpression = argumentsOwner as IInvocationExpression;
                    IReferenceExpression reference = invocationExpression.InvokedExpression as IReferenceExpression;
                    if (reference != null)
                    {
                        // The as cast yields null whenever the resolved element is not a
                        // parameters owner.
                        return GetDeclaredElement(reference.Reference) as IParametersOwner;
                    }
                }
                else if (argumentsOwner is IObjectCreationExpression)
                {
                    IObjectCreationExpression objectCreationExpression = argumentsOwner as IObjectCreationExpression;
                    IReference constructorReference = objectCreationExpression.ConstructorReference;
                    if (constructorReference != null)
                    {
                        return GetDeclaredElement(constructorReference) as IParametersOwner;
                    }
                }
                else if (argumentsOwner is IElementAccessExpression)
                {
                    IElementAccessExpression elementAccessExpression = argumentsOwner as IElementAccessExpression;
                    IReference reference = elementAccessExpression.Reference;
                    if (reference != null)
                    {
                        return GetDeclaredElement(reference) as IParametersOwner;
                    }
                }
                else if (argumentsOwner is IConstructorInitializer)
                {
                    IConstructorInitializer constructorInitializer = argumentsOwner as IConstructorInitializer;
                    IReference reference = constructorInitializer.Reference;
                    if (reference != null)
                    {
                        return GetDeclaredElement(reference) as IParametersOwner;
                    }
                }
            }
            return null;
        }

        public override int GetStringStartOffset(IExpression expression)
        {
            string text = expression.GetText();
            
            // Gives the offset of the first content character: @"abc" gives 2, skipping @ and the
            // quote, and "abc" gives 1. The expression must not be null.
            return text.StartsWith("@\"") ? 2 : 1;
        }

        public override StringKind GetStringKind(IExpression stringLiteral)
        {
            // Verbatim is tested first; a literal with no value from GetValueSafety fails both
            // tests and is Unknown.
            if (IsVerbatimString(stringLiteral))
                return StringKind.Verbatim;
            if (IsRegularString(stringLiteral))
                return StringKind.Regular;
            return StringKind.Unknown;
        }

        public override bool IsRegularString(IExpression stringLiteral)
        {
            string valueSafety = GetValueSafety(stringLiteral);
            if (valueSafety != null)
                return !stringLiteral.GetText().StartsWith('@'.ToString()) && !valueSafety.Contains('\0'.ToString());
            return false;
        }

        public override bool IsVerbatimString(IExpression stringLiteral)
        {
            string valueSafety = GetValueSafety(stringLiteral);
            if (valueSafety != null)
                return stringLiteral.GetText().StartsWith('@'.ToString());
            return false;
        }
    }
}
