/*
 * Base for action handlers that run a refactoring workflow made by the subclass, and pass the
 * action on to the next handler in the chain when that workflow does not apply. Update and Execute
 * each create a new workflow, so no workflow state is kept between calls.
 */
using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper;
using JetBrains.ReSharper.Refactorings.Workflow;

namespace SydeLor.RGreatEx.Actions
{
    public abstract class ActionHandlerBase : IActionHandler
    {
        protected abstract IRefactoringWorkflow CreateRefactoringWorkflow();

        public virtual bool Update(
            IDataContext context,
            ActionPresentation presentation,
            DelegateUpdate nextUpdate)
        {
            IRefactoringWorkflow workflow = CreateRefactoringWorkflow();
            Assertion.IsNotNull(workflow, "workflow");

            if (workflow.IsAvailable(context))
            {
                return true;
            }

            // The workflow does not apply here, so the next handler decides; with no next handler
            // the action is reported as unavailable.
            return nextUpdate != null && nextUpdate();
        }

        public virtual void Execute(
            IDataContext context,
            DelegateExecute nextExecute)
        {
            Assertion.IsNotNull(context, "context");

            IRefactoringWorkflow workflow = CreateRefactoringWorkflow();
            Assertion.IsNotNull(workflow, "workflow");

            // Initialize runs only after IsAvailable succeeds; if either returns false,
            // nextExecute handles the action instead.
            if (workflow.IsAvailable(context) && workflow.Initialize(context, null))
            {
                ISolution solution = context.GetData<ISolution>(DataConstants.SOLUTION);
                Assertion.IsNotNull(solution, "solution");

                new WorkflowProcessor(workflow, solution).Execute();
            }
            else if (nextExecute != null)
            {
                nextExecute();
            }
        }
    }
}
