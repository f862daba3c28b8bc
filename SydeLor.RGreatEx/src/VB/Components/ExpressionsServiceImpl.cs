/*
 * Provides the Visual Basic version of ExpressionsService, registered for the "VBASIC" language.
 * It builds VB expressions through VBElementFactory and hands resource property and key lookups to
 * ResxFileUtil. It decides which declared elements count as plain properties and finds the left
 * side of the assignment that contains a string literal. It also prints member references in VB
 * call syntax, falling back to the base service for other member kinds and unnamed arguments.
 */
using System;

using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.VB;
using JetBrains.ReSharper.Psi.VB.Tree;

using SydeLor.RGreatEx.i18n.XmlResource;
using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.VB.Components
{
  [LanguageSpecificImplementation("VBASIC", typeof (ExpressionsService))]
  internal class ExpressionsServiceImpl : ExpressionsService
  {
    public override PsiLanguageType LanguageType 
    {
      get 
      {
        return VBLanguageService.VBASIC;
      }
    }

    public override IExpression CreateExpression(ISolution solution, string expression, params object[] args)
    {
      // Parsing is done by the VB element factory of the given solution.
      var factory = VBElementFactory.GetInstance(solution);
      return factory.CreateExpression(expression, args);
    }

    public override object GetResourcePropertyAccessExpression(ISolution solution, IProjectFile resourceFile, string key)
    {
      return ResxFileUtil.GetResourceProperty(resourceFile, key);
    }

    public override bool IsStaticProperty(IDeclaredElement typeMemberDeclaration)
    {
      var property = typeMemberDeclaration as IProperty;

      // True only for static properties that also pass the IsProperty checks below.
      return 
        property != null && 
        property.IsStatic && 
        IsProperty(property);
    }

    public override bool IsProperty(IDeclaredElement declaredElement)
    {
      var propertyDeclaration = declaredElement as IProperty;
      
      if (propertyDeclaration == null)
        return false;

      // Properties with parameters, such as indexed properties, are rejected.
      if (propertyDeclaration.Parameters.Count != 0) 
        return false;

      IAccessor setter = propertyDeclaration.Setter;
      if (setter != null)
      {
        // The setter's first parameter must be an ordinary value parameter and not a parameter
        // array; a property without a setter passes this check.
        IParameter valueParameter = setter.Parameters[0];
        
        if (valueParameter.Kind != ParameterKind.VALUE || valueParameter.IsParameterArray)
          return false;
      }
      
      return true;
    }

    public override IExpression GetAssignmentLeftValue(IExpression stringLiteral)
    {
      var s = stringLiteral.GetContainingElement<IAssignmentStatement>(false);
      // Returns null when the literal is not inside an assignment statement.
      if (s != null)
        return s.LValue;
      
      return null;
    }

    public override IExpression GetResourceKeyByDeclaration(IProjectFile resourceFile, IDeclaredElement declaredElement)
    {
      return ResxFileUtil.GetResourceKeyByDeclaration(resourceFile, declaredElement);
    }

    public override IExpression CreateStringExpression(ISolution solution, string value)
    {
        // Wraps the escaped value in double quotes so the text parses as a VB string literal, then
        // builds the expression from it.
        string createExpressionFormat = string.Format("\"{0}\"", StringLiteralConverter.EscapeToVerbatim(value));
        return CreateExpression(solution, createExpressionFormat);
    }

    public override string PrintMember(MemberInfo member, string parmeterName)
    {
      Assertion.IsNotNull(member, "member");

      string printedMember;

      // Examples with parameter name "x": a constructor of type Foo prints "Foo(x)", a method Bar
      // prints "Bar(x)", a property Baz on Foo prints "Foo.Baz(x)", and a property named Item
      // prints "Foo(x)".
      switch (member.MemberKind)
      {
          case Utils.Services.MemberKind.Constructor:
            printedMember = string.Format("{0}({1})", member.CLRTypeName.ShortName, parmeterName);
            break;
          case Utils.Services.MemberKind.Method:
            printedMember = string.Format("{0}({1})", member.ElementName, parmeterName);
            break;
          case Utils.Services.MemberKind.Property:
              if (string.Equals(member.ElementName, "Item", StringComparison.InvariantCultureIgnoreCase))
                  // VB не поддерживает индексаторы => ссылка на индексатор соответствует вызову конструктора.
                  printedMember = string.Format("{0}({1})", member.CLRTypeName.ShortName, parmeterName);
              else
                  printedMember = string.Format("{0}.{1}({2})", member.CLRTypeName.ShortName, member.ElementName, parmeterName);
            break;
          default:
            printedMember = base.PrintMember(member, parmeterName);
            break;
      }

      return printedMember;
    }

    public override string GetParameterName(IArgument argument, IArgumentsOwner argumentsOwner, IParametersOwner parametersOwner)
    {
      // A named argument already carries its parameter name; positional arguments are resolved by
      // the base implementation.
      if (argument is INamedArgument)
        return ((INamedArgument) argument).ParameterName;

      return base.GetParameterName(argument, argumentsOwner, parametersOwner);
    }
  }
}
