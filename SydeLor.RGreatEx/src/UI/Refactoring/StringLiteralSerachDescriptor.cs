/*
 * Presents the string literals found by a StringLiteralsSearchRequest as an occurrence browser.
 * Search either reruns the request or reuses the keys of the request's refactoringChanges. Each
 * new result set is passed to SetResults, which also asks for a covering update of the browser
 * view. UseSettings is forwarded to the request only when a reload is done.
 */
using System;
using System.Collections.Generic;
using JetBrains.ReSharper.CodeView.Occurences;
using JetBrains.Shell.Progress;
using JetBrains.Util.DataStructures.TreeModel;


namespace SydeLor.RGreatEx.UI.Refactoring
{
  public class StringLiteralSerachDescriptor : OccurenceBrowserDescriptor
  {
    private readonly StringLiteralsSearchRequest request;
    private bool useSettings_;

    public StringLiteralSerachDescriptor(bool useSettings, StringLiteralsSearchRequest request)
      : base(request.Solution)
    {
      if (request == null)
        throw new ArgumentNullException("request");

      this.request = request;
      // Occurrence merging is switched off for this descriptor.
      MergeOccurences = false;
      useSettings_ = useSettings;
    }

    public StringLiteralsSearchRequest Request 
    {
      get 
      {
        return request;
      }
    }

    public override string Title 
    {
      get 
      {
        return Common.SR.Stringliterals;
      }
    }
    
    public bool UseSettings 
    {
      get 
      {
        return useSettings_;
      }
      set 
      {
        useSettings_ = value;
      }
    }

    public override TreeModel Model 
    {
      get 
      {
        // Returns the model of the first occurrence section, or null when there are no sections or
        // the collection is empty.
        if (OccurenceSections != null)
        {
          foreach (var occurenceSection in OccurenceSections)
            return occurenceSection.Model;
        }

        return null;
      }
    }

    protected override void SetResults(ICollection<IOccurence> items)
    {
      base.SetResults(items);
      // Requests a covering update after each result set is stored.
      RequestUpdate(JetBrains.ReSharper.TreeModelBrowser.UpdateKind.Covering, true);
    }

    public void Search()
    {
      // Reuses the existing changes without reloading and reports no progress.
      Search(false, NullProgressIndicator.INSTANCE);
    }

    public void Search(bool reload, IProgressIndicator progresIndicator)
    {
      // With reload the request runs a new search using the current UseSettings value; without it,
      // the existing keys of refactoringChanges are shown again.
      if (reload)
        SetResults(request.Search(UseSettings, progresIndicator));
      else
        SetResults(request.refactoringChanges.Keys);
    }
  }
}
