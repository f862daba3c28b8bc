/*
 * Looks up the implementation of service T registered in LanguageSpecific for a PSI language and
 * returns the given default when none is registered. The element overload uses the element's
 * Language.
 */
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;

namespace SydeLor.RGreatEx.Utils.Services
{
	public abstract class ServiceBase<T> where T : class, ILanguageSpecificRefactoringService
	{
		protected static T GetImplementation(PsiLanguageType psiLanguageType, T defaultImplementation)
		{
			Assertion.IsNotNull(psiLanguageType, "psiLanguageType");
			T impl = LanguageSpecific.Instance.Get<T>(psiLanguageType);
			if (impl == null)
				return defaultImplementation;
			return impl;
		}

		protected static T GetImplementation(IElement element, T defaultImplementation)
		{
			Assertion.IsNotNull(element, "element");
			return GetImplementation(element.Language, defaultImplementation);
		}
	}
}
