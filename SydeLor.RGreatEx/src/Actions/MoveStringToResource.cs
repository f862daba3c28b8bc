/*
 * Binds the MoveStringToResource action ID to a handler whose workflow is
 * MoveStringFromEditorWorkflow, while availability and execution come from ActionHandlerBase.
 */
using JetBrains.ActionManagement;
using JetBrains.ReSharper.Refactorings.Workflow;

using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Refactoring.MoveStringToResource;

namespace SydeLor.RGreatEx.Actions
{
    [ActionHandler("SydeLor.RGreatEx.Actions.MoveStringToResource")]
    public class MoveStringToResource : ActionHandlerBase
    {
        protected override IRefactoringWorkflow CreateRefactoringWorkflow()
        {
            return new MoveStringFromEditorWorkflow();
        }
    }
}
