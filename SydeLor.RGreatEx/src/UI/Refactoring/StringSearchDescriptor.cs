/*
 * Search-results descriptor for string searches. It starts empty or with given results, and Search
 * runs the request and pushes what it finds through SetResults. The results view holds a shell
 * read lock during each tree update. Titles and the typed Request come from the
 * StringSearchRequest passed in.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.IDE.TreeBrowser;
using JetBrains.ReSharper.Feature.Services.Search;
using JetBrains.ReSharper.Features.Common.Occurences;
using JetBrains.ReSharper.Features.Finding.Search;
using JetBrains.TreeModels;
using JetBrains.UI.TreeView;
using JetBrains.Util;

namespace SydeLor.RGreatEx.UI.Refactoring
{
  public class StringSearchDescriptor : SearchDescriptor
  {
    /// <summary>
    /// Starts with an empty result set; results arrive later through Search.
    /// </summary>
    public StringSearchDescriptor(StringSearchRequest request):
      this(request, EmptyArray<IOccurence>.Instance)
    {
    }

    public StringSearchDescriptor(StringSearchRequest request, ICollection<IOccurence> results) : base(request, results)
    {
      // Occurrences are kept separate, not merged, and element extensions are drawn.
      MergeOccurences = false;
      DrawElementExtensions = true;
    }

    public TreeSectionModel Model
    {
      // The cast throws if the base model is not a TreeSectionModel.
      get { return (TreeSectionModel)base.Model; }
    }

    public new StringSearchRequest Request
    {
      get { return (StringSearchRequest)base.Request; }
    }

    public override string ActionBarID
    {
      get { return "SydeLor.RGreatEx.StringSearchDescriptor.ActionBar"; }
    }

    public override string ContextMenuID
    {
      get { return "SydeLor.RGreatEx.StringSearchDescriptor.ContextMenu"; }
    }

    /// <summary>
    /// The request performs the search with the given progress indicator, and the results go
    /// through the SetResults override below.
    /// </summary>
    public void Search(IProgressIndicator progress)
    {
      ICollection<IOccurence> items = Request.Search(progress);
      SetResults(items);
    }

    public override TreeModelPresentableView CreateView(TreeModelBrowserPanel panel, TreeModel model)
    {
      TreeModelPresentableView treeView = new TreeModelViewChecked(model, this);
      // A read lock is acquired when an update starts and released when it finishes, so these two
      // events must stay paired or the lock leaks.
      treeView.UpdateStarted += (sender, e) => Shell.Instance.Locks.AcquireReadLock();
      treeView.UpdateFinished += (sender, e) => Shell.Instance.Locks.ReleaseReadLock();
      return treeView;
    }

    protected override void SetResults(ICollection<IOccurence> items)
    {
      base.SetResults(items);
      // After the base stores the results, the first section is removed if any exist, and then a
      // view update is requested.
      if (Model.Sections.Count > 0)
        Model.Sections.RemoveAt(0);
      RequestUpdate(UpdateKind.Update, true);
    }

    public override string GetResultsTitle(OccurenceSection section)
    {
      // Section titles are delegated to the request.
      return Request.GetResultsTitle(section);
    }
  }
}
