/*
 * Offers a VB context action that starts the move-string-to-resource refactoring for the
 * expression under the caret. It is available only for a localizable string. When the suppress
 * option is on, it is also unavailable whenever the replace-with-resource action is available.
 * Execution builds and runs a workflow for the string found during the availability check.
 */
namespace SydeLor.RGreatEx.VB.ContextActions
{
  using JetBrains.ActionManagement;
  using JetBrains.ProjectModel;
  using JetBrains.ReSharper.Daemon;
  using JetBrains.ReSharper.Daemon.ContextActions;
  using JetBrains.ReSharper.Daemon.VB.ContextActions.Util;
  using JetBrains.ReSharper.Psi.Tree;
  using JetBrains.ReSharper.Refactorings.Workflow;
  using JetBrains.ReSharper.TextControl;
  using JetBrains.Shell;
  using JetBrains.Util;
  using SydeLor.RGreatEx.Common;
  using SydeLor.RGreatEx.Options.Languages;
  using SydeLor.RGreatEx.Refactoring.MoveStringToResource;
  using SydeLor.RGreatEx.Utils.Services;

  [ContextAction(Group = "VB", Name = "Move string to resource", Description = "Invokes 'Localization->Move String To Resource' for current string.", Priority = (short)5)]
  internal class MoveStringToResourceFile : OneItemContextActionBase
  {
    private IExpression stringLiteral;

    private IUserDataHolder cache;

    #region ctor

    public MoveStringToResourceFile(ISolution solution, ITextControl textControl)
      : base(solution, textControl)
    {
    }

    #endregion

    #region implements base members
    public override string Text
    {
      get
      {
        return SR.MoveStringToResource;
      }
    }

    public override bool IsAvailable(IUserDataHolder cache)
    {
      // The cache is kept so that IsAvailableInternal can pass it to the replace action's own
      // check.
      this.cache = cache;
      return base.IsAvailable(cache);
    }

    protected override bool IsAvailableInternal()
    {
      // Select string  under caret
      this.stringLiteral = this.Provider.GetSelectedElement<IExpression>(true, true);

      // The expression stored above is what ExecuteInternal uses later, so availability has to be
      // checked before execution.
      if (this.stringLiteral != null && StringLiteralService.GetInstance(this.stringLiteral).IsLocalizebleString(this.stringLiteral))
      {
        // the move action is hidden when the replace action is available and the option asks for it
        if (CommonOptions.Instance.SuppressMoveWhenReplaceActionIsAvailable)
        {
          // A new replace action for the same solution and text control is asked whether it is
          // available.
          var replaceAction = new UseResourceInsteadOfString(this.Provider.Solution, this.Provider.TextControl);
          return !replaceAction.IsAvailable(this.cache);
        }
        return true;
      }

      return false;
    }

    protected override void ExecuteInternal()
    {
      // Does nothing when the availability check found no expression.
      if (this.stringLiteral != null)
      {
        IRefactoringWorkflow workflow;
        using (WriteLockCookie.Create())
        {
          workflow = new MoveStringFromEditorWorkflow(this.stringLiteral);
          // The workflow is initialized with two null arguments, and the processor runs only if
          // that returns true, still inside the write lock.
          if (workflow.Initialize(null, null))
            new JetBrains.ReSharper.Refactorings.Workflow.WorkflowProcessor(workflow, Provider.Solution).Execute();
        }
      }
    }

    #endregion
  }
}
