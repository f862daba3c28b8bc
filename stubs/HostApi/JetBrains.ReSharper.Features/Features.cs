// Stand-in for the host's API: search results UI, go-to matching, code cleanup scope, navigation and ASP.NET helpers
// (CodeView.*, Features.*, CodeInsight.*, TreeModelBrowser, TreeModels, Asp), written from the plug-in's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using JetBrains.ActionManagement;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Features.Common.Occurences;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.UI.PopupMenu;
using JetBrains.UI.TreeView;

namespace JetBrains.TreeModels
{
  public class TreeModel : JetBrains.Util.DataStructures.TreeModel.TreeModel
  {
  }
}

namespace JetBrains.ReSharper.TreeModelBrowser
{
  public enum UpdateKind { Update, Covering, Structure }

  public class TreeModelBrowserDescriptor
  {
    public bool MergeOccurences { get; set; }
    public bool DrawElementExtensions { get; set; }
    public int UpdateRequests { get; private set; }
    /// <summary>
    /// Both overloads ignore the kind and immediate arguments; the request is only counted, and no
    /// view is updated.
    /// </summary>
    protected void RequestUpdate(UpdateKind kind, bool immediate) { UpdateRequests++; }
    protected void RequestUpdate(JetBrains.IDE.TreeBrowser.UpdateKind kind, bool immediate) { UpdateRequests++; }
  }
}

namespace JetBrains.ReSharper.Features.Common.Occurences
{
  public interface IOccurence
  {
    bool IsValid { get; }
  }

  /// <summary>A found range of text in a document.</summary>
  public class TextualOccurence : IOccurence
  {
    public TextualOccurence(ISolution solution, DocumentRange range) { Solution = solution; Range = range; }
    public TextualOccurence(IProjectFile file, JetBrains.Util.TextRange range)
      : this(file.GetSolution(), new DocumentRange(JetBrains.ProjectModel.DocumentManager.GetInstance(file.GetSolution()).GetDocument(file), range)) { }
    public ISolution Solution { get; private set; }
    public DocumentRange Range { get; private set; }
    public virtual bool IsValid { get { return Range.IsValid(); } }
  }

  public class TreeSectionModel : JetBrains.TreeModels.TreeModel
  {
    private readonly List<OccurenceSection> sections = new List<OccurenceSection>();
    public IList<OccurenceSection> Sections { get { return sections; } }
  }

  public class OccurenceSection
  {
    public OccurenceSection(ICollection<IOccurence> occurences)
    {
      Occurences = occurences;
      Model = new TreeSectionModel();
      foreach (IOccurence occurence in occurences) Model.Nodes.Add(new JetBrains.Util.DataStructures.TreeModel.TreeModelNode(occurence));
    }
    public ICollection<IOccurence> Occurences { get; private set; }
    public int TotalCount { get { return Occurences.Count; } }
    public int FilteredCount { get { return Occurences.Count(o => o.IsValid); } }
    public JetBrains.TreeModels.TreeModel Model { get; private set; }
  }

  public static class NounUtil
  {
    public static string GetPlural(string noun) { return noun.EndsWith("s") ? noun + "es" : noun + "s"; }
  }
}

namespace JetBrains.ReSharper.CodeView.Occurences
{
  using JetBrains.ReSharper.TreeModelBrowser;
  using JetBrains.Util.DataStructures.TreeModel;

  public class OccurenceBrowserDescriptor : TreeModelBrowserDescriptor
  {
    private readonly List<OccurenceSection> sections = new List<OccurenceSection>();
    public OccurenceBrowserDescriptor(ISolution solution) { Solution = solution; }
    public ISolution Solution { get; private set; }
    public virtual string Title { get { return string.Empty; } }
    public virtual TreeModel Model { get { return sections.Count > 0 ? sections[0].Model : null; } }
    public IEnumerable<OccurenceSection> OccurenceSections { get { return sections; } }

    protected virtual void SetResults(ICollection<IOccurence> items)
    {
      sections.Clear();
      sections.Add(new OccurenceSection(items));
    }
  }

