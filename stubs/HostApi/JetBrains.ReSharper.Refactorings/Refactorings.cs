// Stand-in for the host's API: refactoring workflows, pages, task executors, rename and introduce
// (JetBrains.ReSharper.Refactorings.*), written from the plug-in's calls only.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JetBrains.ActionManagement;
using JetBrains.Application.Progress;
using JetBrains.DataFlow;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.CodeView.Highlighting;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Conflicts;
using JetBrains.TextControl;
using JetBrains.UI.Interop;
using JetBrains.Util;

namespace JetBrains.ReSharper.Refactorings
{
  /// <summary>Marks the plug-in's language services.</summary>
  public interface ILanguageSpecificRefactoringService
  {
  }

  public class RefactoringException : Exception
  {
    public RefactoringException(string message) : base(message) { }
  }
}

namespace JetBrains.ReSharper.Refactorings.Conflicts
{
  public interface IConflictSearcher
  {
  }
}

namespace JetBrains.ReSharper.Refactorings.Workflow
{
  public delegate ITaskExecutor TaskExecutorCreator();

  public interface IInitializationContext
  {
  }

  [Flags]
  public enum CustomPageCommitFlags { None = 0, Batch = 1 }

  /// <summary>The host version 4 workflow shape; the processor runs it.</summary>
  public interface IRefactoringWorkflow
  {
    string Title { get; }
    IConflictSearcher ConflictSearcher { get; }
    ICustomPage FirstPendingCustomPage { get; }
    bool MightModifyManyDocuments { get; }
    PsiLanguageType InvocationLanguage { get; }
    bool IsAvailable(IDataContext context);
    bool Initialize(IDataContext context, IInitializationContext initializationContext);
    bool PreExecute(TaskExecutorCreator taskExecutorCreator);
    void RollbackPreExecute(TaskExecutorCreator taskExecutorCreator);
    void Execute(IProgressIndicator progressIndicator);
    void PostExecute(TaskExecutorCreator taskExecutorCreator);
    bool RecoverAfterExternalChanges(IProgressIndicator progressIndicator);
    bool CheckInternalState(IProgressIndicator progressIndicator);
  }

  /// <summary>The host version 5 workflow shape; it answers the version 4 interface too.</summary>
  public abstract class RefactoringWorkflow : IRefactoringWorkflow
  {
    public abstract string Title { get; }
    public abstract IConflictSearcher ConflictSearcher { get; }
    public virtual IRefactoringPage FirstPendingRefactoringPage { get { return null; } }
    public virtual ICustomPage FirstPendingCustomPage { get { return null; } }
    public abstract bool MightModifyManyDocuments { get; }
    public abstract PsiLanguageType InvocationLanguage { get; }
    public abstract bool IsAvailable(IDataContext context);
    public abstract bool Initialize(IDataContext context);
    public abstract bool PreExecute(Func<ITaskExecutor> creator);
    public abstract void RollbackPreExecute(Func<ITaskExecutor> creator);
    public abstract void Execute(IProgressIndicator progressIndicator);
    public abstract void PostExecute(Func<ITaskExecutor> creator);
    public abstract bool RecoverAfterExternalChanges(IProgressIndicator progressIndicator);
    public abstract bool CheckInternalState(IProgressIndicator progressIndicator);

    bool IRefactoringWorkflow.Initialize(IDataContext context, IInitializationContext initializationContext) { return Initialize(context); }
    bool IRefactoringWorkflow.PreExecute(TaskExecutorCreator creator) { return PreExecute(() => creator()); }
    void IRefactoringWorkflow.RollbackPreExecute(TaskExecutorCreator creator) { RollbackPreExecute(() => creator()); }
    void IRefactoringWorkflow.PostExecute(TaskExecutorCreator creator) { PostExecute(() => creator()); }
  }

