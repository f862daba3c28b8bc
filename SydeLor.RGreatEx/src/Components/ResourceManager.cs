/*
 * Base for per-project components that track a project's resource files, their resource providers
 * and code providers, with a null object as fallback. GetInstance picks the first of three manager
 * components registered on a project. The static lookups walk a project plus its directly
 * referenced projects and ask each project's own manager which of its files the code provider
 * makes available to the code project. The explicit interface handlers forward platform callbacks
 * to protected virtual hooks that subclasses override, and FindAvailableResourceFile holds
 * SyncRoot while it enumerates.
 */
using System;
using System.Collections.Generic;

using JetBrains.Application;
using JetBrains.ComponentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Utils;
using JetBrains.VSAddin.ProjectModel;
using JetBrains.ReSharper.Editor;

namespace SydeLor.RGreatEx.Components
{
  public abstract class ResourceManager :
    IProjectModelEventHandler, IProjectComponent, IComponent, IDisposable
  {
    protected const string LAST_SELECTED_RESOURCE_FILE = "LastSelectedResourceFile";

    /// <summary>
    /// Shared null object returned by GetInstance when a project has none of the three manager
    /// components, so callers get empty results instead of a null manager.
    /// </summary>
    private static readonly ResourceManager Null = new NullProjectResourceManager();

    /// <summary>
    /// Null-object manager: an empty file set, no providers, no supported files, a setter that
    /// discards the value, and the Null providers of ResourceProvider and ResourceCodeProvider.
    /// </summary>
    internal class NullProjectResourceManager : ResourceManager
    {
      private readonly JetBrains.Util.HashSet<ResourceFile> resourceFiles = new JetBrains.Util.HashSet<ResourceFile>();

      public override JetBrains.Util.HashSet<ResourceFile> ResourceFiles
      {
        get { return resourceFiles; }
      }

      public override ICollection<ResourceProvider> ResourceProviders
      {
        get { return EmptyArray<ResourceProvider>.Instance; }
      }

      public override ResourceFile LastSelectedResourceFile
      {
        get { return null; }
        set { }
      }

      public override DocumentManager DocumentManager
      {
        get { return null; }
      }

      public override IProject WebSiteProject
      {
        get { return null; }
      }

      public override bool IsSupportedResource(IProjectFile file)
      {
        return false;
      }

      public override ResourceFile CreateResourceFile(IProjectFile file)
      {
        // Delegates creation to the null provider instead of returning null itself.
        return ResourceProvider.Null.CreateResourceFile(file);
      }

      public override ResourceProvider GetResourceProvider(ResourceFile resourceFile)
      {
        return ResourceProvider.Null;
      }

      public override ResourceCodeProvider GetCodeProvider(ResourceFile resourceFile)
      {
        return ResourceCodeProvider.NULL;
      }

      public override bool CanGetCode(ResourceFile resourceFile, params IExpression[] strings)
      {
        return false;
      }
    }
    private readonly IProject project;

    /// <summary>
    /// Subclasses must pass a non-null project; Project returns it unchanged.
    /// </summary>
    protected ResourceManager(IProject project)
    {
      Assertion.IsNotNull(project, "project");

      this.project = project;
    }

    /// <summary>
    /// Private, so only the nested null manager can call it, and its Project stays null.
    /// </summary>
    private ResourceManager()
    {
    }

    public virtual IProject Project
    {
      get { return project; }
    }

    public abstract JetBrains.Util.HashSet<ResourceFile> ResourceFiles { get; }
    public abstract ICollection<ResourceProvider> ResourceProviders { get; }

    /// <summary>
    /// Lock object exposed through SyncRoot; both FindAvailableResourceFile overloads hold it while
    /// they enumerate.
    /// </summary>
    private readonly object syncRoot = new object();

    /// <summary>
    /// Defines object that can be used for sync critical resources operation.
    /// </summary>
    public object SyncRoot
    {
      get { return syncRoot; }
    }

    public abstract ResourceFile LastSelectedResourceFile { get; set; }
    public abstract DocumentManager DocumentManager { get; }
    public abstract IProject WebSiteProject { get; }

    #region Project events

    /// <summary>
    /// The explicit implementations keep platform callbacks off the public surface and route each
    /// one to a protected virtual hook.
    /// </summary>
    void IProjectComponent.AfterProjectOpened()
    {
      OnAfterProjectOpened();
    }

    void IProjectComponent.BeforeProjectClosed()
    {
      OnBeforeProjectClosed();
    }

    #endregion

    #region Manager events

    void IComponent.Init()
    {
      OnInit();
    }

    void IDisposable.Dispose()
    {
      OnDispose();
    }

    #endregion

    #region Document events

    /// <summary>
    /// Reference changes are ignored; only item add, remove and move-or-rename reach the subclass
    /// hooks.
    /// </summary>
    void IProjectModelEventHandler.OnModuleReferenceAdded(IModuleReference projectReference)
    {
    }

    void IProjectModelEventHandler.OnBeforeModuleReferenceRemoved(IModuleReference moduleReference)
    {
    }

    void IProjectModelEventHandler.OnReferencesPopulated(bool onProjectOpen)
    {
    }

    void IProjectModelEventHandler.OnItemAdded(IProjectItem item)
    {
      ItemAdded(item);
    }

    void IProjectModelEventHandler.OnBeforeItemRemoved(IProjectItem item)
    {
      ItemRemoved(item);
    }

    void IProjectModelEventHandler.OnBeforeItemMovedOrRenamed(
      IProjectItem item,
      string newName,
      IProjectFolder newParentFolder)
    {
      ItemMovedOrRenamed(item, newName, newParentFolder);
    }

    protected internal virtual void ItemAdded(IProjectItem item)
    {
    }

    protected internal virtual void ItemRemoved(IProjectItem item)
    {
    }

    protected internal virtual void ItemMovedOrRenamed(
      IProjectItem item,
      string newName,
      IProjectFolder newParentFolder)
    {
    }

    protected internal virtual void ItemChanged(IProjectFile item)
    {
    }    
    #endregion

    #region Protected methods

    protected virtual void OnAfterProjectOpened()
    {
    }

    protected virtual void OnBeforeProjectClosed()
    {
    }

    protected virtual void OnInit()
    {
    }

    protected virtual void OnDispose()
    {
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Tries ProjectResourceManager, then WebSiteResourceManager, then WebFolderResourceManager and
    /// returns the first one found, so this order decides which wins if a project has several. The
    /// result is never null: without any of them the shared null manager is returned.
    /// </summary>
    public static ResourceManager GetInstance(IProject project)
    {
      Assertion.IsNotNull(project, "project");

      ResourceManager resourceFileManager = project.GetComponent<ProjectResourceManager>();

      if (resourceFileManager == null)
      {
        resourceFileManager = project.GetComponent<WebSiteResourceManager>();

        if (resourceFileManager == null)
        {
          resourceFileManager = project.GetComponent<WebFolderResourceManager>();

          if (resourceFileManager == null)
            return Null;
        }
      }

      return resourceFileManager;
    }

    public abstract bool IsSupportedResource(IProjectFile file);
    public abstract ResourceFile CreateResourceFile(IProjectFile file);

    /// <summary>
    /// Compares Location values rather than object identity, so a different IProjectItem for the
    /// same location still finds its resource; null input or no match gives null.
    /// </summary>
    public ResourceFile FindAvailableResourceFile(IProjectItem file)
    {
      if (file != null)
      {
        lock (SyncRoot)
        {
          foreach (ResourceFile resourceFile in ResourceFiles)
          {
            if (resourceFile.ProjectFile.Location == file.Location)
              return resourceFile;
          }
        }
      }

      return null;
    }

    /// <summary>
    /// Searches every file reachable through GetAvailableResources, including those of referenced
    /// projects, not only this manager's set, and compares persistent IDs ignoring case; a null or
    /// empty ID returns null without scanning.
    /// </summary>
    public ResourceFile FindAvailableResourceFile(string persistentId)
    {
      if (!string.IsNullOrEmpty(persistentId))
      {
        lock (SyncRoot)
        {
          foreach (ResourceFile file in GetAvailableResources(Project))
          {
            if (Utils.StringUtil.EqualsIgnoreCase(file.ProjectFile.GetPersistentID(), persistentId))
              return file;
          }
        }
      }

      return null;
    }

    public abstract ResourceProvider GetResourceProvider(ResourceFile resourceFile);

    /// <summary>
    /// The first provider that supports the file and that the selector accepts; ResourceProvider.Null when none.
    /// </summary>
    public ResourceProvider GetResourceProvider(ResourceFile resourceFile, Predicate<ResourceProvider> selector)
    {
      Assertion.IsNotNull(resourceFile, "resourceFile");
      // Providers are tried in ResourceProviders order, so the first match wins, and selector is
      // only called for providers that support the file.
      foreach (ResourceProvider provider in ResourceProviders)
        if (provider.IsSupported(resourceFile.ProjectFile) && selector(provider))
          return provider;
      return ResourceProvider.Null;
    }

    /// <summary>
    /// The resource file that the usage (a resource accessor or lookup) reads, from the manager of the file's project.
    /// </summary>
    public ResourceFile FindResourceByUsage(IElement usage)
    {
      // A null usage returns null; otherwise the first provider and file that lead to a known
      // resource decide the result.
      if (usage != null)
        foreach (ResourceProvider provider in ResourceProviders)
          foreach (IProjectFile file in provider.FindResourcesByUsage(usage))
          {
            // A usage resolves into the generated class; its resource is the file it is generated from.
            IProjectFile resource = DependsUponRelationship.GetDependsUponItemForItem(file) ?? file;
            // The lookup goes through the manager of the project that owns the found file, not
            // this one, so a usage that resolves into a referenced project still finds its
            // resource there.
            ResourceFile resourceFile = GetInstance(file.GetProject()).FindAvailableResourceFile(resource);
            if (resourceFile != null)
              return resourceFile;
          }
      return null;
    }

    /// <summary>
    /// The default culture file of a culture-specific one (Strings.resx for Strings.de.resx), or null.
    /// </summary>
    public ResourceFile FindDefaultCultureResource(ResourceFile resourceFile)
    {
      Assertion.IsNotNull(resourceFile, "resourceFile");
      // Scans the files of the owning project's manager, not this manager's, without taking a
      // lock, and returns the first file for which resourceFile is culture specific.
      foreach (ResourceFile file in GetInstance(resourceFile.ProjectFile.GetProject()).ResourceFiles)
        if (resourceFile.IsCultureSpecificFor(file))
          return file;
      return null;
    }

    /// <summary>
    /// The culture-specific files of a default culture file.
    /// </summary>
    public ICollection<ResourceFile> FindCultureSpecificResources(ResourceFile resourceFile)
    {
      Assertion.IsNotNull(resourceFile, "resourceFile");
      var result = new List<ResourceFile>();
      // Same scan in the other direction, collecting every match; with none the result is an empty
      // list, never null.
      foreach (ResourceFile file in GetInstance(resourceFile.ProjectFile.GetProject()).ResourceFiles)
        if (file.IsCultureSpecificFor(resourceFile))
          result.Add(file);
      return result;
    }
    public abstract ResourceCodeProvider GetCodeProvider(ResourceFile resourceFile);
    public abstract bool CanGetCode(ResourceFile resourceFile, params IExpression[] strings);

    public static ICollection<ResourceFile> GetAvailableResources(IProject project)
    {
      Assertion.IsNotNull(project, "project");

      // The project serves as both the code project and the resource project.
      return GetAvailableResources(project, project);
    }

    public static ICollection<ResourceFile> GetAvailableResources(IProject codeProject, IProject resourceProject)
    {
      Assertion.IsNotNull(codeProject, "codeProject");
      Assertion.IsNotNull(resourceProject, "resourceProject");

      // A set collects the results, so a file reached twice, through the project and through a
      // reference, is kept once as far as ResourceFile equality goes.
      JetBrains.Util.HashSet<ResourceFile> resources = new JetBrains.Util.HashSet<ResourceFile>();

      FindAllAvailableResources(codeProject, resourceProject, resources);

      return resources;
    }

    /// <summary>
    /// Only the resource project and its direct project references are searched; references of
    /// references are not followed, and invalid or unresolved references are skipped.
    /// </summary>
    private static void FindAllAvailableResources(IProject codeProject, IProject resourceProject, ICollection<ResourceFile> resources)
    {
      if (resourceProject != null)
      {
        FindResource(codeProject, resourceProject, resources);

        foreach (IProjectReference reference in resourceProject.GetProjectReferences())
        {
          if (reference.IsValid)
          {
            var referencedProject = reference.ResolveReferencedProject();

            if (referencedProject != null)
              FindResource(codeProject, referencedProject, resources);
          }
        }
      }
    }

    private static void FindResource(IProject codeProject, IProject resourceProject, ICollection<ResourceFile> resources)
    {
      ResourceManager manager = GetInstance(resourceProject);

      foreach (ResourceFile resourceFile in manager.ResourceFiles)
      {
        // Each resource project is asked through its own manager, so its code provider decides
        // whether the file is usable from codeProject; files it rejects are left out.
        if (manager.GetCodeProvider(resourceFile).IsAvailable(resourceFile, codeProject))
          resources.Add(resourceFile);
      }
    }

    #endregion
  }
}
