/*
 * Project visitor that collects string expressions as StringLiteralDescriptor entries in a set.
 * For each project file it gets the PSI file and walks the tree depth first, asking PsiService
 * whether each expression is a string. When a value is given, it keeps only literals whose value
 * equals it ordinally. When an excluded literal is given, it skips the one occurrence with the
 * same file location and range. FindSame sizes the progress indicator from the number of files in
 * the search domain, runs the visitor and always stops the indicator afterwards. Subclasses can
 * change the behaviour through FindStringLiterals, CollectString and GetNextNode.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl.Search.SearchDomain;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Utils;
using JetBrains.DocumentModel;
using JetBrains.Util;
using SydeLor.RGreatEx.Resources;
using JetBrains.ReSharper.Features.Common.GoToByName;
using JetBrains.ReSharper.Feature.Services.Filtering;

namespace SydeLor.RGreatEx.Services.Visitors
{
    public class StringLiteralSearcher : RecursiveProjectVisitor
    {
        /// <summary>
        /// Built once in the constructor from the excluded literal. It stays null when no literal
        /// is given or when the literal's document range is not valid, and then nothing is
        /// excluded.
        /// </summary>
        [CanBeNull]
        private readonly TextualRefactoringChange excludeLiteralTextMarker;
        /// <summary>
        /// When null, string expressions are not filtered by value.
        /// </summary>
        [CanBeNull]
        private readonly string value;

        /// <summary>
        /// A set, so repeated descriptors collapse under the descriptor's own equality.
        /// </summary>
        private HashSet<StringLiteralDescriptor> textOccurences;

        private IProgressIndicator progressIndicator;

        [NotNull]
        public HashSet<StringLiteralDescriptor> TextOccurences
        {
            get => textOccurences;
            private set => textOccurences = value;
        }

        [NotNull]
        protected IProgressIndicator ProgressIndicator
        {
            get => progressIndicator;
            private set => progressIndicator = value;
        }

        public StringLiteralSearcher([CanBeNull] string value,
                                     [CanBeNull] IExpression excludeLiteral,
                                     [NotNull] IProgressIndicator progressIndicator)
        {
            if (progressIndicator == null)
                throw new ArgumentNullException(nameof(progressIndicator));

            ProgressIndicator = progressIndicator;
            this.value = value;
            TextOccurences = new HashSet<StringLiteralDescriptor>();

            if (excludeLiteral != null)
                excludeLiteralTextMarker = CreateTextOccurenceMarker(
                    excludeLiteral, excludeLiteral.GetContainingFile());
        }

        /// <summary>
        /// Collects every string expression in the scope, with no value filter and no exclusion.
        /// </summary>
        public static HashSet<StringLiteralDescriptor> FindAll(
            [NotNull] IProjectItem scope,
            [NotNull] IProgressIndicator progressIndicator)
        {
            if (scope == null)
                throw new ArgumentNullException(nameof(scope));
            if (progressIndicator == null)
                throw new ArgumentNullException(nameof(progressIndicator));

            return FindSame(null, null, scope, progressIndicator);
        }

        public static HashSet<StringLiteralDescriptor> FindSame(
            [CanBeNull] IExpression excludeLiteral,
            [NotNull] IProjectItem scope,
            [NotNull] IProgressIndicator progressIndicator)
        {
            if (scope == null)
                throw new ArgumentNullException(nameof(scope));
            if (progressIndicator == null)
                throw new ArgumentNullException(nameof(progressIndicator));

            // The value searched for is the literal's value, as candidates are compared by theirs.
            return excludeLiteral == null
                       ? FindSame(null, null, scope, progressIndicator)
                       : FindSame(PsiService.GetInstance(excludeLiteral).GetValueSafety(excludeLiteral),
                                  excludeLiteral, scope, progressIndicator);
        }

        public static HashSet<StringLiteralDescriptor> FindSame(
            string value, IExpression excludeLiteral,
            [NotNull] IProjectItem scope,
            [NotNull] IProgressIndicator progressIndicator)
        {
            if (scope == null)
                throw new ArgumentNullException(nameof(scope));
            if (progressIndicator == null)
                throw new ArgumentNullException(nameof(progressIndicator));

            // Counts the files first so the indicator's total matches the one Advance call made
            // for each visited file.
            var domainVisitor = new DomainMeasuringVisitor();
            var domain = SearchDomainFactory.Instance.CreateSearchDomain(scope);
            domain.Accept(domainVisitor);

            try
            {
                progressIndicator.TaskName = SR.SearchingStringLiteralsProgress;
                progressIndicator.Start(domainVisitor.FileCount);

                var finder = new StringLiteralSearcher(
                    value, excludeLiteral, progressIndicator);

                // Accept calls VisitProjectFile for each file in the scope.
                scope.Accept(finder);

                return finder.TextOccurences;
            }
            finally
            {
                // Stops the indicator even when the search throws.
                progressIndicator.Stop();
            }
        }

        public override void VisitProjectFile(IProjectFile projectFile)
        {
            if (projectFile == null)
                throw new ArgumentNullException(nameof(projectFile));
            // After cancellation, later files are not parsed, not advanced and not descended into.
            if (ProgressIndicatorUtil.IsNotCanceled(ProgressIndicator))
                try
                {
                    ProgressIndicator.CurrentItemText =
                        SR.ScanningFileProgressFormat(projectFile.Name);

                    // Files that have no PSI file are still counted by the Advance below.
                    var file = PsiManager.PsiFile(projectFile);

                    if (file != null)
                        FindStringLiterals(file, file.ToTreeNode());

                    base.VisitProjectFile(projectFile);
                }
                finally
                {
                    // Advances by one for each visited file, including a file whose scan threw.
                    ProgressIndicator.Advance(1.0);
                }
        }

        /// <summary>
        /// Virtual entry point for a single file. The filtered subclass overrides it to capture the
        /// PsiService before the walk starts.
        /// </summary>
        public virtual void FindStringLiterals(IFile file, ITreeNode rootNode)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            if (rootNode == null)
                throw new ArgumentNullException(nameof(rootNode));

            var service = PsiService.GetInstance(rootNode);

            ProcessTree(file, rootNode, service);
        }

        /// <summary>
        /// Every match passes through here, so subclasses can filter or redirect what gets stored.
        /// </summary>
        protected virtual void CollectString(
            StringLiteralDescriptor textOccurence)
        {
            if (textOccurence == null)
                throw new ArgumentNullException(nameof(textOccurence));

            TextOccurences.Add(textOccurence);
        }

        #region Service methods

        /// <summary>
        /// ProcessTree uses this to recognise the excluded literal: two markers match only when
        /// they point to the same file location and the same range marker, and two nulls also count
        /// as equal.
        /// </summary>
        private static bool Equals(TextualRefactoringChange first,
                                   TextualRefactoringChange second)
        {
            if ((first == null) && (second == null))
                return true;
            if ((first == null) || (second == null))
                return false;

            var fileEquals = first.ProjectFile.Location.Equals(second.ProjectFile.Location);
            var markerEquals = first.RangeMarker.Equals(second.RangeMarker);

            return fileEquals && markerEquals;
        }

        /// <summary>
        /// Returns null when the expression or file is null or the tree range cannot be mapped to a
        /// valid document range. Callers skip null results.
        /// </summary>
        private static StringLiteralDescriptor CreateTextOccurenceMarker(
            IExpression expression, IFile file)
        {
            if ((expression != null) && (file != null))
            {
                var range = expression.GetTreeTextRange();
                var fileRange = file.GetDocumentRange(range);

                if (fileRange.IsValid())
                {
                    var result = new FindResultText(file, fileRange);

                    return new StringLiteralDescriptor(result, expression);
                }
            }

            return null;
        }

        private void ProcessTree(
            IFile file, ITreeNode rootNode,
            PsiService service)
        {
            // The root node itself is never tested. Each child is tested, then its own children
            // are walked recursively, and only after that does the walk move to the next node.
            var node = rootNode.FirstChild;

            while (node != null)
            {
                // Once cancelled, nodes are neither tested nor descended into, but the loop still
                // steps through the remaining siblings using GetNextNode.
                if (ProgressIndicatorUtil.IsNotCanceled(ProgressIndicator))
                {
                    // Test for applicability
                    if (node is IExpression expression && service.IsString(expression))
                    {
                        // Special case for text marker exclusion
                        if (excludeLiteralTextMarker != null)
                        {
                            // With an exclusion, the marker is built before the value check
                            // because the comparison with the excluded literal needs it.
                            var textOccurence = CreateTextOccurenceMarker(expression, file);

                            if ((textOccurence != null) &&
                                !Equals(textOccurence, excludeLiteralTextMarker))
                            {
                                if (value != null)
                                {
                                    // A null value from the PSI service is never collected.
                                    var textValue = service.GetValueSafety(expression);

                                    if ((textValue != null) && StringUtil.EqualsOrdinal(textValue, value))
                                        CollectString(textOccurence);
                                }
                                else
                                    CollectString(textOccurence);
                            }
                        }
                        else if (value != null)
                        {
                            // Without an exclusion, the ordinal value comparison comes first, so
                            // markers are built only for matching literals. Case and culture
                            // differences count as mismatches.
                            if (StringUtil.EqualsOrdinal(service.GetValueSafety(expression), value))
                            {
                                var textOccurence = CreateTextOccurenceMarker(expression, file);

                                if (textOccurence != null)
                                    CollectString(textOccurence);
                            }
                        }
                        else
                        {
                            // With neither a value nor an exclusion, every string expression that
                            // has a valid range is collected.
                            var textOccurence = CreateTextOccurenceMarker(expression, file);

                            if (textOccurence != null)
                                CollectString(textOccurence);
                        }
                    }

                    // The walk goes into the children of a collected expression as well, so string
                    // expressions nested inside it are tested too.
                    ProcessTree(file, node, service);
                }

                node = GetNextNode(node);
            }
        }

        /// <summary>
        /// Override point for how the walk moves between siblings. FilteredStringLiteralSearcher
        /// uses it to jump over named regions.
        /// </summary>
        protected virtual ITreeNode GetNextNode(ITreeNode node)
        {
            return node.NextSibling;
        }

        #endregion
    }
}
