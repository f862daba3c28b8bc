namespace SydeLor.RGreatEx.Utils.Services
{
#region
  using System;
  using Common.Util.CSharp;
  using JetBrains.ReSharper.Psi;
  using JetBrains.ReSharper.Psi.Resolve;
  using JetBrains.ReSharper.Psi.Tree;
  using JetBrains.ReSharper.Refactorings;
  using JetBrains.Shell.Progress;
  using JetBrains.Util;
  
#endregion

  /// <summary>
  ///  Common methods for accessing string literals.
  /// </summary>
  public class StringLiteralService : ServiceBase<StringLiteralService>, ILanguageSpecificRefactoringService
  {
    #region Constants
    /// <summary>
    /// Default implementation.
    /// </summary>
    public static readonly StringLiteralService DefaultImpl = new StringLiteralService();
    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the language type.
    /// </summary>
    /// <value></value>
    public virtual PsiLanguageType LanguageType
    {
      // The base service belongs to no language. Language services override this and the virtual
      // members below, and the base versions act as the fallback.
      get { return PsiLanguageType.UNKNOWN; }
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Gets a service for a specified psi language.
    /// </summary>
    /// <param name="psiLanguageType">Language type.</param>
    /// <returns>
    /// Service instance.
    /// </returns>
    public static StringLiteralService GetInstance(PsiLanguageType psiLanguageType)
    {
      // If no implementation is registered for the language, the shared base instance is returned.
      // Its answers are mostly "no" or null.
      return GetImplementation(psiLanguageType, DefaultImpl);
    }

    /// <summary>
    /// Gets a service for a specified element.
    /// </summary>
    /// <param name="element">Element.</param>
    /// <returns>
    /// Service instance.
    /// </returns>
    public static StringLiteralService GetInstance(IElement element)
    {
      return GetImplementation(element, DefaultImpl);
    }

    /// <summary>
    /// Creates a member info.
    /// </summary>
    /// <param name="declaredElement">The declared element.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <param name="containingType">Type of the containing element.</param>
    /// <returns>
    /// Member info.
    /// </returns>
    public static MemberInfo CreateMemberInfo(IDeclaredElement declaredElement, string parameterName, ITypeElement containingType)
    {
      Assertion.IsNotNull(declaredElement, "declaredElement");
      Assertion.IsNotNull(containingType, "containingType");

      // The CLR name of the containing type is used, so nested and generic types keep their full
      // metadata names.
      return CreateMemberInfo(GetMemberKind(declaredElement), containingType.CLRName, declaredElement.ShortName, parameterName);
    }

    /// <summary>
    /// Creates a member info.
    /// </summary>
    /// <param name="memberKind">Kind of the member.</param>
    /// <param name="typeName">Name of the type.</param>
    /// <param name="memberName">Name of the member.</param>
    /// <param name="parameterName">Name of the parameter.</param>
    /// <returns>
    /// Member info.
    /// </returns>
    public static MemberInfo CreateMemberInfo(MemberKind memberKind, string typeName, string memberName, string parameterName)
    {
      switch (memberKind)
      {
        case MemberKind.Constructor:
          return MemberInfo.CreateConstructor(typeName, new[] { parameterName });
        case MemberKind.Method:
          return MemberInfo.CreateMethod(typeName, memberName, new[] { parameterName });
        case MemberKind.Property:
          return MemberInfo.CreateProperty(typeName, memberName, new[] { parameterName });
        // Any kind not handled above is described as a method.
        default:
          return MemberInfo.CreateMethod(typeName, memberName, new[] { parameterName });
      }
    }

    /// <summary>
    /// Gets the member kind.
    /// </summary>
    /// <param name="declaredElement">The declared element.</param>
    /// <returns>kind of a member.</returns>
    public static MemberKind GetMemberKind(IDeclaredElement declaredElement)
    {
      Assertion.IsNotNull(declaredElement, "declaredElement");

      if (declaredElement is IConstructor)
      {
        return MemberKind.Constructor;
      }

      if (declaredElement is IMethod)
      {
        return MemberKind.Method;
      }

      // Anything that is neither a constructor nor a method, fields and events included, is
      // treated as a property.
      return MemberKind.Property;
    }

    /// <summary>
    /// Gets value of a <paramref name="literal"/> in safety way (no exceptions).
    /// </summary>
    /// <param name="literal">The node.</param>
    /// <returns>
    /// A bool value.
    /// </returns>
    public virtual string GetValueSafety(IExpression literal)
    {
      try
      {
        return GetValue(literal);
      }
      catch (UnrecognizedEscapeSequence)
      {
        return null;
      }
    }
    /// <summary>
    /// Returns value of a string literal.
    /// </summary>
    /// <param name="literal">The literal.</param>
    /// <returns>Literal value or <b>null</b> if value couldn't be computed.</returns>
    public virtual string GetValue(IExpression literal)
    {
      if (literal != null && literal.IsValid())
      {
        var constantValue = literal.CompileTimeConstantValue();
        if (constantValue.IsString())
        {
          // Only compile-time string constants give a value. A concatenation of constants counts
          // too, so the value may cover more than one literal.
          return Convert.ToString(constantValue.Value);
        }
      }

      return null;
    }
    /// <summary>
    /// Replaces a string literal expression.
    /// </summary>
    /// <param name="stringLiteral">String literal expression.</param>
    /// <param name="expression">New expression.</param>
    public virtual void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression)
    {
      ReplaceStringLiteral(stringLiteral, expression, NullProgressIndicator.INSTANCE);
    }

    /// <summary>
    /// Replaces a string literal expression.
    /// </summary>
    /// <param name="stringLiteral">String literal expression.</param>
    /// <param name="expression">New expression.</param>
    /// <param name="progressIndicator">The progress indicator.</param>
    public virtual void ReplaceStringLiteral(IExpression stringLiteral, IExpression expression, IProgressIndicator progressIndicator)
    {
    }

    /// <summary>
    /// Determines whether the specified expression is constant expression.
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <returns>
    /// 	<c>true</c> if the specified expression is constant expression; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsConstantExpression(IExpression expression)
    {
      return false;
    }

    /// <summary>
    /// Determines whether the specified expression is a localizeble string.
    /// </summary>
    /// <param name="stringLiteral">String.</param>
    /// <returns>
    ///    <c>True</c> if string is localizeble, <c>false</c> otherwise.
    /// </returns>
    public virtual bool IsLocalizebleString(IExpression stringLiteral)
    {
      return false;
    }

    /// <summary>
    /// Determines whether specified expression is string literal or not.
    /// </summary>
    /// <param name="expression">String literal candidate.</param>
    /// <returns>
    /// 	<c>true</c> if specified expression is string literal; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsString(IExpression expression)
    {
      return expression != null && expression.IsValid() && expression.CompileTimeConstantValue().IsString();
    }

    /// <summary>
    /// Determines whether the specified literal is empty string.
    /// </summary>
    /// <param name="literal">String literal.</param>
    /// <returns>
    /// 	<c>true</c> if specified literal is empty string; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsEmptyString(IExpression literal)
    {
      // Null, invalid and non-string expressions give false, since their value is null.
      return string.Empty.Equals(GetValueSafety(literal));
    }

    /// <summary>
    /// Gets the start of a string without quote characters.
    /// </summary>
    /// <param name="expression">String expression.</param>
    /// <returns>Number of quotes.</returns>
    public virtual int GetStringStartOffset(IExpression expression)
    {
      // The base service assumes one opening quote character. Languages with longer prefixes, such
      // as a verbatim @", override this.
      return 1;
    }

    /// <summary>
    /// Determines whether the specified expression is char.
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <returns>
    /// 	<c>true</c> if the specified expression is char; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsChar(IExpression expression)
    {
      if (expression != null && expression.IsValid())
      {
        try
        {
          string charLiteral = expression.GetText();
          StringLiteralConverter.UnescapeCharLiteral(charLiteral);
          return true;
        }
        catch (UnrecognizedEscapeSequence)
        {
          // A bad escape sequence still counts as a char literal. Only other parse failures give
          // false.
          return true;
        }
        catch
        {
          return false;
        }
      }

      return false;
    }

    /// <summary>
    /// Gets the kind of a string.
    /// </summary>
    /// <param name="stringLiteral">The string literal.</param>
    /// <returns>Kind of a string.</returns>
    public virtual StringKind GetStringKind(IExpression stringLiteral)
    {
      if (IsRegularString(stringLiteral))
      {
        return StringKind.Regular;
      }

      return StringKind.Unknown;
    }

    /// <summary>
    /// Gets a value indicates whether a string is a regular string.
    /// </summary>
    /// <param name="stringLiteral">The string literal.</param>
    /// <returns><c>true</c> if a string is a regular string; otherwise, <c>false</c>.</returns>
    public virtual bool IsRegularString(IExpression stringLiteral)
    {
      // Any expression with a computable string value counts as regular here, with no check of its
      // quoting form.
      string value = GetValueSafety(stringLiteral);

      if (value != null)
      {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Determines whether the specified string literal is verbatim string.
    /// </summary>
    /// <param name="stringLiteral">The string.</param>
    /// <returns>
    /// 	<c>true</c> if the specified string literal is verbatim string; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsVerbatimString(IExpression stringLiteral)
    {
      return false;
    }

    /// <summary>
    /// Determines whether the specified expression is non-localizable member.
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <returns>
    /// 	<c>true</c> if the specified expression is non-localizable member; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool IsNonLocalizableMember(IExpression expression)
    {
      // Only the member info, the second item, decides the result. A found parameter name with no
      // member info gives false.
      return GetNonLocalizableMemberInfo(expression, false).Second != null;
    }

    /// <summary>
    /// Gets a non-localizable member info.
    /// </summary>
    /// <param name="expression">The string literal.</param>
    /// <param name="create">if set to <c>true</c> [create].</param>
    /// <returns>
    /// Pair Name of the parameter + member info.
    /// </returns>
    public virtual Pair<string, MemberInfo> GetNonLocalizableMemberInfo(IExpression expression, bool create)
    {
      return new Pair<string, MemberInfo>();
    }

    /// <summary>
    /// Gets an argument for a specified expression.
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <returns>An argument.</returns>
    public virtual IArgument GetArgument(IExpression expression)
    {
      if (expression != null)
      {
        // The expression itself counts if it is an argument. Otherwise the nearest enclosing
        // argument is used, which may belong to an outer call.
        return expression.GetContainingElement<IArgument>(true);
      }

      return null;
    }

    /// <summary>
    /// Gets an argument list for a specified argument.
    /// </summary>
    /// <param name="argument">The argument.</param>
    /// <returns>An argument list.</returns>
    public virtual IArgumentsOwner GetArgumentList(IArgument argument)
    {
      return null;
    }

    /// <summary>
    /// Retrieves a parameters owner for a specified argument list.
    /// </summary>
    /// <param name="argumentsOwner">The argument list.</param>
    /// <returns>A parameters owner.</returns>
    public virtual IParametersOwner GetParametersOwner(IArgumentsOwner argumentsOwner)
    {
      return null;
    }

    /// <summary>
    /// Create a member info for a specified expression.
    /// </summary>
    /// <param name="expression">The expression.</param>
    /// <returns>
    /// Pair: parameter name + member info.
    /// </returns>
    public virtual Pair<string, MemberInfo> CreateMemberInfo(IExpression expression)
    {
      IArgument argument = GetArgument(expression);
      // The base GetArgumentList and GetParametersOwner return null, so the base service always
      // yields an empty pair. Only language overrides produce member infos.
      IArgumentsOwner argumentsOwner = GetArgumentList(argument);
      IParametersOwner parametersOwner = GetParametersOwner(argumentsOwner);
      if (argument != null && parametersOwner != null)
      {
        return CreateMemberInfo(argument, argumentsOwner, parametersOwner);
      }

      return new Pair<string, MemberInfo>();
    }

    /// <summary>
    /// Create a member info for a specified expression.
    /// </summary>
    /// <param name="argument">The argument.</param>
    /// <returns>A member info.</returns>
    public virtual Pair<string, MemberInfo> CreateMemberInfo(IArgument argument)
    {
      IArgumentsOwner argumentsOwner = GetArgumentList(argument);
      IParametersOwner parametersOwner = GetParametersOwner(argumentsOwner);
      if (argument != null && parametersOwner != null)
      {
        return CreateMemberInfo(argument, argumentsOwner, parametersOwner);
      }

      return new Pair<string, MemberInfo>();
    }

    /// <summary>
    /// Create a member info for a specified expression.
    /// </summary>
    /// <param name="argument">The argument.</param>
    /// <param name="argumentList">The argument list.</param>
    /// <param name="parametersOwner">The params owner.</param>
    /// <returns>Object that holds a member info and a variable name.</returns>
    public virtual Pair<string, MemberInfo> CreateMemberInfo(IArgument argument, IArgumentsOwner argumentList, IParametersOwner parametersOwner)
    {
      Assertion.IsNotNull(argument, "argument");
      Assertion.IsNotNull(argumentList, "argumentList");
      Assertion.IsNotNull(parametersOwner, "parametersOwner");

      string varName = ExpressionsService.GetInstance(argument).GetParameterName(argument, argumentList, parametersOwner);
      // The parameter name comes from the language's expression service. Creating the member info
      // asserts that the owner has a containing type, so a parameter owner with no containing type
      // fails here.
      return new Pair<string, MemberInfo>(varName, CreateMemberInfo(parametersOwner, varName, parametersOwner.GetContainingType()));
    }

    /// <summary>
    /// Gets a declared element for a specified reference.
    /// </summary>
    /// <param name="reference">The reference.</param>
    /// <returns>A declared element.</returns>
    public virtual IDeclaredElement GetDeclaredElement(IReference reference)
    {
      try
      {
        if (reference != null)
        { 
          ResolveResult resolveResult = reference.Resolve();
          if (resolveResult != null && resolveResult.IsValid())
          {
            if (resolveResult.DeclaredElement != null)
            {
              return resolveResult.DeclaredElement;
            }

            // For an unresolved or ambiguous reference, the first candidate is used, so the choice
            // depends on candidate order.
            if (resolveResult.Candidates.Length > 0)
            {
              return resolveResult.Candidates[0];
            }
          }
        }
      }
      catch (Exception exception)
      {
        // Resolve errors are logged and turned into null, so callers cannot tell a failed resolve
        // from no match.
        Logger.LogExceptionSilently(exception);
      }

      return null;
    }
    #endregion
  }
}
