/*
 * Provides the VB implementation of the suggestion service, building a suggestions creator from
 * the VB options' suggestion kind and user template for the given provider and resource file.
 */
using System.ComponentModel.Design;
using JetBrains.ProjectModel;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Resources;

namespace SydeLor.RGreatEx.VB.Components
{
    [LanguageSpecificImplementation("VBASIC", typeof (SuggestionService))]
    internal class SuggestionServiceImpl : SuggestionService
    {
        public override SuggestionsCreatorBase CreateSuggestionCreator(ResourceProvider provider, ResourceFile resourceFile)
        {
            return SuggestionsCreatorBase.Create(VBOptions.Instance.SuggestionsKind, VBOptions.Instance.SuggestionUserTemplate, provider, resourceFile);
        }
    }
}
