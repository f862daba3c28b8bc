/*
 * Supplies language-neutral answers to questions about code elements, such as whether a string
 * literal may be localized. GetInstance returns the registered subclass for a language, or else
 * DefaultImpl, whose virtual hooks mostly return null, false or Empty. Data flows from an
 * expression to its enclosing argument, then through GetArgumentList to the argument list, then
 * through GetReference and GetDeclaredElement to the parameters owner. GetParameterName then picks
 * the parameter, and the result is a MemberInfo paired with that parameter name. The string checks
 * chain IsString, GetValueSafety, IsConstantExpression and IsNonLocalizableMember, and dispatch
 * the last two through GetInstance for the expression's own language.
 */
using System;
using System.Collections.Generic;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Common.Util;
using SydeLor.RGreatEx.Common.Util.CSharp;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.ExtensionsAPI;
using JetBrains.ReSharper.Psi.ExtensionsAPI.Tree;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;
using JetBrains.Util;

namespace SydeLor.RGreatEx.Services.PSI
{
  public class PsiService : LanguageSpecificServiceBase<PsiService>, ILanguageSpecificRefactoringService
  {
    #region Constants & Fields

    /// <summary>
    /// The fallback that GetInstance returns when no PsiService is registered for a language; its
    /// virtual members give the neutral answers below.
    /// </summary>
    private static readonly PsiService DefaultImpl = new PsiService();
    /// <summary>
    /// A shared sentinel for "no parameter or member found", with both slots null; callers test
    /// Second != null or First for emptiness rather than comparing references.
    /// </summary>
    public static readonly Pair<string, MemberInfo> Empty = new Pair<string, MemberInfo>(null, null);
    /// <summary>
    /// The member's FullName goes into {0} and the parameter name into {1}, giving
    /// "FullName(parameter)".
    /// </summary>
    private const string MethodInfoFormat = "{0}({1})";

    #endregion

    #region Constructors

    protected PsiService()
    {
    } 

    #endregion

    #region Properties
    [NotNull]
    public virtual PsiLanguageType LanguageType
    {
      get
      {
        // The base service is tied to no language; subclasses override this to report theirs.
        return PsiLanguageType.UNKNOWN;
      }
    } 

    #endregion

    #region Methods
    [NotNull]
    public static PsiService GetInstance([NotNull] PsiLanguageType psiLanguageType)
    {
      return GetImplementation(psiLanguageType, DefaultImpl);
    }

    [NotNull]
    public static PsiService GetInstance([NotNull] IElement element)
    {
      return GetImplementation(element, DefaultImpl);
    }

    [NotNull]
    public static MemberInfo CreateMemberInfo([NotNull] IDeclaredElement declaredElement, [NotNull] string parameterName, [NotNull] ITypeElement containingType)
    {
      if (declaredElement == null)
        throw new ArgumentNullException("declaredElement");

      if (string.IsNullOrEmpty(parameterName))
        throw new ArgumentNullException("parameterName");

      if (containingType == null)
        throw new ArgumentNullException("containingType");

      // The type name comes from containingType.CLRName, not from declaredElement, and the kind is
      // taken from the element's runtime type.
      return CreateMemberInfo(GetMemberKind(declaredElement), containingType.CLRName, declaredElement.ShortName, parameterName);
    }

    [NotNull]
    public static MemberInfo CreateMemberInfo(MemberKind memberKind, [NotNull] string typeName, [NotNull] string memberName, [NotNull] string parameterName)
    {
      if (string.IsNullOrEmpty(typeName))
        throw new ArgumentNullException("typeName");

      if (string.IsNullOrEmpty(memberName))
        throw new ArgumentNullException("memberName");

      if (string.IsNullOrEmpty(parameterName))
        throw new ArgumentNullException("parameterName");

      // A MemberKind value not matched by a case below falls through to the method form after the
      // switch.
      switch (memberKind)
      {
        case MemberKind.Constructor:
          // The constructor form takes no member name, although memberName was still checked as
          // non-empty above.
          return MemberInfo.CreateConstructor(typeName, parameterName);
        case MemberKind.Method:
          return MemberInfo.CreateMethod(typeName, memberName, parameterName);
        case MemberKind.Property:
          return MemberInfo.CreateProperty(typeName, memberName, parameterName);
      }

      return MemberInfo.CreateMethod(typeName, memberName, parameterName);
    }

    public static MemberKind GetMemberKind([NotNull] IDeclaredElement declaredElement)
    {
      if (declaredElement == null)
        throw new ArgumentNullException("declaredElement");

      if (declaredElement is IConstructor)
        return MemberKind.Constructor;

      if (declaredElement is IMethod)
        return MemberKind.Method;

      // Anything that is neither a constructor nor a method is classified as Property, whatever it
      // actually is.
      return MemberKind.Property;
    }

