/*
 * Moves string literals from a set of project files into one resource file and replaces each
 * literal with an expression that reads the resource. Initialize collects the files in scope, the
 * solution and the language, checks that the root project has a resource manager and at least one
 * supported resource file, and creates the first page. SetChanges must be called before
 * PreExecute, because both PreExecute and Execute read the chosen items and target file it stores.
 * PreExecute writes the strings into the resource file, Execute swaps the literals, and
 * PostExecute can optimize usings under a separate command. modifiedFiles_ is shared by these
 * stages: PreExecute clears and fills it, Execute adds to it and DoOptimize reads it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromScope;

using SydeLor.RGreatEx.Utils.Services;

using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper;
using JetBrains.ReSharper.CodeInsight;
using JetBrains.ReSharper.CodeInsight.ActionFilesCollector;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Conflicts;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Shell;
using JetBrains.Shell.Progress;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Visitors;
using JetBrains.ReSharper.Editor;
using JetBrains.UI.Shell;

namespace SydeLor.RGreatEx.Refactoring.MoveStringToResource
{
    public class MoveStringsFromScopeWorkflow : IRefactoringWorkflow
    {
        /// <summary>
        /// Starts as UNKNOWN, but Initialize overwrites it with the data context value, which stays
        /// null when the context has none and the scope is empty.
        /// </summary>
        private PsiLanguageType invocationLanguage = PsiLanguageType.UNKNOWN;

        public MoveStringsFromScopeWorkflow()
        {
            // Created once and kept for the workflow's lifetime; the private PreExecute clears it
            // at its start.
            modifiedFiles_ = new HashSet<IProjectFile>();
        }

        #region IRefactoringWorkflow Members
        public string Title
        {
            get { return SR.MoveAllStringsToResource; }
        }

        public IConflictSearcher ConflictSearcher
        {
            // Null means no conflict search runs for this refactoring.
            get { return null; }
        }

        public ICustomPage FirstPendingCustomPage
        {
            get { return initialPage; }
        }

        public bool MightModifyManyDocuments
        {
            get { return true; }
        }

        /// <summary>
        /// Offered only for project, solution or project file scopes, and rejected for an ASP host
        /// project; when the context item is not a project (for example a file), the cast gives
        /// null and the check passes.
        /// </summary>
        public bool IsAvailable(IDataContext dataContext)
        {
            Context context = new Context(dataContext);
            switch (context.GetActionScope())
            {
                case ActionScope.Project:
                case ActionScope.Solution:
                case ActionScope.ProjectFile:
                    IProject project = context.ProjectItem as IProject;
                    return
                        project == null || project.ProjectKind != ProjectKind.HOST_ASP_PROJECT_KIND;
            }
            return false;
        }

        public bool Initialize(IDataContext context, IInitializationContext initializationContext)
        {
            // Project is derived from Scope[0], so every use of Project below is guarded by a
            // non-empty scope.
            scope = ProjectFileCollector.GetFiles(context);
            solution_ = context.GetData(DataConstants.SOLUTION);
            invocationLanguage = context.GetData<PsiLanguageType>(DataConstants.PSI_LANGUAGE_TYPE);
            // Falls back to the language of the root project of the first file when the context
            // supplies none.
            if (invocationLanguage == null && scope.Count > 0)
                invocationLanguage = ProjectFileLanguageServiceManager.Instance.GetPsiLanguageType(Project);
            if ((scope.Count > 0) && (Solution != null))
            {
                // Returning false here stops the refactoring before any page is shown, after
                // telling the user why.
                ResourceManager manager = ResourceManager.GetInstance(Project);
                if (manager == null)
                {
                    WindowUtil.ShowMessageBox(SR.CantFindResourceManagerFormat(Project.Name), Title,
                                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                ICollection<ResourceFile> resources = ResourceManager.GetAvailableResources(Project);
                if (resources.Count == 0)
                {
                    WindowUtil.ShowMessageBox(SR.SupportedResourceNotFoundFormat(manager.Project.Name), Title,
                                              MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Reached only with a non-empty scope, a solution, a resource manager and at least
                // one supported resource file.
                initialPage = new InitialPage(this);
                return true;
            }
            // An empty scope or a missing solution also refuses to start, but without a message.
            return false;
        }

        public bool PreExecute(TaskExecutorCreator creator)
        {
            using (var executor = creator())
            {
                bool cancelled;
                // Runs the private overload through the executor; success needs both no
                // cancellation and a boxed true, so the false returned on a failed first commit
                // also yields false.
                object result = executor.ExecuteTask(PreExecute, SR.AddingStringsToResourceProgress, out cancelled);
                return (!cancelled) && Equals(result, true);
            }
        }

        /// <summary>
        /// Three stages run in order: commit and make files writable, add the collected strings to
        /// the resource file, then run the custom tool and commit again. Every failure other than
        /// the first commit leaves as ProcessCancelledException.
        /// </summary>
        private object PreExecute(IProgressIndicator pi)
        {
            modifiedFiles_.Clear();
            try
            {
                resourceFileManager = ResourceManager.GetInstance(Project);
                // resourceFile_ comes from SetChanges; the provider chosen for it decides which
                // keys can be added.
                resourceProvider_ = resourceFileManager.GetResourceProvider(resourceFile_);
                pi.Start(6);

                pi.CurrentItemText = SR.CommitingAllDocumentsProgress;
                // A failed first commit returns false rather than throwing, so the public
                // PreExecute reports plain failure.
                if (!PsiUtil.CommitAllDocuments(Solution)) return false;
                pi.Advance(1);

                pi.CurrentItemText = SR.EnsuringWritableFilesProgress;
                DocumentManager documentManager = DocumentManager.GetInstance(Solution);
                // The resource file's document is made writable first; its cookie stays open while
                // strings are collected and written.
                using (ModificationCookie cookie = documentManager.EnsureWritable(new[] { documentManager.GetDocument(resourceFile_.ProjectFile) }))
                {
                    if (cookie.EnsureWritableResult == EnsureWritableResult.CANCELLED)
                        throw new ProcessCancelledException();


                    // Keys compare case-insensitively, so items named "Title" and "TITLE" give one
                    // entry, and the first item's value is kept.
                    var addingStrings = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

                    var affectedFiles = new HashSet<IProjectFile>();

                    foreach (ResourceItem item in items_)
                    {
                        // Items are handled only while IsNotCanceledByUser returns true.
                        if (PsiUtil.IsNotCanceledByUser(pi) && (item.Strings.Count > 0))
                        {
                            foreach (StringLiteralDescriptor literalDesc in item.Strings)
                            {
                                // Literals whose expression is null or no longer valid are skipped
                                // entirely and add no file.
                                if ((literalDesc.Expression != null) && (literalDesc.Expression.IsValid()))
                                {
                                    string stringValue = StringLiteralService.GetInstance(literalDesc.Expression).GetValueSafety(literalDesc.Expression);

                                    // The key is added only when the provider accepts this key
                                    // with this value for the resource file.
                                    if (PsiUtil.IsNotCanceledByUser(pi) && resourceProvider_.CanAddStringWithKey(resourceFile_, stringValue, item.Name))
                                    {
                                        if (!addingStrings.ContainsKey(item.Name))
                                            addingStrings.Add(item.Name, stringValue);
                                    }
                                    // The literal's file is recorded even when its key was not
                                    // added.
                                    affectedFiles.Add(literalDesc.ProjectFile);
                                }
                            }
                        }
                    }
                    // The resource file and all affected source files are recorded so
                    // EnsureWritable and later DoOptimize cover them.
                    modifiedFiles_.Add(resourceFile_.ProjectFile);
                    modifiedFiles_.AddAll(affectedFiles);

                    EnsureWritable(documentManager, pi);

                    pi.Advance(1);
                    pi.CurrentItemText = SR.AddingStringsToResourceFileProgress;
                    // With nothing collected, the resource file is left untouched.
                    if (addingStrings.Count > 0)
                        resourceProvider_.AddStringsToResxFile(resourceFile_, addingStrings);
                    pi.Advance(1);
                }

                pi.CurrentItemText = SR.RuningCustomToolProgress;

                // Runs the resource file's custom tool so that generated code is refreshed from
                // the new keys before the documents are committed again.
                CustomToolProperty.RunCustomTool(resourceFile_.ProjectFile);
                pi.Advance(1);


                pi.CurrentItemText = SR.CommitingAllDocumentsProgress;
                // Unlike the first commit, a failure here throws, since the resource file has
                // already been changed.
                if (!PsiUtil.CommitAllDocuments(Solution)) throw new ProcessCancelledException();
                pi.Advance(1);


                return true;
            }
            catch (InvalidOperationException ex)
            {
                // The inner exception's message is appended directly after the outer one; the
                // error is then turned into a cancellation.
                if (ex.InnerException != null)
                    WindowUtil.ShowMessageBox(ex.Message + ex.InnerException.Message, "RGreatEx", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    WindowUtil.ShowMessageBox(ex.Message, "RGreatEx", MessageBoxButtons.OK, MessageBoxIcon.Error);

                throw new ProcessCancelledException();
            }
            catch (ProcessCancelledException)
            {
                // Cancellations pass through unchanged so the general handler below does not log
                // them.
                throw;
            }
            catch (Exception ex)
            {
                // Any other error is logged without a dialog and also reported as a cancellation.
                Logger.LogExceptionSilently(ex);
                throw new ProcessCancelledException();
            }
            finally
            {
                pi.Stop();
            }
        }

        /// <summary>
        /// Makes the document of each recorded file writable; a cancelled request aborts the whole
        /// step with ProcessCancelledException.
        /// </summary>
        private void EnsureWritable(DocumentManager manager, IProgressIndicator pi)
        {
            foreach (IProjectFile projectFile in modifiedFiles_)
            {
                if (PsiUtil.IsNotCanceledByUser(pi))
                {
                    using (ModificationCookie cookie = manager.GetDocument(projectFile).EnsureWritable())
                    {
                        if (cookie.EnsureWritableResult == EnsureWritableResult.CANCELLED)
                            throw new ProcessCancelledException();
                    }
                }
            }
        }

        /// <summary>
        /// Has no body, so nothing done in PreExecute is undone here.
        /// </summary>
        public void RollbackPreExecute(TaskExecutorCreator creator)
        {
        }

        /// <summary>
        /// Works in two halves of one progress unit each: first it builds a map from each literal
        /// to its replacement expression, then it applies the replacements. Nothing is replaced
        /// until every lookup has run, so lookups see unmodified trees.
        /// </summary>
        public void Execute(IProgressIndicator progressIndicator)
        {
            progressIndicator.Start(2);
            try
            {
                ResourceCodeProvider provider = resourceProvider_.GetCodeProvider(resourceFile_);

                var replaceList = new Dictionary<IExpression, IExpression>(items_.Count);
                using (SubProgressIndicator pi = new SubProgressIndicator(progressIndicator, 1))
                {
                    pi.CurrentItemText = SR.GetingTypedAccessForStringsProgress;
                    pi.Start(items_.Count);
                    foreach (ResourceItem item in items_)
                    {
                        string resourceKey = item.Name;
                        foreach (StringLiteralDescriptor literalDesc in item.Strings)
                        {
                            IProjectFile projectFile = literalDesc.ProjectFile;
                            if (literalDesc.Expression != null)
                            {
                                string stringValue = StringLiteralService.GetInstance(literalDesc.Expression).GetValueSafety(literalDesc.Expression);
                                if (PsiUtil.IsNotCanceledByUser(pi) && (stringValue != null))
                                {
                                    // The key actually holding this value may differ from
                                    // item.Name; a null result leaves the literal in place.
                                    string modifiedKey = resourceProvider_.FindResourceStringWithKey(resourceFile_, stringValue, resourceKey);
                                    if (modifiedKey != null)
                                    {
                                        // A null typed access or a null created expression also
                                        // leaves the literal unchanged.
                                        object typedAccess = provider.GetTypedAccessForResource(resourceFile_, literalDesc.Expression, modifiedKey, stringValue);
                                        if (typedAccess != null)
                                        {
                                            IExpression newExpression = provider.CreateExpression(typedAccess, ExpressionsService.GetInstance(literalDesc.Expression));
                                            if (newExpression != null)
                                            {
                                                // Dictionary.Add throws if the same expression is
                                                // reached twice.
                                                replaceList.Add(literalDesc.Expression, newExpression);
                                                // Files that really change are recorded so usings
                                                // are optimized in them too.
                                                modifiedFiles_.Add(projectFile);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        pi.Advance(1);
                    }
                }
                using (var pi = new SubProgressIndicator(progressIndicator, 1))
                {
                    pi.CurrentItemText = SR.ApplyingCodeChangesProgress;
                    pi.Start(replaceList.Count);
                    foreach (var pair in replaceList)
                    {
                        if (PsiUtil.IsNotCanceledByUser(pi))
                            provider.ReplaceStringLiteral(pair.Key, pair.Value);
                        pi.Advance(1);
                    }
                }
            }
            finally
            {
                progressIndicator.Stop();
            }
        }

        public void PostExecute(TaskExecutorCreator creator)
        {
            // With OptimizeUsings off, nothing runs after the literals are replaced.
            if (OptimizeUsings)
            {
                try
                {
                    CommandProcessor processor = CommandProcessor.Instance;
                    // End the command for adding strings to resources, and start another for optimize usings.
                    processor.EndCommand();
                    processor.BeginCommand(SR.OptimizeUsingsCommand);

                    using (var executor = creator())
                    {
                        bool cancelled;
                        // The cancelled flag is not checked; nothing follows the task either way.
                        executor.ExecuteTask(PostExecute, SR.OptimizingUsingsProgress, out cancelled);
                    }
                }
                catch (ProcessCancelledException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    // Other errors are only logged; the moved strings and replaced literals stay
                    // in place.
                    Logger.LogExceptionSilently(ex);
                }
            }
        }

        private object PostExecute(IProgressIndicator pi)
        {
            // The solution is taken from the resource file's project file rather than from
            // solution_.
            ISolution solution = resourceFile_.ProjectFile.GetSolution();
            if (!PsiUtil.CommitAllDocuments(solution))
                throw new ProcessCancelledException();

            // Runs DoOptimize inside a PSI transaction, passing the progress indicator as the only
            // element of the argument array.
            PsiManager.GetInstance(solution).DoTransaction(DoOptimize, new object[] { pi });

            return null;
        }

        private void DoOptimize(object[] args)
        {
            IProgressIndicator pi = (IProgressIndicator)args[0];
            // The loop does not advance the indicator itself; it passes the indicator to
            // OptimizeUsings for each file.
            pi.Start(modifiedFiles_.Count);
            try
            {
                ResourceCodeProvider provider = resourceProvider_.GetCodeProvider(resourceFile_);
                foreach (IProjectFile projectFile in modifiedFiles_)
                {
                    if (PsiUtil.IsNotCanceledByUser(pi))
                    {
                        pi.CurrentItemText = String.Format(SR.OptimizingUsingDirectivesInProgress, projectFile.Name);
                        provider.OptimizeUsings(projectFile, pi);
                    }
                }
            }
            finally
            {
                pi.Stop();
            }
        }

        /// <summary>
        /// Only starts and stops the indicator and reports that recovery succeeded.
        /// </summary>
        public bool RecoverAfterExternalChanges(IProgressIndicator progressIndicator)
        {
            progressIndicator.Start(1);
            progressIndicator.Stop();
            return true;
        }

        public bool CheckInternalState(IProgressIndicator progressIndicator)
        {
            return true;
        }

        #endregion

        #region Properties
        public PsiLanguageType InvocationLanguage
        {
            get { return invocationLanguage; }
        }

        public IList<IProjectFile> Scope
        {
            get { return scope; }
        }

        public ISolution Solution
        {
            get { return solution_; }
        }

        public IProject Project
        {
            // Root project of the first file in scope; needs a non-empty Scope.
            get { return PsiUtil.GetRootProject(Scope[0]); }
        }

        public bool OptimizeUsings
        {
            get { return optimizeUsings_; }
            set { optimizeUsings_ = value; }
        }

        #endregion

        #region Fields


        private IList<IProjectFile> scope;


        private InitialPage initialPage;
        private ISolution solution_;
        /// <summary>
        /// Set by SetChanges; each item pairs a resource key name with the literals that should use
        /// it.
        /// </summary>
        private ICollection<ResourceItem> items_;
        /// <summary>
        /// Target resource file chosen through SetChanges; PreExecute, Execute and PostExecute all
        /// read it.
        /// </summary>
        private ResourceFile resourceFile_;
        private ResourceManager resourceFileManager;
        private ResourceProvider resourceProvider_;
        private readonly HashSet<IProjectFile> modifiedFiles_;
        private bool optimizeUsings_;
        #endregion

        #region Public Methods
        /// <summary>
        /// Must run before PreExecute; it replaces any previous choice rather than merging with it.
        /// </summary>
        public void SetChanges(ICollection<ResourceItem> items, ResourceFile resourceFile)
        {
            items_ = items;
            resourceFile_ = resourceFile;
        }
        #endregion
    }
}
