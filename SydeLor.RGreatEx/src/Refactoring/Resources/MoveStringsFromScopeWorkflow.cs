/*
 * Moves string literals collected from a set of project files into one resource file, then
 * rewrites each literal to use a resource accessor. Initialize reads the files, solution and
 * language from the data context, checks that the project has a resource manager and at least one
 * available resource, and builds the initial page. items_ and resourceFile_ are set only through
 * SetChanges, which must be called before PreExecute and Execute because both dereference them.
 * PreExecute picks a provider, makes the files writable, adds the keys and runs the custom tool.
 * Execute swaps literals for accessors. modifiedFiles_ collects the touched files across these
 * steps, and PostExecute optimizes using directives in those files when OptimizeUsings is set.
 */
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Features.Altering.CodeCleanup;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Services;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Conflicts;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Util;

using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services.Visitors;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromScope;
using SydeLor.RGreatEx.Utils;

using System;
using System.Collections.Generic;

namespace SydeLor.RGreatEx.Refactoring.Resources
{
  using JetBrains.Annotations;

  public class MoveStringsFromScopeWorkflow : RefactoringWorkflow
  {
    /// <summary>
    /// Items to move, each pairing a key name with the literals that carry it; null until
    /// SetChanges is called.
    /// </summary>
    private ICollection<ResourceItem> items_;

    /// <summary>
    /// Files touched by the refactoring: the resource file and the source files holding valid
    /// literals (added in PreExecute), plus files where Execute replaced a literal. EnsureWritable
    /// and DoOptimize walk it, and the set visits a file with many literals only once.
    /// </summary>
    private readonly HashSet<IProjectFile> modifiedFiles_;

    [CanBeNull]
    private PsiLanguageType invocationLanguage = PsiLanguageType.UNKNOWN;

    private InitialPage initialPage;

    private bool optimizeUsings;

    private ResourceFile resourceFile_;

    private ResourceManager resourceFileManager;

    private ResourceProvider resourceProvider_;

    private IList<IProjectFile> scope;

    private ISolution solution_;

    public MoveStringsFromScopeWorkflow()
    {
      modifiedFiles_ = new HashSet<IProjectFile>();
    }

    public override string Title
    {
      get
      {
        return SR.MoveAllStringsToResource;
      }
    }

    public override IConflictSearcher ConflictSearcher
    {
      get { return null; }
    }

    [NotNull]
    public override IRefactoringPage FirstPendingRefactoringPage
    {
      get
      {
        return initialPage;
      }
    }

    public override bool MightModifyManyDocuments
    {
      get { return true; }
    }

    public override PsiLanguageType InvocationLanguage
    {
      get { return invocationLanguage; }
    }

    public IList<IProjectFile> Scope
    {
      get { return scope; }
    }

    public ISolution Solution
    {
      get { return solution_; }
    }

    public IProject Project
    {
      // Needs a non-empty Scope; Initialize checks Count > 0 before anything reads this property.
      get { return ProjectModelUtil.GetRootProject(Scope[0]); }
    }

    public bool OptimizeUsings
    {
      get => optimizeUsings;
      set => optimizeUsings = value;
    }

    public override bool IsAvailable([NotNull] IDataContext dataContext)
    {
      var cleanupScopeAnalyzer = new CodeCleanupFilesCollector(dataContext);


      // Only project, solution and selection scopes qualify. Within them, only a project item that
      // is the miscellaneous-files project disables the action; an item that is not an IProject
      // leaves it enabled.
      switch (cleanupScopeAnalyzer.GetActionScope())
      {
        case ActionScope.Project:
        case ActionScope.Solution:
        case ActionScope.Selection:
          var item = cleanupScopeAnalyzer.ProjectItem as IProject;

          if (item != null) { return item.ProjectKind != ProjectKind.MISC_FILES_PROJECT; }

          {
            return true;
          }

        default:
          return false;
      }
    }

    public override bool Initialize([NotNull] IDataContext context)
    {
      // Scope, solution and language all come from the same data context; a null solution or an
      // empty scope makes Initialize return false without a message.
      scope = ProjectFileCollector.GetFiles(context);
      solution_ = context.GetData(JetBrains.IDE.DataConstants.SOLUTION);
      invocationLanguage = context.GetData(JetBrains.ReSharper.Psi.Services.DataConstants.PSI_LANGUAGE_TYPE);
      if (scope.Count > 0 && Solution != null)
      {
        if (invocationLanguage == null)
        {
          invocationLanguage = ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(Project);
        }
        // A missing resource manager or an empty resource list is reported to the user, and the
        // refactoring stops before any page is built.
        ResourceManager manager = ResourceManager.GetInstance(Project);
        if (manager == null)
        {
          MessageBox.ShowInfo(SR.CantFindResourceManagerFormat(Project.Name), Title);
          return false;
        }
        ICollection<ResourceFile> availableResourceCollection = ResourceManager.GetAvailableResources(Project);
        if (availableResourceCollection.Count == 0)
        {
          MessageBox.ShowInfo(SR.SupportedResourceNotFoundFormat(manager.Project.Name), Title);
          return false;
        }
        initialPage = new InitialPage(this);
        return true;
      }
      return false;
    }

