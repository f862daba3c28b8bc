/*
 * Implements the C# side of the expression service, which the attribute registers for the "CSHARP"
 * language. It builds PSI expressions from source text through the solution's C# element factory
 * and hands resource-file lookups to ResxFileUtil. It also tests whether a declared element is a
 * property and finds the assignment target around a literal. Finally, it formats a member as a
 * short call or indexer text, with a caller-given parameter name in the argument slot.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.CSharp.Util;
using JetBrains.ReSharper.Psi.Tree;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.i18n.XmlResource;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.Components
{
  [LanguageSpecificImplementation("CSHARP", typeof(ExpressionsService))]
  internal class ExpressionsServiceImpl : ExpressionsService
  {
    public override PsiLanguageType LanguageType
    {
      get { return CSharpLanguageService.CSHARP; }
    }

    /// <summary>
    /// The text and its args are parsed by the solution's C# element factory.
    /// CreateStringExpression builds its literals through this method as well.
    /// </summary>
    public override IExpression CreateExpression(ISolution solution, string expression, params object[] args)
    {
      var elementFactory = CSharpElementFactory.GetInstance(solution);
      var result = elementFactory.CreateExpression(expression, args);
      return result;
    }

    public override object GetResourcePropertyAccessExpression(ISolution solution, IProjectFile resourceFile, string key)
    {
      var result = ResxFileUtil.GetResourceProperty(resourceFile, key);
      return result;
    }

    /// <summary>
    /// Accepts only a static property that is also recognised as a property. Any other input
    /// gives false.
    /// </summary>
    public override bool IsStaticProperty(IDeclaredElement typeMemberDeclaration)
    {
      var property = typeMemberDeclaration as IProperty;
      return property != null && property.IsStatic && IsProperty(property);
    }

    public override bool IsProperty(IDeclaredElement declaredElement)
    {
      return CSharpDeclaredElementUtil.IsProperty(declaredElement);
    }

    public override IExpression GetAssignmentLeftValue(IExpression stringLiteral)
    {
      // Finds the nearest enclosing assignment and returns its left side, whether the literal sits
      // on the left or the right. A literal outside any assignment gives null.
      var assignmentExpression = ((IElement)stringLiteral).GetContainingElement<IAssignmentExpression>(false);
      if (assignmentExpression != null)
        return assignmentExpression.Dest;
      return null;
    }

    public override IExpression GetResourceKeyByDeclaration(IProjectFile resourceFile, IDeclaredElement declaredElement)
    {
      var result = ResxFileUtil.GetResourceKeyByDeclaration(resourceFile, declaredElement);
      return result;
    }

    public override IExpression CreateStringExpression(ISolution solution, string value)
    {
      // The value is escaped for a regular, non-verbatim literal and then wrapped in quotes, so
      // the parser sees one string token. For example, the text a"b becomes "a\"b".
      var s = String.Format("\"{0}\"", StringLiteralConverter.EscapeToRegular(value));
      return CreateExpression(solution, s);
    }

    public override string PrintMember(MemberInfo member, string parmeterName)
    {
      Assertion.IsNotNull(member, "member");
      string result;
      switch (member.MemberKind)
      {
        case MemberKind.Constructor:
          // A constructor prints as the type's short name with the parameter, so type Foo and
          // parameter key give Foo(key).
          result = string.Format("{0}({1})", member.CLRTypeName.ShortName, parmeterName);
          break;
        case MemberKind.Method:
          result = string.Format("{0}({1})", member.ElementName, parmeterName);
          break;
        case MemberKind.Property:
          // An indexer named Item prints as Foo[key]. Any other property prints with its own name,
          // as in Foo.Bar[key].
          if (String.Equals(member.ElementName, "Item"))
            result = string.Format("{0}[{1}]", member.CLRTypeName.ShortName, parmeterName);
          else
            result = string.Format("{0}.{1}[{2}]", member.CLRTypeName.ShortName, member.ElementName, parmeterName);
          break;
        default:
          // Member kinds not handled here fall back to the base formatting.
          result = base.PrintMember(member, parmeterName);
          break;
      }
      return result;
    }
  }
}