  public interface ICustomPage
  {
    Control UI { get; }
    string Title { get; }
    string Description { get; }
    bool ContinueEnabled { get; }
    event EventHandler ContinueEnabledChanged;
    bool Initialize(IProgressIndicator progressIndicator);
    bool ConfirmBeforeShow();
    bool RefreshContents(IProgressIndicator progressIndicator);
    ICustomPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags);
  }

  public interface IRefactoringPage
  {
    EitherControl View { get; }
    string Title { get; }
    string Description { get; }
    bool IsBatchMode { get; }
    IProperty<bool> ContinueEnabled { get; }
    bool Initialize(IProgressIndicator progressIndicator);
    bool RefreshContents(IProgressIndicator progressIndicator);
    IRefactoringPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags);
    bool ConfirmBeforeShow();
  }

  /// <summary>Runs a workflow: IsAvailable, Initialize, the pages, PreExecute, Execute, PostExecute.</summary>
  public class WorkflowProcessor
  {
    public static Action<WorkflowProcessor> Runner;

    public WorkflowProcessor(IRefactoringWorkflow workflow, ISolution solution) { Workflow = workflow; Solution = solution; }
    public IRefactoringWorkflow Workflow { get; private set; }
    public ISolution Solution { get; private set; }
    public IDataContext DataContext { get; set; }

    public void Execute() { Runner(this); }
    public void ExecuteAction() { Runner(this); }
  }

  /// <summary>A text change in a file: the file and the range it covers.</summary>
  public class TextualRefactoringChange
  {
    public TextualRefactoringChange(IProjectFile projectFile, TextRange range)
    {
      ProjectFile = projectFile;
      RangeMarker = new RangeMarker(projectFile, range);
    }

    public TextualRefactoringChange(FindResultText occurence)
      : this(occurence.File.ProjectFile, occurence.DocumentRange.TextRange) { }

    public IProjectFile ProjectFile { get; private set; }
    public RangeMarker RangeMarker { get; private set; }
  }

  public class RangeMarker
  {
    public RangeMarker(IProjectFile projectFile, TextRange range) { ProjectFile = projectFile; Range = range; }
    public IProjectFile ProjectFile { get; private set; }
    public TextRange Range { get; private set; }
    public bool IsValid { get { return Range.IsValid(); } }
    public override bool Equals(object obj) { var other = obj as RangeMarker; return other != null && Equals(other.ProjectFile, ProjectFile) && other.Range.Equals(Range); }
    public override int GetHashCode() { return Range.GetHashCode(); }
  }

  public static class RefactoringWorkflowUtil
  {
    /// <summary>
    /// This stub gives an empty request and the next method does nothing, so no occurrences are
    /// ever highlighted in the editor, unlike the host.
    /// </summary>
    public static CustomHighlightingRequest GetHighlightingRequest(ITextControl textControl, IEnumerable occurrences, bool primary, ISolution solution) { return new CustomHighlightingRequest(); }
    public static void UnhighlightRequest(CustomHighlightingRequest request, ISolution solution) { }
  }

  public enum RenameAvailabilityCheckResult { CanBeRenamed, CanNotBeRenamed }

  public class RenameAvailabilityChecker
  {
    public static RenameAvailabilityCheckResult CheckDeclaredElement(IDeclaredElement element)
    {
      return element != null && element.IsValid() && element.GetDeclarations().Count > 0 ? RenameAvailabilityCheckResult.CanBeRenamed : RenameAvailabilityCheckResult.CanNotBeRenamed;
    }

    public static string GetMessage(RenameAvailabilityCheckResult result) { return result == RenameAvailabilityCheckResult.CanBeRenamed ? string.Empty : "The element has no declarations in the solution."; }
  }

  public class RefactoringDriverStorage
  {
  }

  public class RefactoringDriver
  {
    public RefactoringDriver(RefactoringDriverStorage storage) { }
  }
}

namespace JetBrains.ReSharper.Refactorings.Workflow.WinForms
{
  using JetBrains.ReSharper.Refactorings.Workflow;

  /// <summary>Runs tasks at once, on this thread, with a counting progress indicator.</summary>
  public class UITaskExecutor : ITaskExecutor
  {
    /// <summary>
    /// The thread affinity is ignored, and every task runs at once on the calling thread with no
    /// progress window.
    /// </summary>
    public UITaskExecutor(TaskThreadAffinity affinity) { }
    public UITaskExecutor() { }

    public object ExecuteTask(TaskWithProgress task, string title, out bool cancelled)
    {
      cancelled = false;
      if (BeforeTaskStarted != null) BeforeTaskStarted(this, new JetBrains.Util.EventArgs<System.Threading.Thread>(System.Threading.Thread.CurrentThread));
      try
      {
        return task(new ProgressIndicator { TaskName = title });
      }
      catch (ProcessCancelledException)
      {
        cancelled = true;
        return null;
      }
      finally
      {
        if (AfterTaskFinished != null) AfterTaskFinished(this, new JetBrains.Util.EventArgs<System.Threading.Thread>(System.Threading.Thread.CurrentThread));
      }
    }

    public object ExecuteTaskNonCancelable(TaskWithProgress task, string title) { bool cancelled; return ExecuteTask(task, title, out cancelled); }
    public event EventHandler<JetBrains.Util.EventArgs<System.Threading.Thread>> BeforeTaskStarted;
    public event EventHandler<JetBrains.Util.EventArgs<System.Threading.Thread>> AfterTaskFinished;
    public void Dispose() { }
  }

  /// <summary>The wizard window that shows a workflow's pages.</summary>
  public class RefactoringWizardForm : Form
  {
    public ITaskExecutor CreateTaskExecutor() { return new UITaskExecutor(); }
    public ITaskExecutor CreateTaskExecutor(TaskThreadAffinity affinity) { return new UITaskExecutor(affinity); }
  }
}

namespace JetBrains.ReSharper.Refactorings.Rename
{
  public class AtomicRenameBase
  {
    public AtomicRenameBase(IDeclaredElement element, string newName) { DeclaredElement = element; NewName = newName; }
    public IDeclaredElement DeclaredElement { get; protected set; }
    public string NewName { get; private set; }

    /// <summary>Renames this element and its references as part of the refactoring.</summary>
    public virtual void Rename(RenameRefactoring executer, IProgressIndicator progressIndicator, bool hasConflictsWithDeclarations)
    {
      RenameRefactoring.Engine(new RenameRefactoring(new[] { this }), progressIndicator);
    }

