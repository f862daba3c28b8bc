/*
 * Resource manager component for online application projects; it adds an ASPX resx provider
 * factory at construction and, after the project opens, registers resource providers and hooks
 * change and project model events.
 */
using System;
using JetBrains;
using JetBrains.ComponentModel;
using JetBrains.ProjectModel;
using JetBrains.Shell;
using JetBrains.Util;
using JetBrains.VSAddin.ProjectModel;
using SydeLor.RGreatEx.i18n.Aspx;

namespace SydeLor.RGreatEx.Components
{
  [ProjectComponentInterface(ProgramConfigurations.ALL, ProjectKind.ONLINE_APPLICATION)]
  [ProjectComponentImplementation( ProgramConfigurations.ALL)]
  internal class WebSiteResourceManager : ResourceManagerBase
  {
    public WebSiteResourceManager(IProject project)
      : base(project)
    {
      providerFactories.Add( new AspxResxFileProviderFactory());
    }

    protected override void OnAfterProjectOpened()
    {
      // The three steps run inside one log scope that is tagged with the project name.
      using (new LogCookie(String.Format("[RM] {0} {1}", Project.Name, "ProjectOpened")))
      {
        RegisterResourceProviders();
        ChangeManager.Instance.Changed += OnChanged;
        // This instance is passed as the event handler for this project within the solution's
        // synchroniser.
        ProjectModelSynchronizer.GetInstance(Project.GetSolution()).AddProjectModelEventHandler(Project, this);
      }
    }
  }
}