    public override bool PreExecute(Func<ITaskExecutor> creator)
    {
      // Runs the private PreExecute as a cancelable task and returns whatever ExecuteTask reports.
      return creator().ExecuteTask(SR.AddingStringsToResourceProgress, TaskCancelable.YES, PreExecute);
    }

    private void PreExecute([NotNull] IProgressIndicator pi)
    {
      // Cleared so a repeated run does not carry files over from an earlier attempt.
      modifiedFiles_.Clear();
      try
      {
        resourceFileManager = ResourceManager.GetInstance(Project);
        var literals = initialPage.GetLiterals();
        // The chosen provider must be able to produce code for every literal that the initial page
        // returns.
        resourceProvider_ = resourceFileManager.GetResourceProvider(resourceFile_, provider => provider.CanGetCodeForStrings(resourceFile_, literals));

        pi.TaskName = SR.MoveAllStringsToResource;
        pi.Start(4);
        pi.CurrentItemText = SR.EnsuringWritableFilesProgress;
        DocumentManager manager = DocumentManager.GetInstance(Solution);
        // The resource file is made writable first; if that fails, the whole step is cancelled
        // before any key is collected.
        using (ModificationCookie cookie = manager.EnsureWritable(new IDocument[] { manager.GetDocument(resourceFile_.ProjectFile) }))
        {
          if (cookie.EnsureWritableResult == EnsureWritableResult.FAILURE)
          {
            throw new ProcessCancelledException();
          }
          // Keys compare case-insensitively, and the first item wins: with items named "Title" and
          // "title", only the first is added to the resource file.
          var keysTable = new Dictionary<string, ResourceEntry>(StringComparer.OrdinalIgnoreCase);
          var projectFiles = new HashSet<IProjectFile>();
          foreach (ResourceItem item in items_)
          {
            // Items without literals are skipped; after cancellation the remaining items are
            // iterated but do nothing.
            if (pi.IsNotCanceled() && item.Strings.Count > 0)
            {
              foreach (StringLiteralDescriptor stringDescriptor in item.Strings)
              {
                if (stringDescriptor.Expression.IsValid())
                {
                  string value = PsiService.GetInstance(stringDescriptor.Expression).GetValueSafety(stringDescriptor.Expression);
                  if (value != null && pi.IsNotCanceled())
                  {
                    // An item is added once, on its first literal whose value the provider accepts
                    // under the item's name.
                    if (resourceProvider_.CanAddStringWithKey(resourceFile_, value, item.Name))
                    {
                      if (!keysTable.ContainsKey(item.Name))
                      {
                        keysTable.Add(item.Name, item);
                      }
                    }
                  }
                  // Every valid literal's file is recorded, even when its value is null or its key
                  // was rejected, because Execute may still rewrite it.
                  projectFiles.Add(stringDescriptor.ProjectFile);
                }
              }
            }
          }
          modifiedFiles_.Add(resourceFile_.ProjectFile);
          modifiedFiles_.UnionWith(projectFiles);
          // Source files are made writable only after the resource file cookie is held, so a
          // failure here also cancels before anything is written.
          EnsureWritable(manager, pi);
          pi.Advance(1);


          pi.CurrentItemText = SR.AddingStringsToResourceProgress;
          if (keysTable.Count > 0)
          {
            // Keys are added in a single call and only when at least one passed the checks.
            resourceProvider_.AddStringsToResxFile(resourceFile_, keysTable);
          }
          pi.Advance(1);
        }

        pi.CurrentItemText = SR.RuningCustomToolProgress;
        // Runs the resource file's custom tool after the strings are added, once the writable
        // cookie has been released.
        CustomToolProperty.RunCustomTool(resourceFile_.ProjectFile);
        pi.Advance(1);
      }
      catch (InvalidOperationException ex)
      {
        // The inner exception message is appended directly to the outer one, and the error is then
        // turned into a cancellation.
        if (ex.InnerException != null) { MessageBox.ShowError(ex.Message + ex.InnerException.Message, "RGreatEx"); }
        else { MessageBox.ShowError(ex.Message, "RGreatEx"); }


        throw new ProcessCancelledException();
      }
      catch (ProcessCancelledException)
      {
        throw;
      }
      catch (Exception ex)
      {
        // Any other failure is logged without a message and also ends as a cancellation; an
        // existing cancellation passes through unchanged.
        Logger.LogExceptionSilently(ex);
        throw new ProcessCancelledException();
      }
      finally
      {
        pi.Stop();
      }
    }

    private void EnsureWritable(DocumentManager manager, [NotNull]
    IProgressIndicator pi)
    {
      // Every recorded file must become writable; the first failure throws a cancellation, and
      // after the user cancels the rest are skipped.
      foreach (IProjectFile projectFile in modifiedFiles_)
      {
        if (pi.IsNotCanceled())
        {
          using (ModificationCookie cookie = manager.GetDocument(projectFile).EnsureWritable())
          {
            if (cookie.EnsureWritableResult == EnsureWritableResult.FAILURE)
            {
              throw new ProcessCancelledException();
            }
          }
        }
      }
    }

