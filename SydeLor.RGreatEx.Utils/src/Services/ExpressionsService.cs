/*
 * Gives language-specific expression helpers for the refactorings a common entry point.
 * GetInstance asks ServiceBase for an implementation registered for the element's or given
 * language and falls back to this class. In this class most members return null or false, and only
 * PrintMember and GetParameterName do real work.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;

namespace SydeLor.RGreatEx.Utils.Services
{
	public class ExpressionsService : ServiceBase<ExpressionsService>, ILanguageSpecificRefactoringService
	{
		private const string MethodInfoFormat = "{0}({1})";

		/// <summary>
		/// Fallback returned by GetInstance when no implementation is registered for a language.
		/// </summary>
		private static readonly ExpressionsService DefaultImpl = new ExpressionsService();

		public virtual PsiLanguageType LanguageType
		{
			get { return PsiLanguageType.UNKNOWN; }
		}

		public static ExpressionsService GetInstance(PsiLanguageType psiLanguageType)
		{
			return GetImplementation(psiLanguageType, DefaultImpl);
		}

		public static ExpressionsService GetInstance(IElement element)
		{
			return GetImplementation(element, DefaultImpl);
		}

		public virtual IExpression CreateExpression(ISolution solution, string expression, params object[] args)
		{
			return null;
		}

		public virtual object GetResourcePropertyAccessExpression(ISolution solution, IProjectFile resourceFile, string key)
		{
			return null;
		}

		public virtual bool IsStaticProperty(IDeclaredElement typeMemberDeclaration)
		{
			return false;
		}

		public virtual bool IsProperty(IDeclaredElement declaredElement)
		{
			return false;
		}

		public virtual IExpression GetAssignmentLeftValue(IExpression stringLiteral)
		{
			return null;
		}

		public virtual IExpression GetResourceKeyByDeclaration(IProjectFile resourceFile, IDeclaredElement declaredElement)
		{
			return null;
		}

		public virtual IExpression CreateStringExpression(ISolution solution, string value)
		{
			return null;
		}

		/// <summary>
		/// Formats a member call as "{0}({1})". For example, FullName "Res.Get" with parmeterName
		/// "key" gives "Res.Get(key)".
		/// </summary>
		public virtual string PrintMember(MemberInfo member, string parmeterName)
		{
			Assertion.IsNotNull(member, "member");
			return string.Format(MethodInfoFormat, member.FullName, parmeterName);
		}

		/// <summary>
		/// Finds the name of the parameter that receives argument, by its position. An argument
		/// past the last parameter maps to that parameter only when it is a params array. Example:
		/// for (string format, params object[] args) called with four arguments, index 3 is at
		/// least the count 2, so the result is "args". When IsAllNotNull reports false, or the
		/// argument is not in the list, the result is null.
		/// </summary>
		public virtual string GetParameterName(IArgument argument, IArgumentsOwner argumentsOwner, IParametersOwner parametersOwner)
		{
			if (Assertion.IsAllNotNull(argument, argumentsOwner, parametersOwner))
			{
				int parameterIndex = argumentsOwner.Arguments.IndexOf(argument);
				if (parameterIndex > -1)
				{
					if (parameterIndex < parametersOwner.Parameters.Count)
					{
						var parameter = parametersOwner.Parameters[parameterIndex];
						if (parameter != null)
							return parameter.ShortName;
					}
					else if (parametersOwner.Parameters.Count > 0)
					{
						var parameter = parametersOwner.Parameters[parametersOwner.Parameters.Count - 1];
						if (parameter != null && parameter.IsParameterArray)
							return parameter.ShortName;
					}
				}
			}
			return null;
		}
	}
}
