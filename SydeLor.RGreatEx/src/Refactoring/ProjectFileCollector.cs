/*
 * Gathers project files by visiting either a project or the project elements of an action's data
 * context. It keeps each valid, present file whose PSI language type equals its project's. Each
 * GetFiles call builds a new collector, walks the tree through Accept and returns that collector's
 * own list, so results from separate calls never share a list.
 */
namespace SydeLor.RGreatEx.Refactoring
{
  using System.Collections.Generic;

  using JetBrains.ActionManagement;
  using JetBrains.ProjectModel;
  using JetBrains.ReSharper.CodeInsight;
  using JetBrains.ReSharper.Psi;

  using IProject = JetBrains.ProjectModel.IProject;

  /// <summary>
  /// Collector of files from project.
  /// </summary>
  internal class ProjectFileCollector : RecursiveProjectVisitor
  {
    #region Fields

    private readonly IList<IProjectFile> items;

    #endregion

    #region ctor

    private ProjectFileCollector()
    {
      this.items = new List<IProjectFile>();
    }

    #endregion
    #region Implements base members (RecursiveProjectVisitor)

    /// <summary>
    /// Collects valid, not missing files whose language matches the language of their project.
    /// </summary>
    /// <param name = "file">The file.</param>
    public override void VisitProjectFile(IProjectFile file)
    {
      // Invalid or missing files are not added, but the base call below still runs for them.
      if (file.IsValid && !file.IsMissing)
      {
        IProject project = file.GetProject();
        if (project != null)
        {
          var projectPsiLanguage = ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(file);
          var projectFileLanguage = ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(project);
          // A file whose language differs from the project's, such as a VB file inside a C#
          // project, is left out.
          if (projectFileLanguage == projectPsiLanguage)
            this.items.Add(file);
        }
      }

      // The base visitor runs for every file, whether or not it was added.
      base.VisitProjectFile(file);
    }
    #endregion
    #region interfaces methods

    /// <summary>
    /// Get all files belong to project.
    /// </summary>
    /// <param name = "project">The project.</param>
    public static IList<IProjectFile> GetFiles(IProject project)
    {
      ProjectFileCollector result = new ProjectFileCollector();
      project.Accept(result);

      return result.items;
    }

    public static IList<IProjectFile> GetFiles(IDataContext dataContext)
    {
      var context = new ActionFilesCollector.Context(dataContext);

      return GetFiles(context);
    }

    private static IList<IProjectFile> GetFiles(ActionFilesCollector.Context context)
    {
      ProjectFileCollector result = new ProjectFileCollector();
      // One collector serves all selected elements, and its list has no duplicate check, so a file
      // reached through more than one element is added once per visit.
      foreach (IProjectModelElement projectModelElement in context.ProjectElements)
      {
        projectModelElement.Accept(result);
      }

      return result.items;
    }
    #endregion
  }
}
