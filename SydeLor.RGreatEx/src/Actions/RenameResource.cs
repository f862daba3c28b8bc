/*
 * Declares a registered action handler that returns a new NotAvailableWorkflow whenever its
 * refactoring workflow is created.
 */
using JetBrains.ActionManagement;
using JetBrains.ReSharper.Refactorings.Workflow;
using SydeLor.RGreatEx.Refactoring;

namespace SydeLor.RGreatEx.Actions
{
  [ActionHandler("SydeLor.RGreatEx.Actions.RenameResource")]
  public class RenameResource : ActionHandlerBase
  {
    protected override IRefactoringWorkflow CreateRefactoringWorkflow()
    {
      return new NotAvailableWorkflow();
    }
  }
}
