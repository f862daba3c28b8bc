/*
 * Resx provider for ASP.NET projects that adds a local and a global resource code provider, each
 * created lazily, and also accepts resx files that those providers support. It also decides
 * whether a project is a web project, and treats a non-web project as one when its root project
 * contains any ASP file.
 */
using System;
using SydeLor.Annotations;
using JetBrains.ProjectModel;
using SydeLor.RGreatEx.Services.Visitors;
using SydeLor.RGreatEx.Utils;

namespace SydeLor.RGreatEx.i18n.XmlResource.Aspx {
  public class AspxResxFileProvider : ResxFileProvider {
    private GlobalResourceCodeProvider globalResourceCodeProvider;
    private LocalResourceCodeProvider localResourceCodeProvider;

    public AspxResxFileProvider([NotNull]IProject project)
      : base(project) {
      // These are appended after the providers registered by the base constructor, so they are
      // asked last, the local provider before the global one.
      AddCodeProvider(this.LocalResourceCodeProvider);
      AddCodeProvider(this.GlobalResourceCodeProvider);
    }

    [NotNull]
    public LocalResourceCodeProvider LocalResourceCodeProvider {
      get {
        if (localResourceCodeProvider == null)
          localResourceCodeProvider = new LocalResourceCodeProvider(this);
        return localResourceCodeProvider;
      }
    }

    [NotNull]
    public GlobalResourceCodeProvider GlobalResourceCodeProvider {
      get {
        if (globalResourceCodeProvider == null)
          globalResourceCodeProvider = new GlobalResourceCodeProvider(this);
        return globalResourceCodeProvider;
      }
    }

    #region Public Methods

    public override bool IsSupported([NotNull]IProjectFile file) {
      if (file == null)
        throw new ArgumentNullException("file");

      if (base.IsSupported(file))
        return true;

      // A file rejected by the base check still counts as supported if ResxFileUtil.IsSupported
      // accepts it and either provider's static check does too.
      if (ResxFileUtil.IsSupported(file))
        return Aspx.LocalResourceCodeProvider.IsSupported(file) || Aspx.GlobalResourceCodeProvider.IsSupported(file);

      return false;
    }

    private static readonly Predicate<IProjectFile> filter = file => file.LanguageType == ProjectFileType.ASP;
    public static bool CheckProjectIsWeb([CanBeNull]IProject project) {
      try {
        // For a non-web project, the search runs over the root project for files of the ASP
        // language type, and finding one returns true.
        if (project != null && !project.IsWebProject) {
          project = ProjectModelUtil.GetRootProject(project);
          ProjectFilesSearcher searcher = new ProjectFilesSearcher(filter, true);
          project.Accept(searcher);
          return searcher.Files.Count > 0;
        }
      }
      catch (Exception e) {
        // A failed search is logged and falls through to the check below, where project may
        // already be the root project.
        JetBrains.Util.Logger.LogExceptionSilently(e);
      }

      return project != null && project.IsWebProject;
    }
    #endregion
  }
}