    public virtual bool IsConstantExpression([CanBeNull] IExpression expression)
    {
      return false;
    }

    [CanBeNull]
    public virtual IArgument GetArgument([CanBeNull] IExpression expression)
    {
      // Walks up from the expression to the nearest enclosing IArgument, if there is one.
      return expression == null ? null : expression.GetContainingElement<IArgument>(true);
    }

    [CanBeNull]
    public virtual IArgumentsOwner GetArgumentList([CanBeNull] IArgument argument)
    {
      // The base service cannot map an argument to its list, so without an override
      // CreateMemberInfo(expression) and CreateMemberInfo(argument) always yield Empty.
      return null;
    }

    [CanBeNull]
    public virtual IParametersOwner GetParametersOwner([CanBeNull] IArgumentsOwner argumentsOwner)
    {
      if (argumentsOwner != null)
      {
        // GetReference returns null in the base service, so only overrides ever reach the resolve
        // step.
        var reference = GetReference(argumentsOwner);
        if (reference != null)
          return GetDeclaredElement(reference) as IParametersOwner;
      }
      return null;
    }

    public virtual Pair<string, MemberInfo> CreateMemberInfo([CanBeNull] IExpression expression)
    {
      // Each step accepts null and passes null on, so a break anywhere in the chain ends in Empty
      // instead of throwing.
      var argument = GetArgument(expression);
      var argumentList = GetArgumentList(argument);
      var parametersOwner = GetParametersOwner(argumentList);
      return (argument != null && parametersOwner != null && argumentList != null)
               ? CreateMemberInfo(argument, argumentList, parametersOwner)
               : Empty;
    }

    public virtual Pair<string, MemberInfo> CreateMemberInfo([CanBeNull] IArgument argument)
    {
      var argumentList = GetArgumentList(argument);
      var parametersOwner = GetParametersOwner(argumentList);
      return (argument != null && parametersOwner != null && argumentList != null)
               ? CreateMemberInfo(argument, argumentList, parametersOwner)
               : Empty;
    }

    public virtual Pair<string, MemberInfo> CreateMemberInfo([NotNull] IArgument argument, [NotNull] IArgumentsOwner argumentList, [NotNull] IParametersOwner parametersOwner)
    {
      if (argument == null)
        throw new ArgumentNullException("argument");

      if (argumentList == null)
        throw new ArgumentNullException("argumentList");

      if (parametersOwner == null)
        throw new ArgumentNullException("parametersOwner");

      // Empty is returned when no parameter matches the argument, or when the owner has no
      // containing type to name.
      var parameterName = GetParameterName(argument, argumentList, parametersOwner);
      if (parameterName != null)
      {
        var containingType = parametersOwner.GetContainingType();
        if (containingType != null)
        {
          var member = CreateMemberInfo(parametersOwner, parameterName, containingType);
          return new Pair<string, MemberInfo>(parameterName, member);          
        }
      }
        
      return Empty;
    }

    public virtual bool IsNonLocalizableMember([CanBeNull] IExpression expression)
    {
      // A fresh visited set is made for each public call and passed to the overridable overload,
      // which can use it to record owners it has already examined.
      return IsNonLocalizableMember(expression, new HashSet<IParametersOwner>());
    }

    protected virtual bool IsNonLocalizableMember([CanBeNull] IExpression expression, [NotNull] HashSet<IParametersOwner> visited)
    {
      // Only a found member counts; create is false here because this path only asks the question.
      return GetNonLocalizableMemberInfo(expression, false, visited).Second != null;
    }

    public virtual Pair<string, MemberInfo> GetNonLocalizableMemberInfo([CanBeNull] IExpression expression, bool create)
    {
      return GetNonLocalizableMemberInfo(expression, create, new HashSet<IParametersOwner>());
    }

    protected virtual Pair<string, MemberInfo> GetNonLocalizableMemberInfo([CanBeNull] IExpression expression, bool create, [NotNull] HashSet<IParametersOwner> visited)
    {
      return Empty;
    }
    
    protected virtual Pair<string, MemberInfo> GetNonLocalizableElement([CanBeNull] IArgument argument, [CanBeNull] IArgumentsOwner argumentsOwner, [CanBeNull] IParametersOwner parametersOwner, bool create, [NotNull] HashSet<IParametersOwner> visited)
    {
      return Empty;
    }