    public static IList<Pair<IDeclaredElement, string>> GetPairs(IList<AtomicRenameBase> renames, bool withSimilar)
    {
      return renames.Select(r => new Pair<IDeclaredElement, string>(r.DeclaredElement, r.NewName)).ToList();
    }
  }

  public class AtomicRename : AtomicRenameBase
  {
    public AtomicRename(IElementPointer<IDeclaredElement> pointer, string newName) : base(pointer.FindDeclaredElement(), newName) { }
    public AtomicRename(IDeclaredElement element, string newName) : base(element, newName) { }
  }

  /// <summary>Renames declared elements and their references (the stand-in's RenameEngine does the work).</summary>
  public class RenameRefactoring
  {
    public static Func<RenameRefactoring, IProgressIndicator, bool> Engine;

    public RenameRefactoring(AtomicRenameBase[] renames) { Renames = renames; }
    public AtomicRenameBase[] Renames { get; private set; }
    public bool SearchText { get; set; }
    /// <summary>
    /// Empty in this stub: references are found only when the rename runs through Engine, whereas
    /// the host searches them here.
    /// </summary>
    public void SearchReferences(IProgressIndicator progressIndicator) { }
    public bool Execute(IProgressIndicator progressIndicator) { return Engine(this, progressIndicator); }
  }

  public class SimilarElementsFinder
  {
    public SimilarElementsFinder(IList<Pair<IDeclaredElement, string>> pairs, SearchPattern pattern) { }
    /// <summary>
    /// Empty in this stub, so no similarly named elements are ever found or offered for renaming,
    /// unlike the host.
    /// </summary>
    public void Find(IProgressIndicator progressIndicator, object filter) { }
  }
}

namespace JetBrains.ReSharper.Refactorings.RenameModel
{
  using JetBrains.ReSharper.Refactorings.Rename;
  using JetBrains.ReSharper.Refactorings.Workflow;

  public class SimpleRenameDataProvider
  {
    public SimpleRenameDataProvider(string newName) { NewName = newName; }
    public string NewName { get; private set; }
  }

  /// <summary>The host version 5 rename: the declared element of the data context, renamed to the provider's name.</summary>
  public class RenameWorkflow
  {
    private SimpleRenameDataProvider dataProvider;
    private IDeclaredElement element;
    private string newName;

    public RenameWorkflow(ISolution solution) { Solution = solution; }
    public RenameWorkflow(ISolution solution, string actionId) : this(solution) { }
    public ISolution Solution { get; private set; }

    public void SetRenameDataProvider(SimpleRenameDataProvider provider) { dataProvider = provider; }
    public bool IsAvailable(IDataContext context) { return context.GetData(JetBrains.IDE.DataConstants.DECLARED_ELEMENT) != null; }

    public bool Initialize(IDataContext context)
    {
      element = context.GetData(JetBrains.IDE.DataConstants.DECLARED_ELEMENT);
      return element != null;
    }

    public IRefactoringPage FirstPendingRefactoringPage { get { return null; } }

    public bool CommitInitialStage(string name, IProgressIndicator progressIndicator, bool searchText)
    {
      newName = name ?? (dataProvider == null ? null : dataProvider.NewName);
      return element != null && newName != null;
    }

    public object CreateRefactoring(RefactoringDriver driver)
    {
      return new RenameRefactoring(new AtomicRenameBase[] { new AtomicRename(element, newName ?? dataProvider.NewName) });
    }
  }
}

namespace JetBrains.ReSharper.Refactorings.Common
{
  public interface IIntroduce
  {
    void CheckExpression(IExpression expression);
  }
}

namespace JetBrains.ReSharper.Refactorings.IntroduceVariable
{
  public interface IIntroduceVariable : Common.IIntroduce
  {
  }
}

namespace JetBrains.ReSharper.Refactorings.IntroduceField
{
  public interface IIntroduceField : Common.IIntroduce
  {
  }

  public class IntroduceFieldRefactoring
  {
    public IExpression Expression { get; set; }
    public IList Occurrences { get; set; }
    /// <summary>
    /// Empty in this stub: no field is introduced, and the expression and its occurrences are left
    /// as they are.
    /// </summary>
    public void Execute() { }
  }
}

namespace JetBrains.ReSharper.CodeView.Highlighting
{
  public class CustomHighlightingRequest
  {
  }
}

namespace StandIn
{
  using JetBrains.ReSharper.Refactorings;
  using JetBrains.ReSharper.Refactorings.IntroduceVariable;

  /// <summary>The host's introduce-variable check: an expression can be introduced unless it is an assignment target.</summary>
  public class IntroduceVariableCheck : IIntroduceVariable
  {
    public void CheckExpression(IExpression expression)
    {
      if (expression == null) throw new RefactoringException("No expression");
      if (expression.GetContainingElement<JetBrains.ReSharper.Psi.CSharp.Tree.IAssignmentExpression>(false) is JetBrains.ReSharper.Psi.CSharp.Tree.IAssignmentExpression assignment
          && assignment.Dest == expression)
        throw new RefactoringException("An assignment target cannot be introduced");
    }
  }
}
