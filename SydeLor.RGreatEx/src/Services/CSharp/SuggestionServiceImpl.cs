using SydeLor.RGreatEx.Services.CSharp;
using JetBrains.ProjectModel;

using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.i18n;

namespace SydeLor.RGreatEx.Services.CSharp
{
  /// <summary>
  /// Registered for the "CSHARP" language key.
  /// </summary>
  [LanguageSpecificImplementation("CSHARP", typeof(SuggestionService))]
  class SuggestionServiceImpl : SuggestionService
  {
    /// <summary>
    /// Kind and user template come from the C# options on each call, so option changes apply to the
    /// next creator.
    /// </summary>
    public override SuggestionsCreatorBase CreateSuggestionCreator(ResourceProvider provider, ResourceFile resourceFile)
    {
      return SuggestionsCreatorBase.Create(CSharpOptions.Instance.SuggestionsKind, CSharpOptions.Instance.SuggestionUserTemplate, provider, resourceFile);
    }
  }
}
