/*
 * Extends the string literal search with two exclusion filters. Project files whose names match
 * any of masks_ are skipped. Literals that SearchService places inside any of regions_ are not
 * collected. FindAll measures the search domain to start the progress indicator, empties whichever
 * filter is switched off, and walks the file with a new searcher.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.CodeInsight.Services.GotoByName;
using JetBrains.ReSharper.Psi.Impl.Search.SearchDomain;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Shell;
using JetBrains.Shell.Progress;
using JetBrains.UI.PopupMenu;
using JetBrains.Util;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Utils.Visitors
{
	public class FilteredStringLiteralSearcher : StringLiteralSearcher
	{
		/// <summary>
		/// File name masks. A file matching any of them is not visited. The array is empty when
		/// masks are off.
		/// </summary>
		private readonly string[] masks_;

		/// <summary>
		/// Region names handed to SearchService.IsNodeInRegions. The array is empty when regions
		/// are off.
		/// </summary>
		private readonly string[] regions_;

		private FilteredStringLiteralSearcher(string[] masks, string[] regions, string value, IExpression excludeLiteral, IProgressIndicator indicator)
			: base(value, excludeLiteral, indicator)
		{
			masks_ = masks;
			regions_ = regions;
		}

		public static ICollection<StringLiteralDescriptor> FindAll(bool useMasks, bool useRegions, string[] masks, string[] regions, IProjectFile file, IProgressIndicator indicator)
		{
			Assertion.IsNotNull(file, "file");
			Assertion.IsNotNull(indicator, "indicator");

			// With a null value and no excluded literal, every localizable string literal in the
			// file is a candidate.
			return FindAll(useMasks, useRegions, masks, regions, null, null, file, indicator);
		}

		public static ICollection<StringLiteralDescriptor> FindAll(
			bool useMasks,
			bool useRegions,
			string[] masks,
			string[] regions,
			string value,
			IExpression excludeLiteral,
			IProjectFile file,
			IProgressIndicator indicator)
		{
			Assertion.IsNotNull(file, "file");
			Assertion.IsNotNull(indicator, "indicator");

			DomainMeasuringVisitor measurer = new DomainMeasuringVisitor();
			ISearchDomain domain = SearchDomainFactory.Instance.CreateSearchDomain(file);
			domain.Accept(measurer);

			indicator.Start(measurer.FileCount);

			// Emptying the array, rather than keeping a flag, turns the filter off.
			// VisitProjectFile always passes true for useMasks, so an empty mask list is what
			// makes its check fail.
			if (!useRegions)
				regions = EmptyArray<string>.Instance;

			if (!useMasks)
				masks = EmptyArray<string>.Instance;

			var searcher = new FilteredStringLiteralSearcher(masks, regions, value, excludeLiteral, indicator);
			file.Accept(searcher);

			return searcher.TextOccurences;
		}

		/// <summary>
		/// Reports whether fileName matches at least one mask. GoToFileNameModel.GetFilteredItems
		/// keeps only names that the mask does not match, so an empty result for a mask means a
		/// match. The result is false when useMasks is false or masks is empty.
		/// </summary>
		public static bool IsFileMatch(string fileName, bool useMasks, string[] masks)
		{
			if (useMasks)
			{
				var model = new GoToFileNameModel(fileName);
				foreach (string mask in masks)
				{
					var items = model.GetFilteredItemsTest(mask);
					if (items.Count == 0)
						return true;
				}
			}
			return false;
		}

		public override void VisitProjectFile(IProjectFile projectFile)
		{
			Assertion.IsNotNull(projectFile, "projectFile");

			// Files that match a mask are not passed to the base visitor, so no literals are
			// collected from them.
			if (!IsFileMatch(projectFile.Location.Name, true, masks_))
				base.VisitProjectFile(projectFile);
		}

		protected override void CollectString(StringLiteralDescriptor textOccurence)
		{
			Assertion.IsNotNull(textOccurence, "textOccurence");

			// A literal for which IsNodeInRegions reports true for regions_ is dropped. All others
			// go to the base collection.
			if (!SearchService.GetInstance(textOccurence.Expression).IsNodeInRegions(textOccurence.Expression.ToTreeNode(), true, regions_))
				base.CollectString(textOccurence);
		}

		/// <summary>
		/// Minimal GotoByNameModel over a fixed list of file names, used only to run the Go To
		/// matching logic against a mask. The UI members are inert.
		/// </summary>
		private class GoToFileNameModel : GotoByNameModel
		{
			private readonly string[] files;

			public GoToFileNameModel(string file)
				: this(new[] { file })
			{ }

			public GoToFileNameModel(string[] files)
			{
				this.files = files;
			}

			public override void CheckBoxChecked(bool boxChecked)
			{ }

			/// <summary>
			/// Returns the names that the checker does not match. IsFileMatch relies on this
			/// inverted filter.
			/// </summary>
			protected override ICollection<IMenuItemDescriptor> GetFilteredItems(MatchChecker checker, int limit, CheckForInterrupt checkForInterrupt)
			{
				List<IMenuItemDescriptor> filteredItems = new List<IMenuItemDescriptor>();
				foreach (string file in files)
					if (checker.CheckMatch(file))
						continue;
					else
						filteredItems.Add(new MenuItemDescriptor(file));
				return filteredItems;
			}

			protected override void CollectPossibleSuffixes(MatchChecker checker)
			{ }

			protected override bool GotoSelectedItemInternal(IMenuItemDescriptor selectedItem)
			{
				return false;
			}

			public override string CaptionText
			{
				get { return string.Empty; }
			}

			public override string CheckBoxText
			{
				get { return string.Empty; }
			}

			public override bool Ready
			{
				get { return true; }
			}

			public override string NotReadyMessage
			{
				get { return string.Empty; }
			}
		}
	}
}
