/*
 * Visual Basic suggestion service, registered for "VBASIC", that builds a suggestions creator from
 * the suggestion kind and user template in the VB options.
 */
using JetBrains.ProjectModel;

using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.Services.VB
{
  [LanguageSpecificImplementation("VBASIC", typeof(SuggestionService))]
  internal class SuggestionServiceImpl : SuggestionService
  {
    public override SuggestionsCreatorBase CreateSuggestionCreator(ResourceProvider provider, ResourceFile resourceFile)
    {
      return SuggestionsCreatorBase.Create(VBOptions.Instance.SuggestionsKind, VBOptions.Instance.SuggestionUserTemplate, provider, resourceFile);
    }
  }
}
