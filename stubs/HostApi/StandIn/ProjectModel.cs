// Stand-in for the host: the solution model, read from disk (a .sln, or a folder of old-style .csproj/.vbproj files;
// a folder under the solution without a project file is a web site project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.Util;

namespace StandIn
{
  public class Solution : ISolution
  {
    private readonly Dictionary<Type, object> components = new Dictionary<Type, object>();
    public readonly List<Project> Projects = new List<Project>();

    public Solution(string name, string folder) { Name = name; Folder = folder; }
    public string Name { get; private set; }
    public string Folder { get; private set; }
    public ICollection<IProject> GetAllProjects() { return Projects.Cast<IProject>().ToList(); }
    public T GetComponent<T>() where T : class { return Components.Find<T>(components); }
    public void AddComponent(object component) { components[component.GetType()] = component; }

    public IEnumerable<ProjectFile> AllFiles { get { return Projects.SelectMany(p => p.AllFiles); } }

    /// <summary>The project file at the path, or null.</summary>
    public ProjectFile FindFile(string path)
    {
      string full = Path.GetFullPath(path);
      return AllFiles.FirstOrDefault(f => string.Equals(f.Location.FullPath, full, StringComparison.Ordinal));
    }
  }

  internal static class Components
  {
    public static T Find<T>(Dictionary<Type, object> components) where T : class
    {
      object component;
      if (components.TryGetValue(typeof (T), out component)) return (T) component;
      return components.Values.OfType<T>().FirstOrDefault();
    }
  }

  public abstract class ProjectItem : IProjectItem
  {
    protected ProjectItem(string name, string path, ProjectFolder parent) { Name = name; Location = new FileSystemPath(path); Parent = parent; IsValid = true; }
    public string Name { get; private set; }
    public FileSystemPath Location { get; private set; }
    public ProjectFolder Parent { get; private set; }
    public IProjectFolder ParentFolder { get { return Parent; } }
    public abstract ProjectItemKind Kind { get; }
    public bool IsValid { get; set; }
    public virtual IProject GetProject() { return Parent == null ? null : Parent.GetProject(); }
    public ISolution GetSolution() { return ((Project) GetProject()).Solution; }
    public abstract void Accept(ProjectVisitor visitor);
    public virtual ICollection<IProjectItem> GetSubItems() { return new IProjectItem[0]; }
    public override string ToString() { return Location.FullPath; }
  }

