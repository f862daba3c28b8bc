/*
 * Picks the C# suggestion creator from the suggestion kind and user template in the C# options,
 * for a given resource provider and resource file.
 */
namespace SydeLor.RGreatEx.CSharp.Components {
  using JetBrains.ProjectModel;
  using SydeLor.RGreatEx.Options.Languages;
  using SydeLor.RGreatEx.Resources;

  [LanguageSpecificImplementation("CSHARP", typeof(SuggestionService))]
  internal class SuggestionServiceImpl : SuggestionService {
    public override SuggestionsCreatorBase CreateSuggestionCreator(ResourceProvider provider, ResourceFile resourceFile) {
      return SuggestionsCreatorBase.Create(CSharpOptions.Instance.SuggestionsKind, 
        CSharpOptions.Instance.SuggestionUserTemplate, provider, resourceFile);
    }
  }
}
