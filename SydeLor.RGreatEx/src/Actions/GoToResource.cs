/*
 * Adds a context action that jumps from the element under the caret to the resource entry it uses.
 * Update and Execute both call GetCandidates. It commits pending document changes, waits for
 * caches, and asks the project's ResourceManager which resource file the element refers to. This
 * handler takes the action only when both the file and the element are found; otherwise it defers
 * to the next handler in the chain. Navigate then asks the file's ResourceProvider for the key
 * named at the element and opens that key.
 */
using JetBrains.ActionManagement;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Services;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.TextControl;
using JetBrains.Util;
using DataConstants = JetBrains.IDE.DataConstants;
using SydeLor.RGreatEx.Components
    ;
using SydeLor.RGreatEx.i18n
    ;
using SydeLor.RGreatEx.Services
    ;
using SydeLor.RGreatEx.Utils
    ;

namespace SydeLor.RGreatEx.Actions
{
    /// <summary>
    /// This action makes it possible to go to a resource definition.
    /// </summary>
    [ActionHandler("SydeLor.RGreatEx.Actions.GoToResource")]
    public class GoToResource : ActionHandlerBase
    {
        /// <summary>
        /// Check if the action should be added into the context menu and if should be enabled or not.
        /// </summary>
        /// <returns>true if should be enabled.</returns>
        public override bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
        {
            // Both halves of the pair must be present. The presentation is left untouched, so
            // availability is signalled only through the return value.
            var candidates = GetCandidates(context);
            if (candidates.First != null && candidates.Second != null)
            {
                return true;
            }
            else if (nextUpdate != null)
                return nextUpdate();

            return false;
        }

        /// <summary>
        /// Do the actual action.
        /// </summary>
        public override void Execute(IDataContext context, DelegateExecute nextExecute)
        {
            // Candidates are computed again here rather than reused from Update, so the solution
            // is committed a second time just before navigating.
            var candidates = GetCandidates(context);
            if (candidates.First != null && candidates.Second != null)
                this.Navigate(context, candidates);
            else if (nextExecute != null)
                nextExecute();
        }

        protected override IRefactoringWorkflow CreateRefactoringWorkflow()
        {
            return null;
        }

        /// <summary>
        /// Gets the resource file and the element at the caret for the specified context.
        /// </summary>
        /// <param name="context">The context.</param>
        protected static Pair<ResourceFile, IElement> GetCandidates(IDataContext context)
        {
            var solution = context.GetData<ISolution>(DataConstants.SOLUTION);
            if (solution != null)
            {
                // Committing makes the PSI tree match the current text before it is read. If the
                // wait is cancelled, nothing is looked up and the default pair is returned.
                using (var cookie = CommitCookie.Commit(solution).WaitForCaches("Go To Resource", "Cancel"))
                {
                    if (!cookie.Cancelled)
                    {
                        var document = context.GetData<IDocument>(DataConstants.DOCUMENT);
                        var textControl = context.GetData<ITextControl>(DataConstants.TEXT_CONTROL);
                        if (document != null && textControl != null)
                        {
                            var file = cookie.PsiManager.GetPsiFile(document);
                            if (file != null)
                            {
                                var resourceManager = ResourceManager.GetInstance(file.GetProject());
                                // The element comes from the caret position of the text control.
                                // The PSI file is used only to find the project whose
                                // ResourceManager is asked.
                                var element = TextControlToPsi.GetElement<IElement>(solution, textControl);
                                // A null result means the element uses no known resource, and the
                                // method falls through to the default pair.
                                var resourceFile = resourceManager.FindResourceByUsage(element);
                                if (resourceFile != null)
                                    return new Pair<ResourceFile, IElement>(resourceFile, element);
                            }
                        }
                    }
                }
            }

            return default(Pair<ResourceFile, IElement>);
        }

        public void Navigate(IDataContext dataContext, Pair<ResourceFile,IElement> link)
        {
            ResourceFile resourceFile = link.First;
            IElement node = link.Second;

            if (resourceFile != null && node!=null)
            {
                ResourceManager resourceManager = ResourceManager.GetInstance(resourceFile.ProjectFile.GetProject());
                ResourceProvider resourceProvider = resourceManager.GetResourceProvider(resourceFile);

                // The provider decides which key the element names. When it yields none,
                // navigation does nothing.
                var key = resourceProvider.GetResourceKey(node);
                if (key != null)
                    resourceProvider.GoToResource(resourceFile, key);
            }
        }
    }
}
