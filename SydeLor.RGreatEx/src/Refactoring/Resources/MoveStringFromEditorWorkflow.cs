/*
 * Drives the refactoring that moves a string literal from the editor into a resource file and
 * replaces the literal with a resource accessor. IsAvailable finds the literal and caches its
 * range and language. Initialize checks that the project has a resource manager and resource
 * files, then builds the first page. SetParameters records the chosen name, file and extra
 * occurrences. PreExecute makes documents writable and adds the string to the resource file,
 * Execute swaps the literal and any chosen duplicates for accessors, and PostExecute optimizes
 * usings. Files touched in every phase are collected in one shared set, which the final cleanup
 * walks.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.TextControl;
using JetBrains.UI.Application;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services.Visitors;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor;
using SydeLor.RGreatEx.Utils;
using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Refactorings.Conflicts;
using JetBrains.Util;
using SydeLor.RGreatEx.i18n;
using DataConstants = JetBrains.IDE.DataConstants;
using PsiUtil = SydeLor.RGreatEx.Utils.PsiUtil;
using Strings = SydeLor.RGreatEx.Resources.SR;

namespace SydeLor.RGreatEx.Refactoring.MoveStringToResource {
    public class MoveStringFromEditorWorkflow : RefactoringWorkflow {
        #region Fields

        /// <summary>
        /// Project files touched across all phases. PreExecute clears it, later phases add to it,
        /// and DoOptimize visits each entry. Because it is a set, a file added several times is
        /// optimized only once.
        /// </summary>
        private readonly HashSet<IProjectFile> modifiedFiles_;

        /// <summary>
        /// Further occurrences of the same string, each with an Included flag. They are replaced
        /// only when SearchSameStrings is set.
        /// </summary>
        private HashSet<StringLiteralDescriptor> changes_;

        private InitialPage initialPage_;

        private PsiLanguageType invocationLanguage;

        private ResourceFile resourceFile_;

        /// <summary>
        /// The literal and its document range. The range is captured whenever the literal is set,
        /// so PostExecute can still move the caret there after Execute has replaced the node.
        /// </summary>
        private IExpression stringLiteral;
        private DocumentRange stringLiteralRange_;

        #endregion

        #region Constructor

        public MoveStringFromEditorWorkflow([NotNull] IExpression stringLiteral)
            : this() {
            if ( stringLiteral == null )
                throw new ArgumentNullException("stringLiteral");

            StringLiteral = stringLiteral;
        }

        public MoveStringFromEditorWorkflow() {
            changes_ = new HashSet<StringLiteralDescriptor>();
            modifiedFiles_ = new HashSet<IProjectFile>();
        }

        #endregion

        #region Properties

        public IExpression StringLiteral {
            get { return stringLiteral; }
            set {
                stringLiteral = value;
                if ( stringLiteral != null ) {
                    // Caching results
                    stringLiteralRange_ = stringLiteral.GetRange();
                    // The language is cached as well. IsAvailable uses it to pick the PSI service
                    // that decides whether the string can be localized.
                    invocationLanguage = stringLiteral.Language;
                }
            }
        }

        public override string Title {
            get { return Strings.MoveStringToResourceCaption; }
        }

        public override IConflictSearcher ConflictSearcher {
            get { return null; }
        }

        public override ICustomPage FirstPendingCustomPage {
            get { return initialPage_; }
        }

        public override bool MightModifyManyDocuments {
            get { return true; }
        }

        public override PsiLanguageType InvocationLanguage {
            get { return invocationLanguage; }
        }

        #endregion

        public string ResourceName { get; set; }

        private string ResourceComment { get; set; }

        public ResourceFile ResourceFile {
            get { return resourceFile_; }
            set { resourceFile_ = value; }
        }

        public bool SearchSameStrings { get; set; }

        public HashSet<StringLiteralDescriptor> Changes {
            get { return changes_; }
            set { changes_ = value; }
        }

        public bool OptimizeUsings { get; set; }

        #region Refactoring support for mendel2

        /// <summary>
        /// Fails when there is no literal. When the project has no resource manager or no supported
        /// resource files, it shows a message and fails. Only on success is the first page created,
        /// which FirstPendingCustomPage then returns.
        /// </summary>
        public override bool Initialize(IDataContext context) {
            if ( StringLiteral == null )
                return false;

            var project = StringLiteral.GetProject();
            var manager = ResourceManager.GetInstance(project);

            if ( manager == null ) {
                MessageBox.ShowError(SR.CantFindResourceManagerFormat(project.Name), Title);
                return false;
            }

            var availableResources = ResourceManager.GetAvailableResources(project);

            if ( availableResources.Count == 0 ) {
                MessageBox.ShowInfo(SR.SupportedResourceNotFoundFormat(manager.Project.Name), Title);
                return false;
            }
            initialPage_ = new InitialPage(this);
            return true;
        }

        /// <summary>
        /// Clears the modified-file set so each run starts fresh. It then runs the private overload
        /// as a cancelable task and returns the executor's result.
        /// </summary>
        public override bool PreExecute(Func<ITaskExecutor> creator) {
            modifiedFiles_.Clear();

            var executor = creator();

            return executor.ExecuteTask(
            SR.AddingStringsToResourceProgress, TaskCancelable.Yes, PreExecute);
        }

        private void PreExecute([NotNull] IProgressIndicator pi) {
            try {
                pi.TaskName = SR.MoveStringToResource;
                // Three progress units: one after the documents are made writable, then two more
                // in whichever of the two branches below runs.
                pi.Start(3);

                var solution = ResourceFile.ProjectFile.GetSolution();
                var manager = DocumentManager.GetInstance(solution);
                var document = manager.GetDocument(ResourceFile.ProjectFile);

                if ( StringLiteral != null ) {
                    using ( var resource = manager.EnsureWritable(document) ) {
                        // Only an explicit cancel aborts here; any other result lets the move
                        // continue.
                        switch ( resource.EnsureWritableResult ) {
                            case EnsureWritableResult.CANCEL:
                                throw new ProcessCancelledException();
                        }

                        // The documents of the extra occurrences are also made writable before
                        // anything is changed.
                        EnsureWritable(manager, pi);

                        pi.Advance();

                        modifiedFiles_.Add(ResourceFile.ProjectFile);
                        // The literal's value becomes the resource text, held in key, while
                        // ResourceName is the name of the entry.
                        var key = PsiService.GetInstance(StringLiteral).GetValueSafety(StringLiteral);
                        var manager2 = ResourceManager.GetInstance(ResourceFile.ProjectFile.GetProject());
                        var provider = manager2.GetResourceProvider(ResourceFile);
                        // When the provider accepts the value under that name, it adds the entry
                        // and runs the resource file's custom tool. Otherwise the tool is run only
                        // if no generated code file exists yet.
                        if ( key != null &&
                            provider.CanAddStringWithKey(ResourceFile, key, ResourceName) ) {
                            pi.CurrentItemText = SR.AddingStringToResourceFileProgress;

                            provider.AddStringToResxFile(ResourceFile, ResourceName, key, ResourceComment);

                            modifiedFiles_.Add(ResourceFile.ProjectFile);

                            pi.Advance();

                            pi.CurrentItemText = SR.RuningCustomToolProgress;

                            CustomToolProperty.RunCustomTool(ResourceFile.ProjectFile);

                            pi.Advance();
                        }
                        else if ( ResourceFile.GetGeneratedCodeFile() == null ) {
                            pi.CurrentItemText = SR.RuningCustomToolProgress;

                            CustomToolProperty.RunCustomTool(ResourceFile.ProjectFile);

                            pi.Advance(2);
                        }
                    }
                }
            } catch ( InvalidOperationException exc ) {
                // An InvalidOperationException is shown to the user, with the inner message
                // appended when there is one, and is then turned into a cancellation.
                // Cancellations pass through unchanged. Any other exception is logged silently and
                // also becomes a cancellation. The indicator is stopped in every case.
                if ( exc.InnerException != null )
                    MessageBox.ShowError(exc.Message + exc.InnerException.Message, "RGreatEx");
                else
                    MessageBox.ShowError(exc.Message, "RGreatEx");
                throw new ProcessCancelledException();
            } catch ( ProcessCancelledException ) {
                throw;
            }
            catch ( Exception exc ) {
                Logger.LogExceptionSilently(exc);
                throw new ProcessCancelledException();
            }
            finally {
                pi.Stop();
            }
        }

        /// <summary>
        /// Requests write access to each extra occurrence's document and records its file. A cancel
        /// on any document aborts the whole task. After the indicator is canceled, the remaining
        /// documents are not recorded.
        /// </summary>
        private void EnsureWritable(DocumentManager manager, IProgressIndicator pi) {
            foreach ( var change in changes_ ) {
                var document = manager.GetDocument(change.ProjectFile);

                using ( var resource = manager.EnsureWritable(document) ) {
                    if ( pi.IsNotCanceled() ) {
                        switch ( resource.EnsureWritableResult ) {
                            case EnsureWritableResult.CANCEL:
                                throw new ProcessCancelledException();
                        }

                        modifiedFiles_.Add(change.ProjectFile);
                    }
                }
            }
        }

        public override void RollbackPreExecute(Func<ITaskExecutor> creator) {}

        /// <summary>
        /// Finds the literal from the context. A non-empty, valid selection gives the selected
        /// expression. Otherwise the token at the caret offset is looked up in the document's PSI
        /// file, and its nearest enclosing expression is used. Either way the result goes through
        /// the StringLiteral setter, which caches the range and language.
        /// </summary>
        public override bool IsAvailable(IDataContext context) {
            if ( context != null ) {
                var solution = context.GetData<ISolution>(DataConstants.SOLUTION);
                var textControl = context.GetData<ITextControl>(DataConstants.TEXT_CONTROL);
                var doc = context.GetData<IDocument>(DataConstants.DOCUMENT);
                var docOffset = context.GetData<DocumentOffset>(DataConstants.DOCUMENT_OFFSET);

                if ( textControl != null && solution != null ) {
                    if ( !textControl.SelectionModel.Range.IsEmpty && textControl.SelectionModel.Range.IsValid() ) {
                        StringLiteral = textControl.GetSelectedExpression();
                    } else if ( doc != null && docOffset != null ) {
                        var projectFile = DocumentManager.GetInstance(solution).GetProjectFile(doc);

                        if ( projectFile != null ) {
                            var psiFile = PsiManager.GetInstance(solution).GetPsiFile(projectFile);

                            if ( psiFile != null ) {
                                var docRange = new DocumentRange(doc, docOffset.Value);
                                var token = psiFile.FindTokenAt(docRange);

                                if ( token != null )
                                    StringLiteral = token.GetContainingElement<IExpression>(true);
                            }
                        }
                    }
                }
            }

            // Requires a literal that the PSI service for the cached language reports as
            // localizable. When the context yields no new literal, the literal set earlier is the
            // one tested.
            return StringLiteral != null && PsiService.GetInstance(InvocationLanguage).IsLocalizebleString(StringLiteral);
        }

        /// <summary>
        /// Looks up the resource entry that holds the literal's value. If the entry's name matches
        /// ResourceName ignoring case, it replaces the literal with the provider's accessors, and
        /// then the extra occurrences if requested. For example, with ResourceName "Greeting" and a
        /// found identifier "greeting", replacement goes ahead; any other identifier leaves the
        /// code unchanged.
        /// </summary>
        public override void Execute(IProgressIndicator pi) {
            if ( pi == null )
                throw new ArgumentNullException("pi");

            try {
                pi.TaskName = SR.MoveStringToResource;
                pi.Start(1);

                if ( StringLiteral != null ) {
                    using ( var subIndicator = new SubProgressIndicator(pi, 1.0) ) {
                        // Two progress units: one for the selected literal and one shared by the
                        // nested progress of ReplaceAllSameStrings.
                        subIndicator.Start(2);

                        var key = PsiService.GetInstance(StringLiteral).GetValueSafety(StringLiteral);
                        var project = ResourceFile.ProjectFile.GetProject();
                        var manager = ResourceManager.GetInstance(project);
                        // IsTypedProvider is passed to the manager as a test on a
                        // ResourceProvider, checking whether that provider can produce code for
                        // this literal.
                        ResourceProvider resourceProvider = manager.GetResourceProvider(resourceFile_, IsTypedProvider);

                        if ( key != null ) {
                            var identifier = resourceProvider.FindResourceStringWithKey(
                            resourceFile_, key, ResourceName);

                            if ( ResourceName.EqualsIgnoreCase(identifier) ) {
                                if ( identifier != null ) {
                                    var accessors = resourceProvider.GetResourceAccessors(ResourceFile, identifier);

                                    if ( accessors.Count > 0 && subIndicator.IsNotCanceled() ) {
                                        var file = StringLiteral.GetContainingFile();

                                        if ( file != null ) {
                                            var projectFile = file.ProjectFile;

                                            subIndicator.CurrentItemText = SR.ProcessingFileProgressFormat(
                                            projectFile.Name);

                                            // The literal's file is recorded before the
                                            // replacement so that DoOptimize visits it later.
                                            modifiedFiles_.Add(projectFile);

                                            resourceProvider.UseResourceAccessors(stringLiteral, accessors);

                                            subIndicator.Advance();

                                            ReplaceAllSameStrings(subIndicator, resourceProvider, identifier);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            } finally {
                pi.Stop();
            }
        }

        private bool IsTypedProvider([NotNull] ResourceProvider resourceProvider) {
            return resourceProvider.CanGetCodeForStrings(ResourceFile, new[] { StringLiteral });
        }

        /// <summary>
        /// Runs only when SearchSameStrings is set. Each descriptor advances the progress once,
        /// whether or not it is replaced, so the count matches Changes.Count. A descriptor is
        /// replaced only if it is still included and both its range marker and its expression are
        /// still valid.
        /// </summary>
        private void ReplaceAllSameStrings(
        IProgressIndicator indicator, ResourceProvider resourceProvider, string key) {
            if ( SearchSameStrings ) {
                using ( var subProgress = new SubProgressIndicator(indicator, 1.0) ) {
                    subProgress.CurrentItemText = SR.ReplaceSameStringsProgress;
                    subProgress.Start(Changes.Count);

                    foreach ( var stringLiteralDescriptor in Changes ) {
                        if ( subProgress.IsNotCanceled() ) {
                            if ( stringLiteralDescriptor.Included &&
                                stringLiteralDescriptor.RangeMarker.IsValid &&
                                stringLiteralDescriptor.Expression.IsValid() ) {
                                var resourceAccessors = resourceProvider.GetResourceAccessors(ResourceFile, key);

                                if ( resourceAccessors.Count > 0 ) {
                                    // The file is recorded only when the provider returns a
                                    // non-null result for the replacement.
                                    if ( resourceProvider.UseResourceAccessors(stringLiteralDescriptor.Expression, resourceAccessors) != null )
                                        modifiedFiles_.Add(stringLiteralDescriptor.ProjectFile);
                                }
                            }
                        }

                        subProgress.Advance();
                    }
                }
            }
        }

        /// <summary>
        /// Runs only when OptimizeUsings is set. It ends the current command and begins a new one
        /// for the using cleanup, then optimizes without a visible progress indicator. Failures
        /// other than cancellation are logged and swallowed, so the completed move stands.
        /// </summary>
        public override void PostExecute(Func<ITaskExecutor> creator) {
            if ( OptimizeUsings ) {
                try {
                    var commandProcessor = CommandProcessor.Instance;
                    commandProcessor.EndCommand();
                    commandProcessor.BeginCommand(SR.OptimizeUsingsCommand);
                    PostExecute(NullProgressIndicator.Instance);
                } catch ( ProcessCancelledException ) {
                    throw;
                } catch ( Exception exc ) {
                    Logger.LogExceptionSilently(exc);
                }
            }
        }

        /// <summary>
        /// Moves the editor back to the cached range and commits all documents so the PSI reflects
        /// the replacements. It then runs DoOptimize inside a PSI transaction, passing the
        /// indicator in an object array.
        /// </summary>
        private void PostExecute(IProgressIndicator pi) {
            stringLiteralRange_.GoTo();

            var solution = resourceFile_.ProjectFile.GetSolution();

            PsiUtil.CommitAllDocuments();

            PsiManager.GetInstance(solution).DoTransaction(DoOptimize, new object[] { pi });
        }

        /// <summary>
        /// Optimizes usings in each recorded file through the resource file's provider, one
        /// progress unit per file. After a cancel the remaining files are skipped, and the
        /// indicator is still stopped.
        /// </summary>
        private void DoOptimize([NotNull] object[] args) {
            var pi = (IProgressIndicator) args[0];

            pi.TaskName = SR.OptimizingUsingDirectivesInProgress;
            pi.Start(modifiedFiles_.Count);

            try {
                var manager = ResourceManager.GetInstance(ResourceFile.ProjectFile.GetProject());
                var provider = manager.GetResourceProvider(resourceFile_);

                foreach ( var file in modifiedFiles_ ) {
                    if ( pi.IsNotCanceled() ) {
                        pi.CurrentItemText = SR.OptimizingUsingDirectivesInProgressFormat(file.Name);

                        provider.OptimizeUsings(file, pi);
                    }
                }
            } finally {
                pi.Stop();
            }
        }

        #endregion

        /// <summary>
        /// This method and CheckInternalState both report success without checking anything; they
        /// only start and stop the indicator.
        /// </summary>
        public override bool RecoverAfterExternalChanges(IProgressIndicator progressIndicator) {
            progressIndicator.Start(1);

            progressIndicator.Stop();

            return true;
        }

        public override bool CheckInternalState(IProgressIndicator progressIndicator) {
            progressIndicator.Start(1);

            progressIndicator.Stop();

            return true;
        }

        /// <summary>
        /// Copies the user's choices into the workflow. The Strings flag becomes SearchSameStrings,
        /// and Changes replaces the set created in the constructor.
        /// </summary>
        public void SetParameters(MoveStringToResourceParameters parameters) {
            ResourceName = parameters.Key;
            ResourceComment = parameters.Comment;
            ResourceFile = parameters.File;
            SearchSameStrings = parameters.Strings;
            Changes = parameters.Changes;
        }
    }

    /// <summary>
    /// Immutable bundle of the chosen name, comment, target file, same-strings flag and extra
    /// occurrences, which SetParameters reads.
    /// </summary>
    public class MoveStringToResourceParameters {
        #region Fields

        private readonly HashSet<StringLiteralDescriptor> changes;

        private readonly string comment;

        private readonly ResourceFile file;

        private readonly string key;

        private readonly bool strings;

        #endregion

        public MoveStringToResourceParameters(
        string key, string comment, ResourceFile file, bool strings, HashSet<StringLiteralDescriptor> changes) {
            this.key = key;
            this.comment = comment;
            this.file = file;
            this.strings = strings;
            this.changes = changes;
        }

        #region Properties

        public string Key {
            get { return key; }
        }

        public string Comment {
            get { return comment; }
        }

        public ResourceFile File {
            get { return file; }
        }

        /// <summary>
        /// Whether further occurrences of the same string should also be replaced.
        /// </summary>
        public bool Strings {
            get { return strings; }
        }

        public HashSet<StringLiteralDescriptor> Changes {
            get { return changes; }
        }

        #endregion
    }
}