  public class OccurencePanel : UserControl
  {
    public OccurencePanel(TreeModelBrowserDescriptor descriptor)
    {
      Descriptor = descriptor;
      var occurences = descriptor as OccurenceBrowserDescriptor;
      if (occurences != null && occurences.Model != null) TreeModelView = CreateTreeModelView(occurences.Model);
    }

    public TreeModelBrowserDescriptor Descriptor { get; private set; }
    public TreeModelPresentableView TreeModelView { get; private set; }
    protected virtual TreeModelPresentableView CreateTreeModelView(TreeModel model) { return new TreeModelPresentableView(model); }
  }
}

namespace JetBrains.ReSharper.Feature.Services.Search
{
  public abstract class SearchRequest
  {
    public abstract ISolution Solution { get; }
    public abstract string Title { get; }
    public abstract ICollection SearchTargets { get; }
    public abstract ICollection<IOccurence> Search(IProgressIndicator progressIndicator);
  }
}

namespace JetBrains.ReSharper.CodeView.Search
{
  public abstract class SearchRequest : JetBrains.ReSharper.Feature.Services.Search.SearchRequest
  {
    public abstract ICollection<IOccurence> Search();
  }
}

namespace JetBrains.ReSharper.Features.Finding.Search
{
  using JetBrains.ReSharper.Feature.Services.Search;
  using JetBrains.ReSharper.TreeModelBrowser;
  using JetBrains.TreeModels;

  public class SearchDescriptor : TreeModelBrowserDescriptor
  {
    public SearchDescriptor(SearchRequest request, ICollection<IOccurence> results)
    {
      Request = request;
      Model = new TreeSectionModel();
      SetResults(results);
    }

    public SearchRequest Request { get; private set; }
    public TreeModel Model { get; private set; }
    public virtual string ActionBarID { get { return string.Empty; } }
    public virtual string ContextMenuID { get { return string.Empty; } }
    public virtual TreeModelPresentableView CreateView(TreeModelBrowserPanel panel, TreeModel model) { return new TreeModelPresentableView(model); }
    public virtual string GetResultsTitle(OccurenceSection section) { return string.Empty; }

    protected virtual void SetResults(ICollection<IOccurence> items)
    {
      ((TreeSectionModel) Model).Sections.Add(new OccurenceSection(items));
    }
  }
}

namespace JetBrains.ReSharper.CodeInsight.Services.GotoByName
{
  using JetBrains.ReSharper.Features.Common.GoToByName;

  public delegate bool CheckForInterrupt();

  public class MatchChecker
  {
    private readonly GoToCamelCasePrefixMatcher matcher;
    public MatchChecker(string mask) { matcher = new GoToCamelCasePrefixMatcher(mask, false, true); }
    public bool CheckMatch(string name) { return matcher.IsMatch(name); }
  }

  public abstract class GotoByNameModel
  {
    public abstract string CaptionText { get; }
    public abstract string CheckBoxText { get; }
    public abstract void CheckBoxChecked(bool boxChecked);
    public abstract bool Ready { get; }
    public abstract string NotReadyMessage { get; }
    protected abstract ICollection<IMenuItemDescriptor> GetFilteredItems(MatchChecker checker, int limit, CheckForInterrupt checkForInterrupt);
    protected abstract void CollectPossibleSuffixes(MatchChecker checker);
    protected abstract bool GotoSelectedItemInternal(IMenuItemDescriptor selectedItem);

    /// <summary>The items the model filters for the mask.</summary>
    public ICollection<IMenuItemDescriptor> GetFilteredItemsTest(string mask) { return GetFilteredItems(new MatchChecker(mask), int.MaxValue, () => false); }
  }
}

namespace JetBrains.ReSharper.Features.Common.GoToByName
{
  /// <summary>Matches a name against a mask: '*' and '?' wildcards, case-insensitive, from the start of the name.</summary>
  public class GoToCamelCasePrefixMatcher
  {
    private readonly Regex regex;