    [CanBeNull]
    public virtual IDeclaredElement GetDeclaredElement([CanBeNull] IReference reference)
    {
      try
      {
        if (reference != null)
        {
          var result = reference.Resolve();
          // A valid result with no single DeclaredElement falls back to the first candidate. An
          // invalid result, or a null reference, gives null.
          if (result.IsValid())
          {
            if (result.DeclaredElement != null)
              return result.DeclaredElement;
            if (result.Candidates.Count > 0)
              return result.Candidates[0];
          }
        }
      }
      catch (Exception ex)
      {
        // Resolve failures are logged and swallowed, so callers see them only as a null result.
        Logger.LogExceptionSilently(ex);
      }
      return null;
    }

    [CanBeNull]
    public virtual IReference GetReference([CanBeNull] IElement element)
    {
      return null;
    }

    [NotNull]
    public virtual Dictionary<string, IArgument> GetArguments([NotNull] IArgumentsOwner owner)
    {
      if (owner == null)
        throw new ArgumentNullException("owner");

      // Keys are compared case-insensitively, so "Text" and "text" collide. The ContainsKey check
      // then keeps the first argument.
      var result = new Dictionary<string, IArgument>(StringComparer.OrdinalIgnoreCase);
      foreach (var argument in owner.Arguments)
      {
        var paramerInfo = CreateMemberInfo(argument);
        // Arguments whose parameter or member cannot be determined are skipped rather than added
        // under an empty key.
        if (!string.IsNullOrEmpty(paramerInfo.First) && paramerInfo.Second != null && !result.ContainsKey(paramerInfo.First))
          result.Add(paramerInfo.First, argument);
      }
      return result;
    }

    [CanBeNull]
    public virtual string GetMethodFullName([NotNull] IArgumentsOwner owner)
    {
      if (owner == null)
        throw new ArgumentNullException("owner");

      var parameterOwner = GetParametersOwner(owner);
      if (parameterOwner != null)
      {
        var containingType = parameterOwner.GetContainingType();
        if (containingType != null)
          return string.Format("{0}.{1}", containingType.CLRName, parameterOwner.ShortName);
      }

      return null;
    }

    [CanBeNull]
    public virtual IExpression CreateExpression([CanBeNull] IPsiModule module, [CanBeNull] string expression, [CanBeNull] params object[] args)
    {
      return null;
    }

    public virtual object GetResourcePropertyAccessExpression([CanBeNull] IProjectFile resourceFile, [CanBeNull] string key)
    {
      return null;
    }

    public virtual bool IsStaticProperty([CanBeNull] IDeclaredElement element)
    {
      return false;
    }

    public virtual bool IsProperty([CanBeNull] IDeclaredElement element)
    {
      return false;
    }

    [CanBeNull]
    public virtual IExpression GetAssignmentLeftPart([CanBeNull] IExpression expression)
    {
      return null;
    }

    [CanBeNull]
    public virtual IExpression GetResourceKeyByDeclaration([CanBeNull] IProjectFile resourceFile, [CanBeNull] IDeclaredElement element)
    {
      return null;
    }

    [NotNull]
    public virtual string PrintMember([NotNull] MemberInfo member, [NotNull] string parmeterName)
    {
      if (member == null)
        throw new ArgumentNullException("member");

      if (string.IsNullOrEmpty(parmeterName))
        throw new ArgumentNullException("parmeterName");

      return string.Format(MethodInfoFormat, member.FullName, parmeterName);
    }

    [CanBeNull]
    public virtual string GetParameterName([CanBeNull] IArgument argument, [CanBeNull] IArgumentsOwner argumentsOwner, [CanBeNull] IParametersOwner parametersOwner)
    {
      if (argument != null && argumentsOwner != null && parametersOwner != null)
      {
        // The mapping is positional: the argument's index in the list selects the parameter at the
        // same index.
        var argumentIndex = argumentsOwner.Arguments.IndexOf(argument);
        if (argumentIndex > -1)
        {
          if (argumentIndex < parametersOwner.Parameters.Count)
          {
            var parameter = parametersOwner.Parameters[argumentIndex];
            if (parameter != null)
              return parameter.ShortName;
          }
          else
          {
            // Surplus arguments map to the last parameter only if it is a parameter array. For
            // example, with parameters (format, params items), the third argument has index 2,
            // which is not less than count 2, so it maps to "items".
            if (parametersOwner.Parameters.Count > 0)
            {
              var parameter = parametersOwner.Parameters[parametersOwner.Parameters.Count - 1];
              if (parameter != null && parameter.IsParameterArray)
                return parameter.ShortName;
            }
          }
        }
      }

      return null;
    }

    [CanBeNull]
    public virtual IExpression GetArgumentValue([CanBeNull] IArgument argument)
    {
      return null;
    }

