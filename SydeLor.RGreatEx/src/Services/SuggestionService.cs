/*
 * Entry point for per-language suggestion services: both GetInstance overloads reject null and
 * pass DefaultImpl to GetImplementation along with a language type or an element. The base
 * CreateSuggestionCreator returns SuggestionsCreatorBase.NULL, and language implementations
 * override it.
 */
using System;

using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;

using SydeLor.Annotations;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services;
using JetBrains.Util;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Services.CSharp;
using JetBrains.ReSharper.Psi.CSharp;

namespace SydeLor.RGreatEx.Services
{
  public class SuggestionService : LanguageSpecificServiceBase<SuggestionService>, ILanguageSpecificRefactoringService
  {
    [NotNull]
    public static SuggestionService GetInstance([NotNull] PsiLanguageType psiLanguageType)
    {
      if (psiLanguageType == null)
        throw new ArgumentNullException("psiLanguageType");

      return GetImplementation(psiLanguageType, DefaultImpl);
    }

    [NotNull]
    public static SuggestionService GetInstance([NotNull] IElement element)
    {
      if (element == null)
        throw new ArgumentNullException("element");

      return GetImplementation(element, DefaultImpl);
    }

    /// <summary>
    /// Declared after the methods that use it, but as a static field initializer it is set before
    /// the field is first read, so GetInstance never passes null.
    /// </summary>
    static readonly SuggestionService DefaultImpl = new SuggestionService();

    public virtual SuggestionsCreatorBase CreateSuggestionCreator(ResourceProvider provider, ResourceFile resourceFile)
    {
      return SuggestionsCreatorBase.NULL;
    }
  }
}
