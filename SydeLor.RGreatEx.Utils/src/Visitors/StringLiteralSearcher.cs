/*
 * Walks project items recursively and collects the localizable, compile-time constant string
 * expressions in each PSI file. The search can be limited to literals whose value equals a given
 * string, and one literal (the one being worked on) can be left out. FindSame measures the domain
 * to size the progress indicator and runs a new searcher over the scope. VisitProjectFile reports
 * progress per file and descends the PSI tree through FindStringLiterals. Found occurrences go
 * through the virtual CollectString, which subclasses use to filter.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Editor;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Impl.Search.SearchDomain;
using JetBrains.ReSharper.Psi.Search;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Shell.Progress;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.Utils.Visitors
{
	public class StringLiteralSearcher : RecursiveProjectVisitor
	{
		private readonly IProgressIndicator progressIndicator_;

		/// <summary>
		/// Collected results, shared by all files visited by one searcher instance.
		/// </summary>
		private readonly HashSet<StringLiteralDescriptor> textOccurences_;

		/// <summary>
		/// Fast text prefilter. It is null when value_ is null or empty, and then every subtree is
		/// searched.
		/// </summary>
		private readonly StringSearcher searcher_;

		/// <summary>
		/// Marker for the excluded literal. Candidates at the same file location and range marker
		/// are skipped. It is null when nothing is excluded.
		/// </summary>
		private readonly TextualRefactoringChange excludeLiteralTextMarker_;

		/// <summary>
		/// Exact value a literal must have to be collected. Null means any value.
		/// </summary>
		private readonly string value_;

		public StringLiteralSearcher(string value, IExpression excludeLiteral, IProgressIndicator progressIndicator)
		{
			Assertion.IsNotNull(progressIndicator, "progressIndicator");

			progressIndicator_ = progressIndicator;
			value_ = value;

			if (!string.IsNullOrEmpty(value))
				searcher_ = new StringSearcher(value);

			textOccurences_ = new HashSet<StringLiteralDescriptor>();
			if (excludeLiteral != null)
				excludeLiteralTextMarker_ = CreateTextOccurenceMarker(excludeLiteral, excludeLiteral.GetContainingFile());
		}

		public HashSet<StringLiteralDescriptor> TextOccurences
		{
			get { return textOccurences_; }
		}

		protected IProgressIndicator ProgressIndicator
		{
			get { return progressIndicator_; }
		}

		public static HashSet<StringLiteralDescriptor> FindAll(IProjectItem scope, IProgressIndicator progressIndicator)
		{
			Assertion.IsNotNull(scope, "scope");
			Assertion.IsNotNull(progressIndicator, "progressIndicator");

			return FindSame(null, null, scope, progressIndicator);
		}

		public static HashSet<StringLiteralDescriptor> FindSame(IExpression excludeLiteral, IProjectItem scope, IProgressIndicator progressIndicator)
		{
			Assertion.IsNotNull(scope, "scope");
			Assertion.IsNotNull(progressIndicator, "progressIndicator");

			if (excludeLiteral == null)
				return FindSame(null, null, scope, progressIndicator);

			// The value to look for is read from the excluded literal itself, which yields the
			// other literals with the same text.
			return FindSame(
				StringLiteralService.GetInstance(excludeLiteral).GetValueSafety(excludeLiteral),
				excludeLiteral,
				scope,
				progressIndicator);
		}

		public static HashSet<StringLiteralDescriptor> FindSame(string value, IExpression excludeLiteral, IProjectItem scope, IProgressIndicator progressIndicator)
		{
			Assertion.IsNotNull(scope, "scope");
			Assertion.IsNotNull(progressIndicator, "progressIndicator");

			// The domain is measured first so that progress can be started with the total file
			// count. Stop in the finally block ends progress even if the walk throws.
			DomainMeasuringVisitor measurer = new DomainMeasuringVisitor();
			ISearchDomain domain = SearchDomainFactory.Instance.CreateSearchDomain(scope);
			domain.Accept(measurer);

			try
			{
				progressIndicator.Start(measurer.FileCount);
				StringLiteralSearcher searcher = new StringLiteralSearcher(value, excludeLiteral, progressIndicator);
				scope.Accept(searcher);

				return searcher.textOccurences_;
			}
			finally
			{
				progressIndicator.Stop();
			}
		}

		public override void VisitProjectFile(IProjectFile projectFile)
		{
			Assertion.IsNotNull(projectFile, "projectFile");

			// When the user has cancelled, the file is neither scanned nor counted.
			if (!PsiUtil.IsNotCanceledByUser(ProgressIndicator))
				return;

			try
			{
				progressIndicator_.CurrentItemText = SR.ScanningFileProgressFormat(projectFile.Name);

				var file = PsiManager.PsiFile(projectFile);
				if (file != null)
					FindStringLiterals(file, file.ToTreeNode());

				base.VisitProjectFile(projectFile);
			}
			finally
			{
				// Advances progress once per visited file, even when scanning throws.
				progressIndicator_.Advance(1);
			}
		}

		/// <summary>
		/// Scans the children of rootNode depth-first. A child is examined, and its subtree
		/// entered, only when its text contains value_ and the user has not cancelled. That check
		/// prunes the subtrees that cannot hold a match. Collection also recurses into the children
		/// of expressions that were already collected.
		/// </summary>
		public void FindStringLiterals(IFile file, ITreeNode rootNode)
		{
			Assertion.IsNotNull(file, "file");
			Assertion.IsNotNull(rootNode, "rootNode");

			for (var node = rootNode.FirstChild; node != null; node = node.NextSibling)
			{
				if (ContainsText(node) && PsiUtil.IsNotCanceledByUser(ProgressIndicator))
				{
					var expression = node as IExpression;
					// Only compile-time constant expressions that the language's
					// StringLiteralService reports as localizable are candidates.
					if (expression != null && expression.IsCompileTimeConstant())
					{
						var service = StringLiteralService.GetInstance(expression as IElement);

						if (service.IsLocalizebleString(expression))
						{
							if (excludeLiteralTextMarker_ != null)
							{
								var textOccurence = CreateTextOccurenceMarker(expression, file);
								// This calls the local static Equals, which compares file location
								// and range marker, not reference identity.
								if (textOccurence != null && !Equals(textOccurence, excludeLiteralTextMarker_))
									if (value_ != null)
									{
										string value = service.GetValueSafety(expression);
										if (value != null && StringUtil.Equals(value, value_))
											CollectString(textOccurence);
									}
									else
										CollectString(textOccurence);
							}
							else
								if (value_ != null)
								{
									// Without an exclusion, the value is checked before a marker
									// is built, so no marker is created for literals that do not
									// match.
									string value = service.GetValueSafety(expression);
									if (value != null && StringUtil.Equals(value, value_))
									{
										var textOccurence = CreateTextOccurenceMarker(expression, file);
										if (textOccurence != null)
											CollectString(textOccurence);
									}
								}
								else
								{
									var textOccurence = CreateTextOccurenceMarker(expression, file);
									if (textOccurence != null)
										CollectString(textOccurence);
								}
						}
					}

					FindStringLiterals(file, node);
				}
			}
		}

		protected virtual void CollectString(StringLiteralDescriptor textOccurence)
		{
			Assertion.IsNotNull(textOccurence, "textOccurence");

			textOccurences_.Add(textOccurence);
		}

		/// <summary>
		/// Two null changes count as equal. A single null is unequal. Otherwise the changes must
		/// have the same project file location and an equal range marker.
		/// </summary>
		private static bool Equals(TextualRefactoringChange first, TextualRefactoringChange second)
		{
			if (first == null && second == null) return true;
			if (first == null || second == null) return false;
			bool locationEquals = first.ProjectFile.Location.Equals(second.ProjectFile.Location);
			bool markerEquals = first.RangeMarker.Equals(second.RangeMarker);

			return locationEquals && markerEquals;
		}

		private static StringLiteralDescriptor CreateTextOccurenceMarker(IExpression expression, IFile file)
		{
			if (expression != null && file != null)
			{
				TextRange treeTextRange = expression.GetTreeTextRange();
				DocumentRange occurenceRange = file.GetDocumentRange(treeTextRange);
				// An expression whose range cannot be mapped to a valid document range yields no
				// descriptor. Callers then skip it.
				if (occurenceRange.IsValid())
				{
					var occurence = new FindResultText(file, occurenceRange);
					return new StringLiteralDescriptor(occurence, expression);
				}
			}
			return null;
		}

		/// <summary>
		/// Returns true for any non-null node when there is no value filter. Otherwise it reports
		/// whether the node's text contains value_. Find gives a negative index when the text is
		/// absent.
		/// </summary>
		private bool ContainsText(IElement node)
		{
			if (node != null)
			{
				if (searcher_ == null)
					return true;
				var arrayRange = node.GetTextAsCharArrayRange();
				if (searcher_.Find(arrayRange.Array, arrayRange.StartOffset, arrayRange.EndOffset) >= 0)
					return true;
			}
			return false;
		}
	}
}