  public class ProjectFolder : ProjectItem, IProjectFolder
  {
    public readonly List<ProjectItem> Items = new List<ProjectItem>();
    public ProjectFolder(string name, string path, ProjectFolder parent) : base(name, path, parent) { }
    public override ProjectItemKind Kind { get { return ProjectItemKind.PHYSICAL_DIRECTORY; } }
    public override void Accept(ProjectVisitor visitor) { visitor.VisitProjectFolder(this); }
    public override ICollection<IProjectItem> GetSubItems() { return Items.Cast<IProjectItem>().ToList(); }
    public IProjectItem GetSubItem(string name) { return Items.FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)); }

    public ProjectFolder GetOrAddFolder(string name)
    {
      var folder = GetSubItem(name) as ProjectFolder;
      if (folder == null) Items.Add(folder = new ProjectFolder(name, Path.Combine(Location.FullPath, name), this));
      return folder;
    }

    public IEnumerable<ProjectFile> AllFiles
    {
      get { return Items.SelectMany(i => i is ProjectFolder ? ((ProjectFolder) i).AllFiles : new[] { (ProjectFile) i }); }
    }
  }

  public class Project : ProjectFolder, IProject, IPsiModule
  {
    private readonly Dictionary<Type, object> components = new Dictionary<Type, object>();
    public readonly List<Project> ReferencedProjects = new List<Project>();

    public Project(Solution solution, string name, string folder, string projectFilePath) : base(name, folder, null)
    {
      Solution = solution;
      ProjectFilePath = projectFilePath;
      AssemblyName = name;
      RootNamespace = name;
    }

    public Solution Solution { get; private set; }
    public string ProjectFilePath { get; private set; }
    public string AssemblyName { get; set; }
    public string RootNamespace { get; set; }
    public bool WebApplication { get; set; }
    public ProjectFileType Language { get; set; }
    public override ProjectItemKind Kind { get { return ProjectItemKind.PROJECT; } }
    public override IProject GetProject() { return this; }
    public override void Accept(ProjectVisitor visitor) { visitor.VisitProject(this); }
    public T GetComponent<T>() where T : class { return Components.Find<T>(components); }
    public void AddComponent(object component) { components[component.GetType()] = component; }
    public IEnumerable<object> AllComponents { get { return components.Values; } }
    public ICollection<IProjectReference> GetProjectReferences() { return ReferencedProjects.Select(p => (IProjectReference) new ProjectReference(p)).ToList(); }
    public bool IsWebApplication() { return WebApplication; }
    public bool IsWebProject { get { return ProjectFilePath == null; } }
    public ProjectKind ProjectKind { get { return IsWebProject ? ProjectKind.WEB_SITE : ProjectKind.REGULAR_PROJECT; } }
    public bool References(IProject project) { return ReferencedProjects.Contains(project); }
    public ProjectFileType LanguageType { get { return Language; } }
    public PsiLanguageType PsiLanguage { get { return Language.PsiLanguage; } }
    ISolution IModule.GetSolution() { return Solution; }

    public IProjectItem FindProjectItemByLocation(FileSystemPath location)
    {
      if (Location.Equals(location)) return this;
      return AllItems(this).FirstOrDefault(i => i.Location.Equals(location));
    }

    private static IEnumerable<ProjectItem> AllItems(ProjectFolder folder)
    {
      foreach (ProjectItem item in folder.Items)
      {
        yield return item;
        var sub = item as ProjectFolder;
        if (sub != null) foreach (ProjectItem inner in AllItems(sub)) yield return inner;
      }
    }

    private class ProjectReference : IProjectReference
    {
      private readonly Project project;
      public ProjectReference(Project project) { this.project = project; }
      public bool IsValid { get { return true; } }
      public IProject ResolveReferencedProject() { return project; }
    }
  }

  public class ProjectFile : ProjectItem, IProjectFile, IProjectFileProperties
  {
    public ProjectFile(string name, string path, ProjectFolder parent) : base(name, path, parent)
    {
      LanguageType = ProjectFileType.ByExtension(Path.GetExtension(name));
    }

    public BuildAction BuildAction { get; set; }
    public string CustomTool { get; set; }
    public string CustomToolOutput { get; set; }
    public string CustomToolNamespace { get; set; }
    public string DependentUpon { get; set; }
    public bool AutoGen { get; set; }
    public override ProjectItemKind Kind { get { return ProjectItemKind.PHYSICAL_FILE; } }
    public ProjectFileType LanguageType { get; set; }
    public DateTime LastWriteTime { get { return File.GetLastWriteTime(Location.FullPath); } }
    public bool IsMissing { get { return !File.Exists(Location.FullPath); } }
    public override void Accept(ProjectVisitor visitor) { visitor.VisitProjectFile(this); }

    public IProjectFile GetDependsUponItemForItem()
    {
      return DependentUpon == null ? null : Parent.Items.OfType<ProjectFile>().FirstOrDefault(f => string.Equals(f.Name, Path.GetFileName(DependentUpon), StringComparison.OrdinalIgnoreCase));
    }

    public ICollection<IProjectFile> GetDependentFiles() { return Parent.Items.OfType<ProjectFile>().Where(f => f.GetDependsUponItemForItem() == this).Cast<IProjectFile>().ToList(); }

    public bool GetGeneratedByToolProperty()
    {
      var parent = GetDependsUponItemForItem() as ProjectFile;
      return AutoGen || (parent != null && string.Equals(parent.CustomToolOutput, Name, StringComparison.OrdinalIgnoreCase));
    }

    public string GetPersistentID() { return Location.FullPath; }
    public string GetPresentableProjectPath() { return Location.ConvertToRelativePath(((Project) GetProject()).Location); }
    public void MarkReconciledWithExternalVersion() { }
  }

  /// <summary>Reads a solution: a .sln file, or a folder whose project files (and project-less folders) are its projects.</summary>
  public static class SolutionReader
  {
    private const string WebSiteGuid = "{E24C65DC-7377-472B-9ABA-BC803B73C61A}";
    private const string WebApplicationGuid = "{349c5851-65df-11da-9384-00065b846f21}";

    public static Solution Load(string path)
    {
      path = Path.GetFullPath(path);
      Solution solution;
      if (File.Exists(path))
      {
        solution = new Solution(Path.GetFileNameWithoutExtension(path), Path.GetDirectoryName(path));
        var line = new Regex("^Project\\(\"(?<type>[^\"]+)\"\\)\\s*=\\s*\"(?<name>[^\"]+)\",\\s*\"(?<path>[^\"]+)\"");
        foreach (string text in File.ReadAllLines(path))
        {
          Match match = line.Match(text);
          if (!match.Success) continue;
          string itemPath = Path.Combine(solution.Folder, match.Groups["path"].Value.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar));
          if (string.Equals(match.Groups["type"].Value, WebSiteGuid, StringComparison.OrdinalIgnoreCase)) solution.Projects.Add(ReadWebSite(solution, itemPath));
          else if (File.Exists(itemPath)) solution.Projects.Add(ReadProject(solution, itemPath));
        }
      }
      else
      {
        solution = new Solution(Path.GetFileName(path), path);
        foreach (string directory in Directory.GetDirectories(path).OrderBy(d => d, StringComparer.Ordinal))
        {
          string[] projectFiles = Directory.GetFiles(directory, "*.*proj").Where(f => f.EndsWith(".csproj") || f.EndsWith(".vbproj")).ToArray();
          if (projectFiles.Length > 0) solution.Projects.AddRange(projectFiles.Select(f => ReadProject(solution, f)));
          else if (!Path.GetFileName(directory).StartsWith(".")) solution.Projects.Add(ReadWebSite(solution, directory));
        }
      }
      ResolveReferences(solution);
      return solution;
    }

    private static readonly Dictionary<Project, List<string>> pendingReferences = new Dictionary<Project, List<string>>();

    private static Project ReadProject(Solution solution, string projectPath)
    {
      var document = new XmlDocument();
      document.Load(projectPath);
      var ns = new XmlNamespaceManager(document.NameTable);
      ns.AddNamespace("m", document.DocumentElement.NamespaceURI);
      string prefix = document.DocumentElement.NamespaceURI.Length > 0 ? "m:" : string.Empty;
      Func<string, string> property = name =>
      {
        // The first matching property anywhere in the file is taken and Condition attributes are
        // ignored. MSBuild instead evaluates conditions and lets a later definition of a property
        // win.
        XmlNode node = document.SelectSingleNode(string.Format("//{0}PropertyGroup/{0}{1}", prefix, name), ns);
        return node == null ? null : node.InnerText.Trim();
      };

      string folder = Path.GetDirectoryName(projectPath);
      var project = new Project(solution, Path.GetFileNameWithoutExtension(projectPath), folder, projectPath)
      {
        Language = projectPath.EndsWith(".vbproj") ? ProjectFileType.VBASIC : ProjectFileType.CSHARP,
      };
      project.AssemblyName = property("AssemblyName") ?? project.Name;
      project.RootNamespace = property("RootNamespace") ?? project.Name;
      string guids = property("ProjectTypeGuids");
      project.WebApplication = guids != null && guids.IndexOf(WebApplicationGuid, StringComparison.OrdinalIgnoreCase) >= 0;

      var references = new List<string>();
      foreach (XmlElement item in document.SelectNodes(string.Format("//{0}ItemGroup/*", prefix), ns))
      {
        // Include is taken as one literal path. MSBuild would split it at semicolons and expand
        // wildcards.
        string include = item.GetAttribute("Include").Replace('\\', Path.DirectorySeparatorChar);
        if (item.LocalName == "ProjectReference") { references.Add(Path.GetFullPath(Path.Combine(folder, include))); continue; }
        BuildAction action;
        switch (item.LocalName)
        {
          case "Compile": action = BuildAction.COMPILE; break;
          case "EmbeddedResource": action = BuildAction.EMBEDDED_RESOURCE; break;
          case "Content": action = BuildAction.CONTENT; break;
          case "None": action = BuildAction.NONE; break;
          default: continue;
        }
        ProjectFile file = AddFile(project, include);
        file.BuildAction = action;
        file.DependentUpon = Metadata(item, "DependentUpon");
        file.CustomTool = Metadata(item, "Generator");
        file.CustomToolOutput = Metadata(item, "LastGenOutput");
        file.CustomToolNamespace = Metadata(item, "CustomToolNamespace");
        file.AutoGen = string.Equals(Metadata(item, "AutoGen"), "True", StringComparison.OrdinalIgnoreCase);
      }
      pendingReferences[project] = references;
      return project;
    }

    private static string Metadata(XmlElement item, string name)
    {
      XmlElement element = item.ChildNodes.OfType<XmlElement>().FirstOrDefault(e => e.LocalName == name);
      return element == null ? null : element.InnerText.Trim();
    }

    private static ProjectFile AddFile(Project project, string relativePath)
    {
      string[] parts = relativePath.Split(new[] { Path.DirectorySeparatorChar }, StringSplitOptions.RemoveEmptyEntries);
      ProjectFolder folder = project;
      for (int i = 0; i < parts.Length - 1; i++) folder = folder.GetOrAddFolder(parts[i]);
      var file = new ProjectFile(parts[parts.Length - 1], Path.Combine(folder.Location.FullPath, parts[parts.Length - 1]), folder);
      folder.Items.Add(file);
      return file;
    }

    /// <summary>A web site: every file below the folder; code compiles, .resx files are resources, the rest is content.</summary>
    private static Project ReadWebSite(Solution solution, string folder)
    {
      var project = new Project(solution, Path.GetFileName(folder), folder, null);
      bool anyVb = false, anyCs = false;
      foreach (string path in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(p => p, StringComparer.Ordinal))
      {
        string relative = new FileSystemPath(path).ConvertToRelativePath(new FileSystemPath(folder));
        if (relative.Split(Path.DirectorySeparatorChar).Any(part => part == "bin" || part == "obj" || part.StartsWith("."))) continue;
        ProjectFile file = AddFile(project, relative);
        if (file.LanguageType == ProjectFileType.CSHARP) anyCs = true;
        if (file.LanguageType == ProjectFileType.VBASIC) anyVb = true;
        file.BuildAction = file.LanguageType == ProjectFileType.CSHARP || file.LanguageType == ProjectFileType.VBASIC ? BuildAction.COMPILE
          : file.LanguageType == ProjectFileType.RESX ? BuildAction.EMBEDDED_RESOURCE : BuildAction.CONTENT;
        string dependsUpon = Regex.Replace(file.Name, @"\.(cs|vb)$", string.Empty);
        if (dependsUpon != file.Name && File.Exists(Path.Combine(Path.GetDirectoryName(path), dependsUpon))) file.DependentUpon = dependsUpon;
      }
      project.Language = anyVb && !anyCs ? ProjectFileType.VBASIC : ProjectFileType.CSHARP;
      pendingReferences[project] = new List<string>();
      return project;
    }

    private static void ResolveReferences(Solution solution)
    {
      foreach (Project project in solution.Projects)
      {
        List<string> references;
        if (!pendingReferences.TryGetValue(project, out references)) continue;
        foreach (string path in references)
        {
          Project referenced = solution.Projects.FirstOrDefault(p => p.ProjectFilePath != null && string.Equals(Path.GetFullPath(p.ProjectFilePath), path, StringComparison.Ordinal));
          if (referenced != null) project.ReferencedProjects.Add(referenced);
        }
        pendingReferences.Remove(project);
      }
    }
  }
}