    public override void RollbackPreExecute(Func<ITaskExecutor> creator)
    {
    }

    /// <summary>
    /// For each item and each literal, looks up the resource key that holds the literal's value,
    /// fetches that key's accessors and lets the provider rewrite the expression. The outer
    /// indicator has one unit, and each item gets a nested sub-indicator sized to its literal
    /// count.
    /// </summary>
    public override void Execute(IProgressIndicator progressIndicator)
    {
      progressIndicator.TaskName = SR.MoveAllStringsToResource;
      progressIndicator.Start(1);
      try
      {
        using (var subPi1 = new SubProgressIndicator(progressIndicator, 1f))
        {
          subPi1.CurrentItemText = SR.GetingTypedAccessForStringsProgress;
          subPi1.Start(items_.Count);

          foreach (ResourceItem item in items_)
          {
            string key = item.Name;
            using (var subPi = new SubProgressIndicator(subPi1, 1f))
            {
              subPi.CurrentItemText = SR.GetingTypedAccessForStringsProgress;
              subPi.Start(item.Strings.Count);
              foreach (StringLiteralDescriptor stringDescriptor in item.Strings)
              {
                if (subPi.IsNotCanceled())
                {
                  IProjectFile projectFile = stringDescriptor.ProjectFile;
                  string value = PsiService.GetInstance(stringDescriptor.Expression).GetValueSafety(stringDescriptor.Expression);

                  if (subPi.IsNotCanceled())
                  {
                    if (value != null)
                    {
                      // Passes the item name along with the value; a null result leaves the
                      // literal unchanged.
                      string oldKey = resourceProvider_.FindResourceStringWithKey(resourceFile_, value, key);
                      if (oldKey != null)
                      {
                        IList<ResourceAccessor> accessorsList = resourceProvider_.GetResourceAccessors(resourceFile_, oldKey);
                        if (accessorsList.Count > 0)
                        {
                          // A file is recorded only when the provider reports a replacement by
                          // returning non-null.
                          if (resourceProvider_.UseResourceAccessors(stringDescriptor.Expression, accessorsList) != null)
                          {
                            modifiedFiles_.Add(projectFile);
                          }
                        }
                      }
                    }
                  }
                }

                // Progress advances for every literal, including skipped or cancelled ones, so the
                // sub-indicator reaches its count.
                subPi.Advance(1);
              }
            }
          }
        }
      }
      finally
      {
        progressIndicator.Stop();
      }
    }

    public override void PostExecute(Func<ITaskExecutor> creator)
    {
      // When the option is on, the current command is ended and a new one is started, so using
      // optimization runs as a separate command. Any failure other than cancellation is only
      // logged, which leaves the moved strings in place.
      if (OptimizeUsings)
      {
        try
        {
          CommandProcessor.Instance.EndCommand();
          CommandProcessor.Instance.BeginCommand(SR.OptimizeUsingsCommand);
          PostExecute(NullProgressIndicator.Instance);
        }
        catch (ProcessCancelledException)
        {
          throw;
        }
        catch (Exception ex)
        {
          Logger.LogExceptionSilently(ex);
        }
      }
    }

    private void PostExecute(IProgressIndicator pi)
    {
      ISolution solution = resourceFile_.ProjectFile.GetSolution();

      // Documents are committed before the transaction so the PSI reflects the edits made in
      // Execute.
      PsiUtil.CommitAllDocuments();

      // The transaction passes pi to DoOptimize as the first element of args.
      PsiManager.GetInstance(solution).DoTransaction(DoOptimize, pi);
    }

    /// <summary>
    /// Optimizes using directives in each recorded file through the provider chosen in PreExecute,
    /// skipping the remaining files once the user cancels.
    /// </summary>
    private void DoOptimize(params object[] args)
    {
      var pi = (IProgressIndicator)args[0];
      pi.TaskName = SR.OptimizingUsingDirectivesInProgress;
      pi.Start(modifiedFiles_.Count);
      try
      {
        foreach (IProjectFile file in modifiedFiles_)
        {
          if (pi.IsNotCanceled())
          {
            pi.CurrentItemText = SR.OptimizingUsingDirectivesInProgressFormat(file.Name);
            resourceProvider_.OptimizeUsings(file, pi);
          }
        }
      }
      finally
      {
        pi.Stop();
      }
    }

    /// <summary>
    /// Holds nothing that external changes could invalidate, so it only runs the indicator and
    /// reports success.
    /// </summary>
    public override bool RecoverAfterExternalChanges(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      progressIndicator.Stop();
      return true;
    }

    public override bool CheckInternalState(IProgressIndicator progressIndicator)
    {
      return true;
    }

    /// <summary>
    /// Must be called before PreExecute; the collection is stored as given.
    /// </summary>
    public void SetChanges(ICollection<ResourceItem> items, ResourceFile resourceFile)
    {
      items_ = items;
      resourceFile_ = resourceFile;
    }
  }
}
