/*
 * Before context actions are checked, collects every resource file available to the project that
 * owns the edited document. It stores them in the cache under RESOURCE_FILES, where the C#
 * UseResourceInsteadOfString action reads them.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.TextControl;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;

namespace SydeLor.RGreatEx.ContextActions
{
  [ContextActionDataBuilder]
  internal class ContextActionsDataBuilder : IContextActionDataBuilder
  {
    public static readonly Key<HashSet<ResourceFile>> RESOURCE_FILES =
      new Key<HashSet<ResourceFile>>("RESOURCE_FILES");

    void IContextActionDataBuilder.Build(ISolution solution, ITextControl textControl, IUserDataHolder cache)
    {
      // The set is stored even when empty, for instance when the document has no project file or
      // project. Readers then see no resources instead of a missing entry.
      var resourceFiles = new HashSet<ResourceFile>();
      if (Assertion.IsAllNotNull(solution, textControl, cache))
      {
        var documentManager = DocumentManager.GetInstance(solution);
        if (Assertion.IsAllNotNull(textControl.Document, documentManager))
        {
          var projectFile = documentManager.GetProjectFile(textControl.Document);
          if (projectFile != null)
          {
            var project = projectFile.GetProject();
            if (project != null)
              resourceFiles.AddAll(ResourceManager.GetAvailableResources(project));
          }
        }
      }
      cache.PutData(RESOURCE_FILES, resourceFiles);
    }
  }
}
