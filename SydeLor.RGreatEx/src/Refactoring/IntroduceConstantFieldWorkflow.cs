using System;
using System.Windows.Forms;
using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.CodeView.Highlighting;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings;
using JetBrains.ReSharper.Refactorings.Conflicts;
using JetBrains.ReSharper.Refactorings.IntroduceField;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ReSharper.TextControl;
using JetBrains.Shell.Progress;
using JetBrains.UI.Shell;
using SydeLor.RGreatEx.Common;

namespace SydeLor.RGreatEx.Refactoring
{
  public class IntroduceConstantFieldWorkflow : IRefactoringWorkflow
  {
    readonly ISolution solution;
    readonly ITextControl textControl;
    readonly PsiLanguageType language;
    readonly IntroduceFieldRefactoring refactoring;

    /// <summary>
    /// Null until Initialize gets past its checks; Execute passes it to the unhighlight call.
    /// </summary>
    CustomHighlightingRequest highlightingRequest;

    ICustomPage page;

    public IntroduceConstantFieldWorkflow(ISolution solution, ITextControl textControl, PsiLanguageType language,
      IntroduceFieldRefactoring refactoring)
    {
      this.solution = solution;
      this.textControl = textControl;
      this.language = language;
      this.refactoring = refactoring;
    }

    /// <summary>
    /// Nothing here needs rechecking, so the indicator is run through one unit and success is
    /// reported.
    /// </summary>
    public bool CheckInternalState(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      progressIndicator.Stop();
      return true;
    }

    public void Execute(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      // The occurrence highlighting added in Initialize is removed before the refactoring changes
      // the text.
      RefactoringWorkflowUtil.UnhighlightRequest(highlightingRequest, solution);
      refactoring.Execute();
      progressIndicator.Stop();
    }

    public bool Initialize(IDataContext context, IInitializationContext initializationContext)
    {
      if (solution == null)
        return false;

      if (textControl == null)
        return false;

      if (refactoring == null)
        return false;

      if (refactoring.Expression == null)
        return false;

      ILockedRange lockedRange;
      try
      {
        // A null service means the expression's language has no introduce-field support, so
        // initialization fails without a message.
        IIntroduceField introduceField = LanguageSpecific.Instance.Get<IIntroduceField>(refactoring.Expression.Language);
        if (introduceField == null)
          return false;

        // An unsuitable expression shows up as a RefactoringException, which the catch below turns
        // into a message box titled with Title.
        introduceField.CheckExpression(refactoring.Expression);

        DocumentRange expressionRange = refactoring.Expression.GetDocumentRange();
        // The locked range is kept for the page constructor below.
        lockedRange = textControl.LockRange(expressionRange.TextRange);
        textControl.SelectionModel.SetRange(expressionRange.TextRange);
      }
      catch (RefactoringException exception)
      {
        WindowUtil.ShowMessageBox(exception.Message, Title, MessageBoxButtons.OK,
          MessageBoxIcon.Hand);
        return false;
      }

      highlightingRequest = RefactoringWorkflowUtil.GetHighlightingRequest(textControl, refactoring.Occurrences,
        false, solution);

      page = CreatePageViaReflection(lockedRange);

      // Checking and disabling the stock page's constant checkbox is what limits this workflow to
      // constant fields.
      var introduceConstantCheckbox = (CheckBox)((Control)page).Controls["myIntroduceConstantCheckbox"];
      introduceConstantCheckbox.Checked = true;
      introduceConstantCheckbox.Enabled = false;

      return true;
    }

    public bool IsAvailable(IDataContext context)
    {
      if (solution == null)
        return false;

      if (textControl == null)
        return false;

      IExpression expression = refactoring.Expression;
      if (expression != null && LanguageSpecific.Instance.Get<IIntroduceField>(expression.Language) == null)
        return false;

      // Available only when the expression lies inside a type declaration; a null expression falls
      // through to false.
      if (expression != null && expression.GetContainingElement<ITypeDeclaration>(false) != null)
        return true;

      return false;
    }

    public void PostExecute(TaskExecutorCreator taskExecutorCreator)
    {
    }

    public bool PreExecute(TaskExecutorCreator taskExecutorCreator)
    {
      return true;
    }

    /// <summary>
    /// As in CheckInternalState, there is no state to rebuild after outside edits.
    /// </summary>
    public bool RecoverAfterExternalChanges(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      progressIndicator.Stop();
      return true;
    }

    public void RollbackPreExecute(TaskExecutorCreator taskExecutorCreator)
    {
    }

    public IConflictSearcher ConflictSearcher
    {
      // Each read of this property builds a new searcher instance.
      get { return CreateConflictSearcherByReflection(); }
    }

    public ICustomPage FirstPendingCustomPage
    {
      get { return page; }
    }

    public PsiLanguageType InvocationLanguage
    {
      get { return language; }
    }

    public bool MightModifyManyDocuments
    {
      // The refactoring is treated as touching a single document.
      get { return false; }
    }

    public string Title
    {
      get { return SR.IntroduceConstantField; }
    }

    ICustomPage CreatePageViaReflection(ILockedRange lockedRange)
    {
      // The type name is qualified with the assembly that defines the refactoring's runtime type,
      // so Type.GetType looks in that assembly. The page constructor receives the refactoring and
      // the locked range.
      Type type = Type.GetType("JetBrains.ReSharper.Refactorings.IntroduceField.IntroduceFieldPage, " +
                               refactoring.GetType().Assembly.FullName);
      return (ICustomPage)Activator.CreateInstance(type, refactoring, lockedRange);
    }

    IConflictSearcher CreateConflictSearcherByReflection()
    {
      // Built the same way as the page, except that the constructor receives only the refactoring.
      Type type = Type.GetType("JetBrains.ReSharper.Refactorings.IntroduceField.IntroduceFieldConflictsSearcher, " +
                               refactoring.GetType().Assembly.FullName);
      return (IConflictSearcher)Activator.CreateInstance(type, refactoring);
    }
  }
}
