/*
 * Narrows StringLiteralSearcher in two ways. Project files whose names match any mask are skipped.
 * Inside a file, a node that starts one of the named regions makes the tree walk jump to the
 * sibling after that region's end. FindAll sizes the progress indicator from the number of files
 * in the search domain, replaces any switched-off filter with an empty array, runs the visitor
 * over the file and returns the collected descriptors. Unlike the base class's FindSame, it does
 * not stop the indicator.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.DocumentModel;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Features.Common.GoToByName;
using JetBrains.ReSharper.Feature.Services.Filtering;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl.Search.SearchDomain;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Util;
using SydeLor.Annotations;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;

namespace SydeLor.RGreatEx.Services.Visitors
{
    public class FilteredStringLiteralSearcher : StringLiteralSearcher
    {
        private readonly string[] masks_;
        private readonly string[] regions_;

        /// <summary>
        /// Set for each file in FindStringLiterals before the base walk starts, because GetNextNode
        /// calls it for every node visited.
        /// </summary>
        private PsiService psiService;

        public FilteredStringLiteralSearcher(
            string[] masks, string[] regions, string value, IExpression excludeLiteral, IProgressIndicator indicator)
            : base(value, excludeLiteral, indicator)
        {
            masks_ = masks;
            regions_ = regions;
        }

        [NotNull]
        public static ICollection<StringLiteralDescriptor> FindAll(bool useMasks, bool useRegions,
                                                                   string[] masks, string[] regions,
                                                                   [NotNull] IProjectFile file,
                                                                   [NotNull] IProgressIndicator indicator)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            if (indicator == null)
                throw new ArgumentNullException(nameof(indicator));

            // With no value and no excluded literal, every string literal outside the filters is
            // collected.
            return FindAll(useMasks, useRegions, masks, regions, null, null, file, indicator);
        }

        [NotNull]
        public static ICollection<StringLiteralDescriptor> FindAll(bool useMasks, bool useRegions,
                                                                   string[] masks, string[] regions,
                                                                   string value, IExpression excludeLiteral,
                                                                   [NotNull] IProjectFile file,
                                                                   [NotNull] IProgressIndicator indicator)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            if (indicator == null)
                throw new ArgumentNullException(nameof(indicator));

            var domainVisitor = new DomainMeasuringVisitor();
            var domain = SearchDomainFactory.Instance.CreateSearchDomain(file);
            domain.Accept(domainVisitor);

            indicator.TaskName = SR.SearchingStringLiteralsProgress;
            indicator.Start(domainVisitor.FileCount);

            // VisitProjectFile always calls IsFileMatch with useMasks true, so an empty mask array
            // is what turns file filtering off. Likewise an empty region array turns region
            // skipping off.
            if (!useRegions)
                regions = EmptyArray<string>.Instance;
            if (!useMasks)
                masks = EmptyArray<string>.Instance;

            var finder = new FilteredStringLiteralSearcher(
                masks, regions, value, excludeLiteral, indicator);

            // Accept drives VisitProjectFile of this visitor for each file it reaches.
            file.Accept(finder);

            // The collection returned is the finder's own set.
            return finder.TextOccurences;
        }

        /// <summary>
        /// Returns true at the first mask that matches the file name, and false when useMasks is
        /// false or there are no masks. Matching uses the camel-case prefix matcher from the Go To
        /// features rather than wildcard patterns.
        /// </summary>
        public static bool IsFileMatch(string fileName, bool useMasks, string[] masks)
        {
            if (useMasks)
                foreach (var mask in masks)
                {
                    var matcher = new GoToCamelCasePrefixMatcher(mask, false, true);

                    if (matcher.IsMatch(fileName))
                        return true;
                }

            return false;
        }

        #region Overridden methods

        public override void VisitProjectFile([NotNull] IProjectFile projectFile)
        {
            if (projectFile == null)
                throw new ArgumentNullException(nameof(projectFile));
            // A match means the file is left out: only files that no mask matches are searched.
            if (!IsFileMatch(projectFile.Location.Name, true, masks_))
                base.VisitProjectFile(projectFile);
        }

        public override void FindStringLiterals(
            [NotNull] IFile file, [NotNull] ITreeNode rootNode)
        {
            if (file == null)
                throw new ArgumentNullException(nameof(file));
            if (rootNode == null)
                throw new ArgumentNullException(nameof(rootNode));

            psiService = PsiService.GetInstance(rootNode);

            base.FindStringLiterals(file, rootNode);
        }

        /// <summary>
        /// The base walk has already tested the region's start node and walked into its children
        /// before asking for the next node. From there the walk continues after the region's end
        /// marker, so the nodes in between and the marker itself are not visited. If no end is
        /// found, the ordinary sibling step is used.
        /// </summary>
        protected override ITreeNode GetNextNode(ITreeNode node)
        {
            var regionStartIdentifier = psiService.GetStartRegion(node, regions_);

            if (regionStartIdentifier != null)
            {
                var regionEndIdentifier = psiService.GetEndRegion(regionStartIdentifier);

                if (regionEndIdentifier != null)
                    return regionEndIdentifier.ToTreeNode().NextSibling;
            }

            return base.GetNextNode(node);
        }

        #endregion
    }
}
