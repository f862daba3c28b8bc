/*
 * Picks the per-language implementation of a refactoring service. A derived service asks
 * LanguageSpecific.Instance for a registered T that matches a PSI language type, or the language
 * of an element. When none is registered, it falls back to a default that the caller supplies.
 */
using System;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Services
{
  public abstract class LanguageSpecificServiceBase<T> where T : class, ILanguageSpecificRefactoringService
  {
    [NotNull]
    protected static T GetImplementation([NotNull] PsiLanguageType psiLanguageType, [NotNull] T defaultImplementation)
    {
      if (psiLanguageType == null)
        throw new ArgumentNullException("psiLanguageType");

      if (defaultImplementation == null)
        throw new ArgumentNullException("defaultImplementation");

      var impl = LanguageSpecific.Instance.Get<T>(psiLanguageType);
      if (impl == null)
        return defaultImplementation;
      return impl;
    }

    [NotNull]
    protected static T GetImplementation([NotNull] IElement element, [NotNull] T defaultImplementation)
    {
      if (element == null)
        throw new ArgumentNullException("element");

      if (defaultImplementation == null)
        throw new ArgumentNullException("defaultImplementation");

      // The element overload only reads element.Language, so both overloads share one lookup and
      // the same fallback.
      return GetImplementation(element.Language, defaultImplementation);
    }

    protected LanguageSpecificServiceBase()
    {
    }
  }
}