    [CanBeNull]
    public virtual IExpression ReplaceElement([NotNull] IElement oldElement, [NotNull] IElement newElement)
    {
      if (oldElement == null)
        throw new ArgumentNullException("oldElement");

      if (newElement == null)
        throw new ArgumentNullException("newElement");

      // The cast yields null when the node that ReplaceChild returns is not an expression.
      return ModificationUtil.ReplaceChild(oldElement.ToTreeNode(), newElement.ToTreeNode()) as IExpression;
    }

    [NotNull]
    public virtual string CreateStringLiteral([CanBeNull] string text)
    {
      // The text is wrapped in double quotes as it stands, without escaping, and null or empty
      // text gives an empty literal.
      return string.IsNullOrEmpty(text) ? "\"\"" : string.Format("\"{0}\"", text);
    }

    [CanBeNull]
    public virtual IExpression CreateStringLiteral([CanBeNull] IPsiModule module, [CanBeNull] string value)
    {
      return null;
    }

    public virtual bool IsChar([CanBeNull] IExpression expression)
    {
      if (expression != null && expression.IsValid())
      {
        try
        {
          // An unrecognized escape sequence still counts as a char; any other parse failure means
          // the expression is not one.
          StringLiteralConverter.UnescapeCharLiteral(expression.GetText());
          return true;
        }
        catch (UnrecognizedEscapeSequence)
        {
          return true;
        }
        catch
        {
          return false;
        }
      }
      return false;
    }

    public virtual bool IsString([CanBeNull] IExpression expression)
    {
      return (expression != null && expression.IsValid() && expression.ConstantValue.IsString());
    }

    public virtual bool IsEmptyString([CanBeNull] IExpression literal)
    {
      // GetValueSafety returns null for non-strings, and null never equals String.Empty, so only a
      // readable string constant with no characters passes.
      return String.Empty == GetValueSafety(literal);
    }

    public virtual StringKind GetStringKind([CanBeNull] IExpression stringLiteral)
    {
      return IsRegularString(stringLiteral) ? StringKind.Regular : StringKind.Unknown;
    }

    public virtual bool IsRegularString([CanBeNull] IExpression stringLiteral)
    {
      // Any expression whose string constant can be read counts as regular in the base service,
      // which therefore never reports StringKind.Unknown for a readable string.
      return (GetValueSafety(stringLiteral) != null);
    }

    public virtual bool IsVerbatimString([CanBeNull] IExpression stringLiteral)
    {
      return false;
    }

    public virtual int GetStringStartOffset([CanBeNull] IExpression expression)
    {
      // The base service assumes that exactly one opening quote precedes the string's content.
      return 1;
    }

    [CanBeNull]
    public virtual string GetValue([CanBeNull] IExpression literal)
    {
      if (literal != null && literal.IsValid())
      {
        var constantValue = literal.ConstantValue;
        // Constants that are not strings, such as numbers, yield null here.
        if (constantValue.IsString())
          return Convert.ToString(constantValue.Value);
      }
      return null;
    }

    [CanBeNull]
    public virtual string GetValueSafety([CanBeNull] IExpression literal)
    {
      try
      {
        // Only UnrecognizedEscapeSequence is turned into null; any other exception from GetValue
        // propagates to the caller.
        return GetValue(literal);
      }
      catch (UnrecognizedEscapeSequence)
      {
        return null;
      }
    }

    public virtual bool CanLocalizeString([CanBeNull] IExpression stringLiteral)
    {
      // The constant check goes through GetInstance(stringLiteral), so it runs the override for
      // the literal's own language, not for this instance's.
      return stringLiteral != null && 
        IsString(stringLiteral) && 
        GetValueSafety(stringLiteral) != null && 
        !GetInstance(stringLiteral).IsConstantExpression(stringLiteral);
    }

    public virtual bool IsLocalizebleString([CanBeNull] IExpression stringLiteral)
    {
      // This adds the non-localizable member check, which is also dispatched by language. With the
      // base hooks it returns false because GetNonLocalizableMemberInfo yields Empty.
      return stringLiteral != null && CanLocalizeString(stringLiteral) && !GetInstance(stringLiteral).IsNonLocalizableMember(stringLiteral);
    }

    public virtual bool IsStartRegion(ITreeNode node, string[] regions)
    {
      // The region hooks are inert in the base service: no node is a start region and no region
      // elements are found.
      return false;
    }

    public virtual IElement GetStartRegion(ITreeNode node, string[] regions)
    {
      return null;
    }

    public virtual IElement GetEndRegion(IElement startRegion)
    {
      return null;
    }

    #endregion
  }
}
