/*
 * C# implementation of the language-neutral PSI service, registered for "CSHARP". It builds
 * expressions and string literals through the C# element factory, reads argument values,
 * references and assignment targets from the C# tree, tells verbatim strings from regular ones,
 * and finds #region nodes by name. Each override handles the C# node types it recognises and
 * otherwise defers to the base implementation. Most checks return null or false for null input;
 * PrintMember and GetNonLocalizableMemberInfo throw ArgumentNullException instead.
 */
using System;

using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.CSharp.Util;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

using SydeLor.Annotations;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.i18n.XmlResource;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.Services.CSharp
{
  [LanguageSpecificImplementation("CSHARP", typeof(PsiService))]
  internal class PsiServiceImpl : PsiServiceImplBase
  {
    public override PsiLanguageType LanguageType
    {
      get
      {
        return CSharpLanguageService.CSHARP;
      }
    }

    public override IExpression CreateExpression(IPsiModule module, string expression, params object[] args)
    {
      // Without a module there is no factory to parse with, so null is returned.
      if (module != null)
      {
        CSharpElementFactory factory = CSharpElementFactory.GetInstance(module);
        return factory.CreateExpression(expression, args);
      }

      return null;
    }

    public override object GetResourcePropertyAccessExpression(IProjectFile resourceFile, string key)
    {
      if (resourceFile != null && key != null)
        return resourceFile.GetResourceProperty(key);

      return null;
    }

    public override bool IsStaticProperty(IDeclaredElement element)
    {
      // Only a static property counts; a static field gives false.
      var property = element as IProperty;
      return property != null && property.IsStatic && IsProperty(property);
    }

    public override bool IsProperty(IDeclaredElement element)
    {
      return CSharpDeclaredElementUtil.IsProperty(element);
    }

    public override IExpression GetAssignmentLeftPart(IExpression expression)
    {
      if (expression != null)
      {
        // An expression anywhere inside an assignment, on either side, yields that assignment's
        // destination; for x = Foo("a") starting at "a", the result is x.
        IAssignmentExpression assignment = expression.GetContainingElement<IAssignmentExpression>(false);
        if (assignment != null)
          return assignment.Dest;
      }

      return null;
    }

    public override IExpression GetResourceKeyByDeclaration(IProjectFile resourceFile, IDeclaredElement element)
    {
      if (resourceFile != null && element != null)
        return resourceFile.GetResourceKeyByDeclaration(element);

      return null;
    }

    public override string PrintMember(MemberInfo member, string parmeterName)
    {
      if (member == null)
        throw new ArgumentNullException("member");

      string result;
      // Examples with parameter name "text": constructor of Foo gives Foo(text), method Bar gives
      // Bar(text), indexer Item on Foo gives Foo[text], and property Baz on Foo gives
      // Foo.Baz[text].
      switch (member.MemberKind)
      {
        case MemberKind.Constructor:
          result = string.Format("{0}({1})", member.CLRTypeName.ShortName, parmeterName);
          break;
        case MemberKind.Method:
          result = string.Format("{0}({1})", member.ElementName, parmeterName);
          break;
        case MemberKind.Property:
          // A property named "Item" is treated as the default indexer, so the member name is left
          // out.
          result = "Item".Equals(member.ElementName) ? string.Format("{0}[{1}]", member.CLRTypeName.ShortName, parmeterName) : string.Format("{0}.{1}[{2}]", member.CLRTypeName.ShortName, member.ElementName, parmeterName);
          break;
        default:
          result = base.PrintMember(member, parmeterName);
          break;
      }
      return result;
    }

    public override IExpression GetArgumentValue(IArgument argument)
    {
      if (argument is ICSharpArgument)
        return ((ICSharpArgument) argument).Value;

      return base.GetArgumentValue(argument);
    }

    public override bool IsConstantExpression([CanBeNull] IExpression expression)
    {
      if (expression != null)
      {
        // These are contexts where C# requires a compile-time constant: attribute, case label,
        // goto case, local const and const declaration. A resource lookup cannot stand there, so
        // the expression counts as constant.
        return expression.GetContainingElement<IAttribute>(true) != null || expression.GetContainingElement<ISwitchLabelStatement>(true) != null || expression.GetContainingElement<IGotoCaseStatement>(true) != null || expression.GetContainingElement<ILocalConstantDeclaration>(true) != null || expression.GetContainingElement<IConstantDeclaration>(true) != null;
      }

      return base.IsConstantExpression(expression);
    }

    protected override Pair<string, MemberInfo> GetNonLocalizableMemberInfo([CanBeNull] IExpression expression, bool create, [NotNull] HashSet<IParametersOwner> visited)
    {
      if (visited == null)
        throw new ArgumentNullException("visited");

      IArgument argument = GetArgument(expression);
      IArgumentsOwner argumentList = GetArgumentList(argument);
      var parametersOwner = GetParametersOwner(argumentList);

      if (parametersOwner != null && argument != null && argumentList != null)
      {
        var nonLocalizableElement = GetNonLocalizableElement(argument, argumentList, parametersOwner, create, visited);
        // If create was asked for and no member was found, a member info is built from the
        // expression itself.
        if (nonLocalizableElement.Second == null && create)
          return CreateMemberInfo(expression);

        return nonLocalizableElement;
      }

      return base.GetNonLocalizableMemberInfo(expression, create, visited);
    }


    [CanBeNull]
    public override IReference GetReference([CanBeNull] IElement element)
    {
      // The reference of the enclosing expression: a call's invoked name, a name, a creation's
      // constructor or an indexer.
      var expression = element == null ? null : element.GetContainingElement<IExpression>(true);
      // A call is unwrapped to its invoked expression, so foo.Bar(x) yields the reference of
      // foo.Bar.
      if (expression is IInvocationExpression)
        expression = ((IInvocationExpression) expression).InvokedExpression;
      if (expression is IReferenceExpression)
        return ((IReferenceExpression) expression).Reference;
      if (expression is IObjectCreationExpression)
        return ((IObjectCreationExpression) expression).ConstructorReference;
      if (expression is IElementAccessExpression)
        return ((IElementAccessExpression) expression).Reference;

      return base.GetReference(element);
    }

    [CanBeNull]
    public override IArgumentsOwner GetArgumentList([CanBeNull] IArgument argument)
    {
      if (argument != null && argument is ICSharpArgumentNode)
      {
        // The argument's list node is found first; its parent is the call, creation or indexer
        // that owns the arguments.
        IArgumentListNode node = ArgumentListNodeNavigator.GetByArgument((ICSharpArgumentNode) argument);
        if (node != null)
          return node.Parent as IArgumentsOwner;
      }

      return base.GetArgumentList(argument);
    }

    public override string CreateStringLiteral(string text)
    {
      // The base implementation handles null and empty text.
      if (string.IsNullOrEmpty(text))
        return base.CreateStringLiteral(text);

      // Text with CR or LF becomes a verbatim literal. The line breaks stay literal inside @"...",
      // and verbatim escaping is applied to the rest.
      if (text != null && (text.Contains("\r") || text.Contains("\n")))
        return string.Format("@\"{0}\"", StringLiteralConverter.EscapeToVerbatim(text));

      return base.CreateStringLiteral(StringLiteralConverter.EscapeToRegular(text));
    }

    public override IExpression CreateStringLiteral(IPsiModule module, string value)
    {
      // Unlike the string-returning overload, this always produces a regular literal, even when
      // the value spans lines.
      string text = string.Format("\"{0}\"", StringLiteralConverter.EscapeToRegular(value));
      return CreateExpression(module, text);
    }

    public override bool IsString([CanBeNull] IExpression expression)
    {
      return expression is ILiteralExpression && base.IsString(expression);
    }

    public override int GetStringStartOffset([CanBeNull] IExpression expression)
    {
      if (expression != null)
      {
        // A verbatim literal's content starts after the two characters @".
        if (IsVerbatimString(expression))
          return 2;
      }

      return base.GetStringStartOffset(expression);
    }

    public override StringKind GetStringKind([CanBeNull] IExpression stringLiteral)
    {
      if (IsVerbatimString(stringLiteral))
        return StringKind.Verbatim;

      if (IsRegularString(stringLiteral))
        return StringKind.Regular;

      return StringKind.Unknown;
    }

    public override bool IsRegularString([CanBeNull] IExpression stringLiteral)
    {
      if (!IsVerbatimString(stringLiteral))
      {
        // Regular means non-verbatim, with a readable value that contains no NUL character.
        string value = GetValueSafety(stringLiteral);
        if (value != null)
          return value.IndexOf('\0') < 0;
      }

      return false;
    }

    public override bool IsVerbatimString([CanBeNull] IExpression stringLiteral)
    {
      // Verbatim only when the literal's source text begins with @.
      return stringLiteral != null && IsString(stringLiteral) && GetValueSafety(stringLiteral) != null && stringLiteral.GetText().IndexOf('@') == 0;
    }

    public override bool IsStartRegion(ITreeNode node, string[] regions)
    {
      return GetStartRegion(node, regions) != null;
    }

    public override IElement GetStartRegion(ITreeNode node, string[] regions)
    {
      var region = node as IStartRegionNode;
      if (region != null)
      {
        // Each configured name is trimmed and compared without case to the region's untrimmed
        // name. A null or empty list falls through to the base implementation.
        if (regions != null && regions.Length > 0)
        {
          string name = region.Name;
          foreach (string item in regions)
          {
            if (item.Trim().EqualsIgnoreCase(name))
              return region;
          }
        }
      }

      return base.GetStartRegion(node, regions);
    }

    public override IElement GetEndRegion(IElement startRegion)
    {
      // Non-C# start nodes are left to the base implementation.
      if (startRegion is IStartRegionNode)
        return ((IStartRegionNode) startRegion).EndRegion;

      return base.GetEndRegion(startRegion);
    }
  }
}
