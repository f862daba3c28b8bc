// Stand-in for the host's API: JetBrains.ProjectModel (and VSAddin.ProjectModel), written from the plug-in's
// calls only. The stand-in's solution model (StandIn.ProjectModel) implements these interfaces.
using System;
using System.Collections.Generic;
using JetBrains.ComponentModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.Util;

namespace JetBrains.ProjectModel
{
  public interface IProjectElement
  {
    IProject GetProject();
    ISolution GetSolution();
    bool IsValid { get; }
  }

  public interface IProjectModelElement : IProjectElement
  {
    void Accept(ProjectVisitor visitor);
  }

  public interface IProjectItem : IProjectModelElement
  {
    string Name { get; }
    FileSystemPath Location { get; }
    IProjectFolder ParentFolder { get; }
    ProjectItemKind Kind { get; }
    ICollection<IProjectItem> GetSubItems();
  }

  public interface IProjectFolder : IProjectItem
  {
    IProjectItem GetSubItem(string name);
  }

  public interface IProject : IProjectFolder
  {
    T GetComponent<T>() where T : class;
    ICollection<IProjectReference> GetProjectReferences();
    bool IsWebApplication();
    bool IsWebProject { get; }
    ProjectKind ProjectKind { get; }
    bool References(IProject project);
    IProjectItem FindProjectItemByLocation(FileSystemPath location);
    ProjectFileType LanguageType { get; }
  }

  public interface IProjectFile : IProjectItem
  {
    ProjectFileType LanguageType { get; }
    DateTime LastWriteTime { get; }
    bool IsMissing { get; }
    ICollection<IProjectFile> GetDependentFiles();
    IProjectFile GetDependsUponItemForItem();
    bool GetGeneratedByToolProperty();
    string GetPersistentID();
    string GetPresentableProjectPath();
    void MarkReconciledWithExternalVersion();
  }

  public interface ISolution
  {
    T GetComponent<T>() where T : class;
    string Name { get; }
    ICollection<IProject> GetAllProjects();
  }

  public interface IProjectReference
  {
    bool IsValid { get; }
    IProject ResolveReferencedProject();
  }

  public interface IModule
  {
    ISolution GetSolution();
  }

  public interface IModuleReference
  {
  }

  /// <summary>Visits a project model element; folders visit their items.</summary>
  public class ProjectVisitor
  {
    public virtual bool ProcessingIsFinished { get { return false; } }

    public virtual void VisitProjectItem(IProjectItem projectItem) { }

    public virtual void VisitProjectFile(IProjectFile projectFile) { VisitProjectItem(projectFile); }

    public virtual void VisitProjectFolder(IProjectFolder projectFolder)
    {
      VisitProjectItem(projectFolder);
      foreach (IProjectItem item in projectFolder.GetSubItems())
      {
        if (ProcessingIsFinished) return;
        item.Accept(this);
      }
    }

    public virtual void VisitProject(IProject project) { VisitProjectFolder(project); }
  }

  public class RecursiveProjectVisitor : ProjectVisitor
  {
    public RecursiveProjectVisitor() : this(false) { }
    public RecursiveProjectVisitor(bool visitDependentFiles) { VisitDependentFiles = visitDependentFiles; }
    public bool VisitDependentFiles { get; private set; }
  }

  public class DocumentManager
  {
    private static readonly Dictionary<ISolution, DocumentManager> instances = new Dictionary<ISolution, DocumentManager>();
    public static Func<ISolution, DocumentManager> Factory;

    public static DocumentManager GetInstance(ISolution solution)
    {
      DocumentManager manager;
      if (!instances.TryGetValue(solution, out manager)) instances[solution] = manager = Factory(solution);
      return manager;
    }

    public virtual IDocument GetDocument(IProjectFile projectFile) { throw new NotImplementedException(); }
    public virtual IProjectFile GetProjectFile(IDocument document) { throw new NotImplementedException(); }
    /// <summary>
    /// Always reports success without looking at any document, unlike the host, which can fail for
    /// files it cannot make writable.
    /// </summary>
    public virtual ModificationCookie EnsureWritable(params IDocument[] documents) { return new ModificationCookie(EnsureWritableResult.SUCCESS); }
    public virtual void SaveDocument(IDocument document) { throw new NotImplementedException(); }
    public object ChangeProvider { get { return this; } }
  }

  public class ProjectFileLanguageServiceManager
  {
    public static readonly ProjectFileLanguageServiceManager Instance = new ProjectFileLanguageServiceManager();
    public PsiLanguageType GetPsiLanguageType(IProjectFile projectFile) { return GetPsiLanguageType(projectFile.LanguageType); }
    public PsiLanguageType GetPsiLanguageType(IProject project) { return GetPsiLanguageType(project.LanguageType); }
    public PsiLanguageType GetPsiLanguageType(ProjectFileType type) { return type == null ? PsiLanguageType.UNKNOWN : type.PsiLanguage; }
  }

