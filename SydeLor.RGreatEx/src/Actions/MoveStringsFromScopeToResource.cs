/*
 * Declares a registered action handler that returns a new NotAvailableWorkflow as its refactoring
 * workflow each time one is requested.
 */
using JetBrains.ActionManagement;
using JetBrains.ReSharper.Refactorings.Workflow;
using SydeLor.RGreatEx.Refactoring;

namespace SydeLor.RGreatEx.Actions
{
  [ActionHandler("SydeLor.RGreatEx.Actions.MoveStringsFromScopeToResource")]
  public class MoveStringsFromScopeToResource : ActionHandlerBase
  {
    protected override IRefactoringWorkflow CreateRefactoringWorkflow()
    {
      return new NotAvailableWorkflow();
    }
  }
}
