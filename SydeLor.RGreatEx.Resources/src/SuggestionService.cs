using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Resources
{
    /// <summary>
    /// A language-specific service: each language can register its own subclass, and the base
    /// instance is the fallback when none is registered.
    /// </summary>
    public class SuggestionService : ServiceBase<SuggestionService>, ILanguageSpecificRefactoringService
    {
        /// <summary>
        /// Gets the service instance appropriate to the specified language.
        /// </summary>
        /// <param name="psiLanguageType">The psi language type.</param>
        /// <returns>
        /// The instance; or <c>null</c> if none is applicable.
        /// </returns>
        public static SuggestionService GetInstance(PsiLanguageType psiLanguageType)
        {
            Assertion.IsNotNull(psiLanguageType, "psiLanguageType");
            // Passes DefaultImpl as the fallback, so a null result should only come from the
            // lookup itself and not from a missing registration.
            return (SuggestionService)GetImplementation(psiLanguageType, DefaultImpl);
        }

        /// <summary>
        /// Gets the service instance appropriate to the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns>
        /// The instance; or <c>null</c> if none is applicable.
        /// </returns>
        public static SuggestionService GetInstance(IElement element)
        {
            Assertion.IsNotNull(element, "element");
            return (SuggestionService)GetImplementation(element, DefaultImpl);
        }

        /// <summary>
        /// Creates the suggestions creator for the given provider and resource file.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="resourceFile">The resource file.</param>
        public virtual SuggestionsCreatorBase CreateSuggestionCreator(ResourceProvider provider, ResourceFile resourceFile)
        {
            // The base service offers no suggestions and returns the shared null creator, so
            // callers never get null.
            return SuggestionsCreatorBase.NULL;
        }

        private static readonly SuggestionService DefaultImpl = new SuggestionService();
    }

    /// <summary>
    /// Strategies for choosing a suggested resource name; subclasses decide how each kind is
    /// interpreted.
    /// </summary>
    public enum SuggestionsKind
    {
        Smart,
        UserTemplate,
        Shortest,
        Longest
    }
}