  /// <summary>A file's language, by extension; compared by reference.</summary>
  public class ProjectFileType
  {
    private ProjectFileType(string name, PsiLanguageType psiLanguage) { Name = name; PsiLanguage = psiLanguage; }
    public string Name { get; private set; }
    public PsiLanguageType PsiLanguage { get; private set; }
    public static readonly ProjectFileType CSHARP = new ProjectFileType("CSHARP", PsiLanguageType.CSHARP);
    public static readonly ProjectFileType VBASIC = new ProjectFileType("VBASIC", PsiLanguageType.VBASIC);
    public static readonly ProjectFileType RESX = new ProjectFileType("RESX", PsiLanguageType.XML);
    public static readonly ProjectFileType XML = new ProjectFileType("XML", PsiLanguageType.XML);
    public static readonly ProjectFileType ASP = new ProjectFileType("ASP", PsiLanguageType.UNKNOWN);
    public static readonly ProjectFileType UNKNOWN = new ProjectFileType("UNKNOWN", PsiLanguageType.UNKNOWN);

    public static ProjectFileType ByExtension(string extension)
    {
      switch ((extension ?? string.Empty).ToLowerInvariant())
      {
        case ".cs": return CSHARP;
        case ".vb": return VBASIC;
        case ".resx": return RESX;
        case ".xml": case ".config": return XML;
        case ".aspx": case ".ascx": case ".master": case ".asax": return ASP;
        default: return UNKNOWN;
      }
    }

    public override string ToString() { return Name; }
  }

  public class ProjectModelSynchronizer
  {
    private readonly List<KeyValuePair<IProject, IProjectModelEventHandler>> handlers = new List<KeyValuePair<IProject, IProjectModelEventHandler>>();
    private static readonly Dictionary<ISolution, ProjectModelSynchronizer> instances = new Dictionary<ISolution, ProjectModelSynchronizer>();

    public static ProjectModelSynchronizer GetInstance(ISolution solution)
    {
      ProjectModelSynchronizer synchronizer;
      if (!instances.TryGetValue(solution, out synchronizer)) instances[solution] = synchronizer = new ProjectModelSynchronizer();
      return synchronizer;
    }

    /// <summary>How the host gets the Visual Studio hierarchy of a project item.</summary>
    public static Func<IProjectItem, Microsoft.VisualStudio.Shell.Interop.IVsHierarchy> HierarchyFactory;

    public void AddProjectModelEventHandler(IProject project, IProjectModelEventHandler handler) { handlers.Add(new KeyValuePair<IProject, IProjectModelEventHandler>(project, handler)); }
    public void RemoveProjectModelEventHandler(IProjectModelEventHandler handler) { handlers.RemoveAll(pair => pair.Value == handler); }

    /// <summary>Tells the handlers of the item's project that the host added the item.</summary>
    public void FireItemAdded(IProjectItem item)
    {
      foreach (KeyValuePair<IProject, IProjectModelEventHandler> pair in handlers.ToArray())
        if (pair.Key == item.GetProject()) pair.Value.OnItemAdded(item);
    }

    public void GetHierarchyAndItemIDByProjectItem(IProjectItem item, out Microsoft.VisualStudio.Shell.Interop.IVsHierarchy hierarchy, out uint itemId)
    {
      hierarchy = HierarchyFactory == null ? null : HierarchyFactory(item);
      // The item id is always 0, whatever the item, where the host gives the item's own id in the
      // Visual Studio hierarchy.
      itemId = 0;
    }
  }

  public interface IProjectModelEventHandler
  {
    void OnItemAdded(IProjectItem item);
    void OnBeforeItemRemoved(IProjectItem item);
    void OnBeforeItemMovedOrRenamed(IProjectItem item, string newName, IProjectFolder newFolder);
    void OnReferencesPopulated(bool populated);
    void OnModuleReferenceAdded(IModuleReference reference);
    void OnBeforeModuleReferenceRemoved(IModuleReference reference);
  }

  public interface IProjectComponent : IComponent
  {
    void AfterProjectOpened();
    void BeforeProjectClosed();
  }

  public interface ISolutionComponent : IComponent
  {
    void AfterSolutionOpened();
    void BeforeSolutionClosed();
  }

  public interface IXmlExternalizableSolutionComponent : ISolutionComponent, IXmlExternalizableComponent
  {
  }

