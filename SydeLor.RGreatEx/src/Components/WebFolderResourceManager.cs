/*
 * Resource manager for web-site projects that also recognizes ASPX resx resource files. It reports
 * the root project as the web-site project.
 */
namespace SydeLor.RGreatEx.Components {
  using JetBrains.ComponentModel;
  using JetBrains.ProjectModel;
  using SydeLor.RGreatEx.Resources;
  using SydeLor.RGreatEx.Utils;
  using SydeLor.RGreatEx.i18n.Aspx;

  [ProjectComponentInterface(ProgramConfigurations.ALL, ProjectKind.WEB_SITE)]
  [ProjectComponentImplementation(ProgramConfigurations.ALL)]
  internal class WebFolderResourceManager 
    : ResourceManagerBase {
    public WebFolderResourceManager(IProject project)
      : base(project) {
        // Registers the ASPX resx provider factory on top of whatever the base manager sets up.
        providerFactories.Add(new AspxResxFileProviderFactory());
    }
    public override IProject WebSiteProject {
      get { return PsiUtil.GetRootProject(Project); }
    }
  }
}