    public GoToCamelCasePrefixMatcher(string mask, bool matchCase, bool prefix)
    {
      // No camel-case hump matching is done: "FB" does not match "FooBar" as it would in the
      // host's matcher; only the wildcards and the start of the name count.
      string pattern = "^" + Regex.Escape(mask ?? string.Empty).Replace(@"\*", ".*").Replace(@"\?", ".") + (prefix ? string.Empty : "$");
      regex = new Regex(pattern, matchCase ? RegexOptions.None : RegexOptions.IgnoreCase);
    }

    public bool IsMatch(string name) { return name != null && regex.IsMatch(name); }
  }
}

namespace JetBrains.ReSharper.CodeInsight
{
  /// <summary>The project items an action works on: the selected ones, else the project of the text control's file.</summary>
  public class ActionFilesCollector
  {
    public class Context
    {
      private readonly IDataContext dataContext;
      public Context(IDataContext dataContext) { this.dataContext = dataContext; }

      public ICollection<IProjectModelElement> ProjectElements
      {
        get { return dataContext.GetData(JetBrains.IDE.DataConstants.SELECTED_PROJECT_ELEMENTS) ?? new IProjectModelElement[0]; }
      }

      public IProjectItem ProjectItem { get { return ProjectElements.OfType<IProjectItem>().FirstOrDefault(); } }

      public ActionScope GetActionScope()
      {
        IProjectItem item = ProjectItem;
        if (item is IProject) return ActionScope.Project;
        if (item is IProjectFile) return ActionScope.ProjectFile;
        if (item is IProjectFolder) return ActionScope.Directory;
        return ActionScope.Solution;
      }
    }
  }
}

namespace JetBrains.ReSharper.Features.Altering.CodeCleanup
{
  public class CodeCleanupFilesCollector : JetBrains.ReSharper.CodeInsight.ActionFilesCollector.Context
  {
    public CodeCleanupFilesCollector(IDataContext dataContext) : base(dataContext) { }
  }
}

namespace JetBrains.ReSharper.CodeInsight.Services.Util
{
  public class GlobalIntelliSenseSettings
  {
    public static readonly GlobalIntelliSenseSettings Instance = new GlobalIntelliSenseSettings();
    /// <summary>
    /// Auto-formatting is not turned off here; the call only returns a new WriteLockCookie.
    /// </summary>
    public IDisposable CreateDisableAutoFormatCookie() { return new JetBrains.Application.WriteLockCookie(); }
  }
}

namespace JetBrains.ReSharper.Feature.Services.Navigation
{
  /// <summary>Navigates to an element: its document's text control gets the caret at the element.</summary>
  public static class NavigationManager
  {
    public static void Navigate(IElement element, bool activate)
    {
      IProjectFile file = element.GetProjectFile();
      if (file == null) return;
      JetBrains.TextControl.ITextControl textControl = JetBrains.ReSharper.EditorManager.EditorManager.GetInstance(file.GetSolution()).OpenProjectFile(file, activate);
      textControl.CaretModel.MoveTo(element.GetTreeStartOffset(), JetBrains.TextControl.TextControlScrollType.CENTERED);
      // Prints the file and one-based line after moving the caret, where the host would show the
      // editor.
      Console.WriteLine("[navigate] {0}:{1}", file.Location.FullPath, textControl.Document.GetCoordsByOffset(element.GetTreeStartOffset()).Line + 1);
    }
  }
}

namespace JetBrains.ReSharper.Asp
{
  public class AspDocumentManager
  {
    public static ProjectFileType GlobalResourcesLanguageType { get { return ProjectFileType.RESX; } }
  }
}

namespace JetBrains.ReSharper.Asp.Util
{
  public static class WebFilesUtil
  {
    /// <summary>True for a file inside the web site's App_GlobalResources folder.</summary>
    public static bool InAppGlobalResourcesFolder(IProjectFile file)
    {
      for (IProjectFolder folder = file.ParentFolder; folder != null; folder = folder.ParentFolder)
        if (string.Equals(folder.Name, "App_GlobalResources", StringComparison.OrdinalIgnoreCase)) return true;
      return false;
    }
  }
}
