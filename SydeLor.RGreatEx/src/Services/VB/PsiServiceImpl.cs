/*
 * Supplies the Visual Basic behaviour of PsiService, registered for the VBASIC language through
 * its attribute. Each override either handles a VB-specific tree shape or falls back to the base
 * class. Expressions and string literals are built as text and parsed by the module's VB element
 * factory, and multi-line text becomes a concatenation with vbCr, vbLf or vbCrLf. Argument
 * analysis walks from an argument to the node owning its list, then to the parameters owner, which
 * feeds the search for a non-localizable member. The region helpers match #Region directives by
 * name and find their ends.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.Psi.VB.Tree;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.i18n.XmlResource;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Services.PSI;
using StringUtil = SydeLor.RGreatEx.Utils.StringUtil;

namespace SydeLor.RGreatEx.Services.VB
{
    [LanguageSpecificImplementation("VBASIC", typeof(PsiService))]
    internal class PsiServiceImpl : PsiServiceImplBase
    {
        public override PsiLanguageType LanguageType
        {
            get
            {
                return VBLanguageService.VBASIC;
            }
        }

        /// <summary>
        /// The text, with args filled in, is parsed by the VB factory of the given module. Without
        /// a module there is no factory, so null is returned.
        /// </summary>
        public override IExpression CreateExpression(IPsiModule module, string expression, params object[] args)
        {
            if (module != null)
            {
                var vbFactory = VBElementFactory.GetInstance(module);
                return vbFactory.CreateExpression(expression, args);
            }

            return null;
        }

        /// <summary>
        /// Delegates to ResxFileUtil. A null file or key gives null without a lookup.
        /// </summary>
        public override object GetResourcePropertyAccessExpression(IProjectFile resourceFile, string key)
        {
            if (resourceFile != null && key != null)
                return ResxFileUtil.GetResourceProperty(resourceFile, key);
            else
                return null;
        }

        public override bool IsStaticProperty(IDeclaredElement element)
        {
            var p = element as IProperty;
            return p != null && p.IsStatic && this.IsProperty(p);
        }

        /// <summary>
        /// Accepts only non-indexed properties, that is, ones with no parameters. If a setter
        /// exists, its first parameter must be a plain value parameter and not a ParamArray, or the
        /// property is rejected. A property without a setter passes.
        /// </summary>
        public override bool IsProperty(IDeclaredElement element)
        {
            var property = element as IProperty;
            if (property != null && property.Parameters.Count == 0)
            {
                var setter = property.Setter;
                if (setter != null)
                {
                    var setterParameter = setter.Parameters[0];
                    if (setterParameter.Kind != ParameterKind.VALUE || setterParameter.IsParameterArray)
                        return false;
                }
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Finds the nearest enclosing assignment and returns its target. For any expression inside
        /// x = Foo("a"), the result is x. Outside an assignment the result is null.
        /// </summary>
        public override IExpression GetAssignmentLeftPart(IExpression expression)
        {
            if (expression != null)
            {
                var assignment = expression.GetContainingElement<IAssignmentStatement>(false);
                if (assignment != null)
                    return assignment.LValue;
            }

            return null;
        }

        public override IExpression GetResourceKeyByDeclaration(IProjectFile resourceFile, IDeclaredElement element)
        {
            if (resourceFile != null && element != null)
                return ResxFileUtil.GetResourceKeyByDeclaration(resourceFile, element);
            else
                return null;
        }

        /// <summary>
        /// Renders a member in VB call syntax around parmeterName. A method Show gives Show(p), and
        /// a constructor of Form gives Form(p). A property Text on Label gives Label.Text(p), while
        /// a property named Item, in any letter case, on List gives List(p). Other member kinds are
        /// left to the base class.
        /// </summary>
        public override string PrintMember(MemberInfo member, string parmeterName)
        {
            if (member == null)
                throw new ArgumentNullException("member");

            string result;
            switch (member.MemberKind)
            {
                case MemberKind.Constructor:
                    result = string.Format("{0}({1})", member.CLRTypeName.ShortName, parmeterName);
                    break;
                case MemberKind.Method:
                    result = string.Format("{0}({1})", member.ElementName, parmeterName);
                    break;
                case MemberKind.Property:
                    if (string.Equals(member.ElementName, "Item", StringComparison.InvariantCultureIgnoreCase))
                        result = string.Format("{0}({1})", member.CLRTypeName.ShortName, parmeterName);
                    else
                        result = string.Format("{0}.{1}({2})", member.CLRTypeName.ShortName, member.ElementName, parmeterName);
                    break;

                default:
                    result = base.PrintMember(member, parmeterName);
                    break;
            }

            return result;
        }

        /// <summary>
        /// A named argument (name:=value) carries its parameter name directly. Other arguments are
        /// resolved by the base class.
        /// </summary>
        public override string GetParameterName(IArgument argument, IArgumentsOwner argumentsOwner, IParametersOwner parametersOwner)
        {
            var namedArgument = argument as INamedArgument;
            return namedArgument != null ? namedArgument.ParameterName : base.GetParameterName(argument, argumentsOwner, parametersOwner);
        }

        public override IExpression GetArgumentValue(IArgument argument)
        {
            var expressionArgument = argument as IExpressionArgument;
            return expressionArgument != null ? expressionArgument.Expression : base.GetArgumentValue(argument);
        }

        /// <summary>
        /// Inside a local declaration, the expression counts as constant only if the declaration is
        /// Const. Elsewhere it counts as constant when it sits within an attribute, a Case, a GoTo
        /// statement or a constant declaration. A null expression goes to the base class.
        /// </summary>
        public override bool IsConstantExpression([CanBeNull] IExpression expression)
        {
            if (expression != null)
            {
                var localDeclaration = expression.GetContainingElement<ILocalDeclarationStatement>(true);
                if (localDeclaration == null)
                    return expression.GetContainingElement<IAttribute>(true) != null || expression.GetContainingElement<ICaseStatementNode>(true) != null     ||
                           expression.GetContainingElement<IGotoStatement>(true) != null || expression.GetContainingElement<IConstantDeclaration>(true) != null;
                else
                    return localDeclaration.Kind == LocalDeclarationKind.CONST;
            }
            return base.IsConstantExpression(expression);
        }

        /// <summary>
        /// Walks from the argument to its argument list owner and then to the parameters owner.
        /// With all three found, GetNonLocalizableElement does the lookup, carrying visited along.
        /// When no member comes back and create is set, a member info is built from the expression
        /// itself instead.
        /// </summary>
        protected override Pair<string, MemberInfo> GetNonLocalizableMemberInfo([CanBeNull] IExpression expression, bool create, [NotNull] HashSet<IParametersOwner> visited)
        {
            if (visited == null)
                throw new ArgumentNullException("visited");

            var argument = this.GetArgument(expression);
            var argumentsOwner = this.GetArgumentList(argument);
            var parentParameters = this.GetParametersOwner(argumentsOwner);

            if (parentParameters != null && argument != null && argumentsOwner != null)
            {
                var result = this.GetNonLocalizableElement(argument, argumentsOwner, parentParameters, create, visited);
                if (result.Second == null && create)
                    return CreateMemberInfo(expression);

                return result;
            }

            return base.GetNonLocalizableMemberInfo(expression, create, visited);
        }

        [CanBeNull]
        public override IArgumentsOwner GetArgumentList([CanBeNull] IArgument argument)
        {
            // For a VB argument node, the owner is the parent of the argument list that holds it.
            // Any other argument, or one with no list, goes to the base class.
            if (argument != null && argument is IVBArgumentNode)
            {
                var argumentList = ArgumentListNodeNavigator.GetByArgument((IVBArgumentNode)argument);
                if (argumentList != null)
                    return argumentList.Parent as IArgumentsOwner;
            }

            return base.GetArgumentList(argument);
        }

        [CanBeNull]
        public override IReference GetReference([CanBeNull] IElement element)
        {
            if (element != null)
            {
                // Only the nearest enclosing expression is inspected: an object creation yields
                // its constructor reference, and an index expression yields its own reference. If
                // that reference is null, or the expression is of another kind, the base class
                // decides.
                var parentExpression = element.GetContainingElement<IExpression>(true);

                IReference reference;
                if (parentExpression is IObjectCreationExpression)
                {
                    reference = ((IObjectCreationExpression)parentExpression).ConstructorReference;
                    if (reference != null)
                        return reference;
                }
                else if (parentExpression is IIndexExpression)
                {
                    reference = ((IIndexExpression)parentExpression).Reference;
                    if (reference != null)
                        return reference;
                }
            }

            return base.GetReference(element);
        }

        public override bool IsString([CanBeNull] IExpression expression)
        {
            // Narrows the base check to literal expressions, so a non-literal is rejected even
            // where the base would accept it.
            return expression is ILiteralExpression && base.IsString(expression);
        }

        public override IExpression CreateStringLiteral(IPsiModule module, string value)
        {
            // Quotes are doubled, VB's only escape, and the value wrapped in quotes, so the factory
            // parses it as one VB string literal.
            string expression = string.Format("\"{0}\"", StringLiteralConverter.EscapeToVerbatim(value));
            return this.CreateExpression(module, expression);
        }

        [NotNull]
        public override string CreateStringLiteral([CanBeNull] string text)
        {
            // Null or empty text goes straight to the base. Otherwise quotes are escaped first,
            // and text with any CR or LF becomes a concatenation instead of a single literal.
            if (!string.IsNullOrEmpty(text))
            {
                string value = StringLiteralConverter.EscapeToVerbatim(text);
                if (text.IndexOf('\r') >= 0 || text.IndexOf('\n') >= 0)
                    return ProcessMultiLine(value);

                return base.CreateStringLiteral(value);
            }

            return base.CreateStringLiteral(text);
        }

        [NotNull]
        private static string ProcessMultiLine([NotNull] string text)
        {
            var sb = new StringBuilder(text.Length);
            bool continueNeed = false;
            for (int index = 0; index < text.Length; index++)
            {
                char ch = text[index];
                switch (ch)
                {
                    case '\r':
                        var newLine = "vbCr";
                        // A CR directly followed by LF is consumed as one vbCrLf by also skipping
                        // the LF.
                        if (index + 1 < text.Length && text[index + 1] == '\n')
                        {
                            newLine = "vbCrLf";
                            index++;
                        }

                        // Text that starts with a line break begins with the constant itself and
                        // no opening quote. Adjacent constants join with " & " on the same line,
                        // while after text the open literal is closed first.
                        if (sb.Length == 0)
                            sb.Append(newLine);
                        else
                        {
                            if (continueNeed)
                                sb.Append(" & " + newLine);
                            else
                                sb.Append("\" & " + newLine);
                        }

                        continueNeed = true;
                        break;

                    case '\n':
                        // index == 0 plays the same role as the empty-builder test in the CR case,
                        // since every earlier character has already written output.
                        if (index == 0)
                            sb.Append("vbLf");
                        else
                        {
                            if (continueNeed)
                                sb.AppendFormat(" & vbLf");
                            else
                                sb.AppendFormat("\" & vbLf");
                        }

                        continueNeed = true;
                        break;

                    default:
                        // An opening quote is written only at the very start. After a run of
                        // constants, the line continuation and a new quote reopen the literal.
                        if (sb.Length == 0)
                            sb.Append('"');

                        if (continueNeed)
                        {
                            sb.AppendLine(" & _");
                            sb.Append('"');
                            continueNeed = false;
                        }

                        sb.Append(ch);
                        break;
                }
            }

            // When the text ends with a line break, the result already ends with a constant, so no
            // closing quote is added. For example, a followed by LF gives "a" & vbLf.
            if (!continueNeed)
                sb.Append('"');

            return sb.ToString();
        }

        /// <summary>
        /// True exactly when GetStartRegion finds a matching start.
        /// </summary>
        public override bool IsStartRegion(ITreeNode node, string[] regions)
        {
            return GetStartRegion(node, regions) != null;
        }

        /// <summary>
        /// Matches a #Region directive whose name, unescaped from its quoted form, equals any entry
        /// of regions after trimming, ignoring case. On a match the directive itself is returned.
        /// Other nodes, null or empty regions, and unmatched names go to the base class.
        /// </summary>
        public override IElement GetStartRegion(ITreeNode node, string[] regions)
        {
            var regionStart = node as IRegionPreprocessorDirectiveNode;
            if (regionStart != null)
            {
                if (regions != null && regions.Length > 0)
                {
                    var name = regionStart.RegionName.GetText();
                    name = StringLiteralConverter.UnescapeVerbatimLiteral(name, 1, 1);

                    foreach (string region in regions)
                    {
                        if (StringUtil.EqualsIgnoreCase(region.Trim(), name))
                            return regionStart;
                    }
                }
            }

            return base.GetStartRegion(node, regions);
        }

        /// <summary>
        /// A VB region directive links directly to its end directive. Other elements are left to
        /// the base class.
        /// </summary>
        public override IElement GetEndRegion(IElement startRegion)
        {
            if (startRegion is IRegionPreprocessorDirectiveNode)
                return ((IRegionPreprocessorDirectiveNode)startRegion).EndRegion;
            else
                return base.GetEndRegion(startRegion);
        }
    }
}
