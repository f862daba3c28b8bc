/*
 * Offers a C# context action on a localizable string expression and, when chosen, runs the
 * move-string-to-resource refactoring workflow for it. IsAvailable keeps the cache, and
 * IsAvailableInternal finds the selected expression and stores it in stringLiteral.
 * ExecuteInternal later hands that stored expression to the workflow, so execution relies on an
 * earlier availability check having set it.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ReSharper.TextControl;
using JetBrains.Shell;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Options.Languages;
using SydeLor.RGreatEx.Refactoring.MoveStringToResource;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
    [ContextAction(Group = "C#", Name = "Move string to resource", Description = "Invokes 'Localization->Move String To Resource' for current string.", Priority = 5)]
    internal class MoveStringToResource : OneItemContextActionBase
    {
        public MoveStringToResource(ISolution solution, ITextControl textControl)
            : base(solution, textControl)
        {
        }

        public override string Text
        {
            get { return SR.MoveStringToResource; }
        }

        public override bool IsAvailable(IUserDataHolder cache)
        {
            // Kept in a field because IsAvailableInternal takes no arguments yet needs this cache
            // to query the replace action.
            cache_ = cache;
            return base.IsAvailable(cache);
        }

        protected override bool IsAvailableInternal()
        {
            stringLiteral = Provider.GetSelectedElement<IExpression>(true, true);
            if (stringLiteral != null && StringLiteralService.GetInstance(stringLiteral).IsLocalizebleString(stringLiteral))
            {
                // With this option on, the action hides itself whenever the
                // replace-with-existing-resource action applies at the same place, so only one of
                // the two is offered.
                if (CommonOptions.Instance.SuppressMoveWhenReplaceActionIsAvailable)
                {
                    UseResourceInsteadOfString action = new UseResourceInsteadOfString(Provider.Solution, Provider.TextControl);
                    return !action.IsAvailable(cache_);
                }
                return true;
            }
            return false;
        }

        protected override void ExecuteInternal()
        {
            // The workflow is created and initialized under a write lock; Initialize returning
            // false stops before the processor runs.
            using (WriteLockCookie.Create())
            {
                IRefactoringWorkflow workflow = new MoveStringFromEditorWorkflow(stringLiteral);
                if (workflow.Initialize(null, null))
                {
                    new WorkflowProcessor(workflow, Provider.Solution).Execute();
                }
            }
        }

        private IExpression stringLiteral;
        private IUserDataHolder cache_;
    }
}