  public interface IXmlExternalizableProjectComponent : IProjectComponent, IXmlExternalizableComponent
  {
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
  public class ProjectComponentInterfaceAttribute : Attribute
  {
    /// <summary>
    /// The configurations argument is dropped; only the project kind is kept.
    /// </summary>
    public ProjectComponentInterfaceAttribute(ProgramConfigurations configurations, ProjectKind projectKind) { ProjectKind = projectKind; }
    public ProjectKind ProjectKind { get; private set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ProjectComponentImplementationAttribute : Attribute
  {
    public ProjectComponentImplementationAttribute() { }
    public ProjectComponentImplementationAttribute(ProgramConfigurations configurations) { }
  }

  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
  public class SolutionComponentInterfaceAttribute : Attribute
  {
    public SolutionComponentInterfaceAttribute(ProgramConfigurations configurations) { }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class SolutionComponentImplementationAttribute : Attribute
  {
    public SolutionComponentImplementationAttribute() { }
    public SolutionComponentImplementationAttribute(ProgramConfigurations configurations) { }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class LanguageSpecificImplementationAttribute : Attribute
  {
    public LanguageSpecificImplementationAttribute(string languageName, Type serviceType) { LanguageName = languageName; ServiceType = serviceType; }
    public string LanguageName { get; private set; }
    public Type ServiceType { get; private set; }
  }

  public enum BuildAction { NONE, COMPILE, CONTENT, EMBEDDED_RESOURCE }

  /// <summary>What the stand-in's project files tell about themselves beyond IProjectFile.</summary>
  public interface IProjectFileProperties
  {
    BuildAction BuildAction { get; }
    string CustomTool { get; }
    string CustomToolOutput { get; }
  }

  public static class BuildActionProperty
  {
    public static BuildAction GetBuildActionProperty(IProjectFile projectFile) { return GetByProjectItem(projectFile); }
    public static BuildAction GetByProjectItem(IProjectItem item)
    {
      var properties = item as IProjectFileProperties;
      return properties == null ? BuildAction.NONE : properties.BuildAction;
    }
  }

  public static class DependsUponRelationship
  {
    public static IProjectFile GetDependsUponItemForItem(IProjectItem item)
    {
      var file = item as IProjectFile;
      return file == null ? null : file.GetDependsUponItemForItem();
    }
  }

  public static class DependentRelationship
  {
    public static IProjectFile[] GetDependentFiles(IProjectFile projectFile) { return new List<IProjectFile>(projectFile.GetDependentFiles()).ToArray(); }
  }

  public static class GeneratedByToolProperty
  {
    public static bool GetByProjectFile(IProjectFile projectFile) { return projectFile.GetGeneratedByToolProperty(); }
  }

  public static class IsWebApplicationProperty
  {
    public static bool IsWebApplication(IProject project) { return project != null && project.IsWebApplication(); }
  }

  public enum ProjectItemKind { PHYSICAL_FILE, FILE = PHYSICAL_FILE, PHYSICAL_DIRECTORY, PROJECT }

  [Flags]
  public enum ProjectKind
  {
    REGULAR_PROJECT = 1, WEB_SITE = 2, ONLINE_APPLICATION = 4, MISC_FILES_PROJECT = 8, PHYSICAL_FOLDER = 16,
    HOST_ASP_PROJECT_KIND = 32, CS_PROJECT_TYPE_GUID = 64
  }

  public class SolutionManager
  {
    public static readonly SolutionManager Instance = new SolutionManager();
    public ISolution CurrentSolution { get; set; }
  }

  public class FileSystemTracker
  {
    public static readonly FileSystemTracker Instance = new FileSystemTracker();
    /// <summary>
    /// Does nothing; the host commits its pending file system changes here.
    /// </summary>
    public void CommitChanges(ITaskExecutor executor) { }
  }
}

namespace JetBrains.VSAddin.ProjectModel
{
  public class ChangeManager
  {
    public static readonly ChangeManager Instance = new ChangeManager();
    public event EventHandler<ChangeEventArgs> Changed;
    public bool IsInChange { get; private set; }
    /// <summary>
    /// Runs the action at once; IsInChange is never set here, so there is no change to wait for.
    /// </summary>
    public void ExecuteAfterChange(JetBrains.Shell.Action action) { action(); }

    /// <summary>Tells the listeners that the provider changed what change says.</summary>
    public void OnProviderChanged(object provider, object change)
    {
      if (Changed != null) Changed(this, new ChangeEventArgs(new ChangeMap(provider, change)));
    }
  }

  public class ChangeMap
  {
    private readonly object provider;
    private readonly object change;
    public ChangeMap(object provider, object change) { this.provider = provider; this.change = change; }
    public object GetChange(object changeProvider) { return changeProvider == provider ? change : null; }
  }

  public class ChangeEventArgs : EventArgs
  {
    public ChangeEventArgs(ChangeMap changeMap) { ChangeMap = changeMap; }
    public ChangeMap ChangeMap { get; private set; }
  }
}
