/*
 * Renames a resource key together with the code members that expose it. The availability check
 * searches the declared element's project files for a resource file, either the file itself or the
 * item it depends upon, and stores the resource manager and resource file in fields.
 * Initialization, execution and post-execution reuse those fields, so the availability check must
 * run first on the same instance. Initialization collects the key, its typed accessors and its
 * current string value into the first page. Execution commits documents, renames the accessors in
 * code, then renames the key in the resource file, and post-execution navigates back and commits
 * again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Rename;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Shell;
using JetBrains.Shell.Progress;
using JetBrains.UI.Shell;
using JetBrains.Util;

using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.UI.Refactoring.RenameResource;
using SydeLor.RGreatEx.Utils;
using L = SydeLor.RGreatEx.Common.SR;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;

namespace SydeLor.RGreatEx.Refactoring
{
    public class RenameResourceKeyWorkflow : RefactoringWorkflowBase
    {
        public override string Title => L.RenameResourceCaption;

        /// <summary>
        /// Stays null until InitializeInternal succeeds, because that is where the page is created.
        /// </summary>
        public override ICustomPage FirstPendingCustomPage => this.initialPage;

        public override bool MightModifyManyDocuments => true;

        public override PsiLanguageType InvocationLanguage => this.psiLanguageType;

        public ResourceFile ResourceFile => this.resourceFile;

        public string ResourceStringValue => this.resourceStringValue;

        private string ResourceKey => this.resourceKey;

        /// <summary>
        /// Holds the accessor pointers and the names the user enters, and ExecuteInternal reads
        /// them.
        /// </summary>
        private InitialPage initialPage;
        private PsiLanguageType psiLanguageType;
        private ResourceFile resourceFile;
        private string resourceStringValue;
        /// <summary>
        /// Set inside the availability loop, so afterwards it belongs to the project of the last
        /// project file examined.
        /// </summary>
        private ResourceManager resourceManager;
        private string resourceKey;
        private IReference reference;
        private IDeclaredElement declaredElement;

        protected override bool IsAvailableInternal(IDataContext context)
        {
            // Falls back to UNKNOWN when the context supplies no language.
            this.psiLanguageType = context.GetData(DataConstants.PSI_LANGUAGE_TYPE) ?? PsiLanguageType.UNKNOWN;

            this.declaredElement = context.GetData(DataConstants.DECLARED_ELEMENT);

            if (this.declaredElement != null)
            {
                // The first project file that yields an available resource file wins, and the loop
                // stops there.
                foreach (IProjectFile projectFile in this.declaredElement.GetProjectFiles())
                {
                    // A project with no resource manager is skipped, and the next file is tried.
                    this.resourceManager = ResourceManager.GetInstance(projectFile.GetProject());
                    if (this.resourceManager == null)
                        continue;

                    if (this.resourceManager.IsSupportedResource(projectFile))
                    {
                        ResourceFile availableResourceFile = this.resourceManager.FindAvailableResourceFile(projectFile);
                        if (availableResourceFile != null)
                        {
                            this.resourceFile = availableResourceFile;
                            break;
                        }
                    }
                    else
                    {
                        // When the file itself is not a supported resource, the item it depends
                        // upon is checked instead.
                        IProjectFile dependedUpon = DependsUponRelationship.GetDependsUponItemForItem(projectFile);
                        if (dependedUpon == null || !this.resourceManager.IsSupportedResource(dependedUpon))
                            continue;

                        ResourceFile availableResourceFile = this.resourceManager.FindAvailableResourceFile(dependedUpon);
                        if (availableResourceFile == null)
                            continue;

                        this.resourceFile = availableResourceFile;
                        break;
                    }
                }
                // The workflow is offered only when a resource file was found and its code
                // provider agrees the element can be renamed.
                return this.ResourceFile != null && this.resourceManager.GetCodeProvider(this.ResourceFile).CanRename(this.declaredElement);
            }

            return false;
        }

        protected override bool InitializeInternal(IDataContext context, IInitializationContext initializationContext)
        {
            this.declaredElement = context.GetData(DataConstants.DECLARED_ELEMENT);
            if (this.declaredElement != null)
            {
                this.reference = context.GetData(DataConstants.REFERENCE);

                // Reuses the resource manager and resource file stored by IsAvailableInternal
                // rather than searching again.
                ResourceCodeProvider codeProvider = this.resourceManager.GetCodeProvider(this.ResourceFile);

                this.resourceKey = codeProvider.GetResourceKey(this.declaredElement);

                var canBeRenamedResult = RenameAvailabilityChecker.CheckDeclaredElement(this.declaredElement);
                // Stops with a message box when the element fails the rename check or maps to no
                // key; returning false ends the workflow before any page is shown.
                if (canBeRenamedResult != RenameAvailabilityCheckResult.CanBeRenamed || this.resourceKey == null)
                {
                    WindowUtil.ShowMessageBox(
                        RenameAvailabilityChecker.GetMessage(canBeRenamedResult),
                        L.CannotPerformRename,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Hand);
                    return false;
                }

                // Every accessor for the key is wrapped in an element pointer, so ExecuteInternal
                // can find it again after documents change.
                ICollection<IDeclaredElement> typedAccessors = codeProvider.GetTypedAccessors(this.ResourceFile, this.resourceKey);
                var elementPointers = new List<IElementPointer<IDeclaredElement>>(typedAccessors.Count);
                foreach (IDeclaredElement typedAccessor in typedAccessors)
                    elementPointers.Add(PsiManager.CreateElementPointer(typedAccessor));

                // A key with no string value leaves the value null, which later makes
                // ExecuteInternal skip renaming the key in the resource file.
                if (!this.ResourceFile.StringByKey.TryGetValue(this.resourceKey, out this.resourceStringValue))
                    this.resourceStringValue = null;

                this.initialPage = new InitialPage(this.resourceKey, elementPointers, this.reference, this);
                return true;
            }
            else
                return false;
        }

        protected override bool PreExecuteInternal(TaskExecutorCreator taskExecutorCreator)
        {
            using (var taskProgressExecutor = taskExecutorCreator.Invoke())
            {
                bool cancelled;
                // The workflow continues only when the task was not cancelled and PreExecute
                // returned exactly true.
                object result = taskProgressExecutor.ExecuteTask(new TaskWithProgress(this.PreExecute), L.RenamingResourceKeyProgress, out cancelled);
                return !cancelled && Equals(result, true);
            }
        }

        private object PreExecute(IProgressIndicator pi)
        {
            try
            {
                ISolution solution = this.ResourceFile.ProjectFile.GetSolution();

                pi.Start(1);

                pi.CurrentItemText = L.CommitingAllDocumentsProgress;
                // A failed commit is raised as a cancellation, so the executor reports cancelled
                // and PreExecuteInternal returns false.
                if (!PsiUtil.CommitAllDocuments(solution))
                    throw new ProcessCancelledException();

                pi.Advance(1);

                return true;
            }
            finally
            {
                pi.Stop();
            }
        }

        protected override void ExecuteInternal(IProgressIndicator progressIndicator)
        {
            try
            {
                // Two units of work: the first covers renaming code members, the second covers
                // renaming the resource key.
                progressIndicator.Start(2);

                ISolution solution = this.ResourceFile.ProjectFile.GetSolution();

                DocumentManager documentManager = DocumentManager.GetInstance(solution);

                ResourceCodeProvider codeProvider = this.resourceManager.GetCodeProvider(this.ResourceFile);
                // Without a generated code file there is nothing to rename in code, so the whole
                // operation is cancelled.
                IProjectFile generatedCodeFile = this.ResourceFile.GetGeneratedCodeFile();
                if (generatedCodeFile == null)
                    throw new ProcessCancelledException();
                IDocument generatedCodeDocument = documentManager.GetDocument(generatedCodeFile);
                // The cookie holds the generated document writable while the accessors inside it
                // are renamed, and a failure cancels.
                using (ModificationCookie cookie = documentManager.EnsureWritable(generatedCodeDocument))
                {
                    if (cookie.EnsureWritableResult == EnsureWritableResult.FAILURE)
                        throw new ProcessCancelledException();

                    using (var pi = new SubProgressIndicator(progressIndicator, 1))
                    {
                        // Each accessor gets its own new name from the code provider, derived from
                        // the single identifier the user typed.
                        var atomicRenames = new List<AtomicRename>(this.initialPage.ElementPointers.Count);
                        foreach (IElementPointer<IDeclaredElement> elementPointer in this.initialPage.ElementPointers)
                        {
                            string newName = codeProvider.GetNewName(elementPointer.FindDeclaredElement(), this.initialPage.NewIdentifierName);
                            atomicRenames.Add(new AtomicRename(elementPointer, newName));
                        }
                        var renameRefactoring = new RenameRefactoring(atomicRenames.ToArray());

                        pi.Start(2);

                        // References are searched under a read lock with text search off, so only
                        // resolved code references are renamed, not string occurrences.
                        using (ReadLockCookie.Create())
                        {
                            renameRefactoring.SearchText = false;
                            pi.CurrentItemText = L.SearchingReferencesProgress;
                            using (var subPi = new SubProgressIndicator(pi, 1))
                                renameRefactoring.SearchReferences(subPi);
                        }

                        pi.CurrentItemText = L.RenamingCodeProgress;
                        // The actual edits take a write lock and a separate sub-progress, after
                        // the search above has finished.
                        using (WriteLockCookie.Create())
                        using (var subPi = new SubProgressIndicator(pi, 1))
                            renameRefactoring.Execute(subPi);
                    }
                }

                // The provider is looked up from the resource file's own project, not from the
                // stored resource manager.
                ResourceProvider resourceProvider = ResourceManager.GetInstance(this.ResourceFile.ProjectFile.GetProject()).GetResourceProvider(this.ResourceFile);

                // The key in the resource file is renamed only when the original key and its
                // string value are known, the file still has the key, and the provider supports
                // the file. Otherwise the second progress unit is never advanced.
                if (this.ResourceKey != null && this.ResourceStringValue != null && this.ResourceFile.AllKeys.ContainsKey(this.ResourceKey) && resourceProvider.IsSupported(this.ResourceFile.ProjectFile))
                {
                    progressIndicator.CurrentItemText = L.RenamingResourceKeyProgress;
                    resourceProvider.RenameResourceKey(this.ResourceFile, this.initialPage.ElementPointers, this.ResourceKey, this.initialPage.NewResourceName);
                    progressIndicator.Advance(1);
                }
            }
            catch (ProcessCancelledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                Logger.LogExceptionSilently(ex);
                throw new ProcessCancelledException();
            }
            finally
            {
                // Runs on every path, so the indicator started above is always stopped.
                progressIndicator.Stop();
            }
        }

        protected override void PostExecuteInternal(TaskExecutorCreator taskExecutorCreator)
        {
            using (var taskProgressExecutor = taskExecutorCreator.Invoke())
            {
                bool cancelled;
                // The result and the cancelled flag are ignored, so a cancelled post-step does not
                // undo the rename.
                taskProgressExecutor.ExecuteTask(new TaskWithProgress(this.PostExecute), L.CommitingAllDocumentsCommand, out cancelled);
            }
        }

        private object PostExecute(IProgressIndicator pi)
        {
            try
            {
                pi.Start(1);

                DocumentRange documentRange;
                // The caret returns to the reference the rename was invoked on, or otherwise to
                // the declared element; the `as` cast gives null for an element that is not an
                // IElement.
                if (this.reference != null)
                    documentRange = PsiUtil.GetRange(this.reference);
                else
                    documentRange = PsiUtil.GetRange(this.declaredElement as IElement);
                PsiUtil.GoTo(documentRange);

                ISolution solution = this.ResourceFile.ProjectFile.GetSolution();

                pi.CurrentItemText = L.CommitingAllDocumentsProgress;
                // Unlike PreExecute, a failed commit here is not treated as cancellation.
                PsiUtil.CommitAllDocuments(solution);

                pi.Advance(1);

                return true;
            }
            finally
            {
                pi.Stop();
            }
        }
    }
}
