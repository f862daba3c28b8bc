/*
 * Searches a fixed set of project files for string literals and returns each one as an occurrence.
 * Search walks the scope in order and skips files rejected by the file predicate. For the rest, it
 * asks the virtual FindAll for candidate literals and keeps those that are still valid and pass
 * the expression predicate. Subclasses change what is found by overriding FindAll and
 * GetResultsTitle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.Search;
using JetBrains.ReSharper.Features.Common.Occurences;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.Refactoring;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.Visitors;

namespace SydeLor.RGreatEx.UI.Refactoring {
  public class StringSearchRequest: SearchRequest {
    private readonly Predicate<IExpression> expressionPredicate;
    private readonly Predicate<IProjectFile> filePredicate;
    /// <summary>
    /// Files to scan; their count sets the total work of the progress indicator.
    /// </summary>
    protected readonly ICollection<IProjectFile> scope;
    protected readonly ISolution solution;

    public StringSearchRequest(Predicate<IProjectFile> filePredicate, Predicate<IExpression> expressionPredicate,
                               ICollection<IProjectFile> scope, ISolution solution) {
      this.scope = scope;
      this.expressionPredicate = expressionPredicate;
      this.solution = solution;
      this.filePredicate = filePredicate;
    }
    /// <summary>
    /// Off by default, so FindAll scans every literal unless a caller turns it on.
    /// </summary>
    private bool useSearchSettings;
    public bool UseSearchSettings { get { return useSearchSettings; } set { useSearchSettings = value; } }

    public sealed override ISolution Solution { get { return solution; } }
    public sealed override string Title { get { return SR.StringLiteralRefactoringChanges; } }
    /// <summary>
    /// The search has no target elements; it is driven by the scope alone.
    /// </summary>
    public sealed override ICollection SearchTargets { get { return EmptyArray<object>.Instance; } }

    public sealed override ICollection<IOccurence> Search(IProgressIndicator progressIndicator) {
      progressIndicator.TaskName = SR.SearchingStringLiteralsProgress;
      // Each file counts as one unit of work and gets its own sub-indicator, which that file's
      // search reports to.
      progressIndicator.Start(scope.Count);
      var result = new List<IOccurence>();
      foreach (var projectFile in scope) {
        using (var subindicator = new SubProgressIndicator(progressIndicator, 1.0)) {
          if (OnPredicate(projectFile)) {
            foreach (var stringLiteral in FindAll(projectFile, subindicator)) {
              var literalExpression = stringLiteral.Expression;
              // Literals whose tree nodes are no longer valid are dropped before the expression
              // predicate sees them.
              if (literalExpression.IsValid() && IsValidExpression(literalExpression))
                result.Add(new StringLiteralOccurence(stringLiteral));
            }
          }
        }
      }
      return result;
    }

    /// <summary>
    /// A null predicate accepts every expression.
    /// </summary>
    private bool IsValidExpression(IExpression expression) {
      if (expressionPredicate == null) return true;
      return expressionPredicate(expression);
    }

    /// <summary>
    /// A null predicate accepts every file.
    /// </summary>
    private bool OnPredicate(IProjectFile projectFile) {
      if (filePredicate == null) return true;
      return filePredicate(projectFile);
    }

    protected virtual IEnumerable<StringLiteralDescriptor> FindAll(IProjectFile file, IProgressIndicator progressIndicator) {
      // With search settings on, the shared options for file masks and regions decide which files
      // and regions are scanned.
      if (UseSearchSettings)
        return FilteredStringLiteralSearcher.FindAll(RGreatEx.Options.Languages.CommonOptions.Instance.UseFileMasks,
                                                     RGreatEx.Options.Languages.CommonOptions.Instance.UseRegions,
                                                     RGreatEx.Options.Languages.CommonOptions.Instance.FileMasks,
                                                     RGreatEx.Options.Languages.CommonOptions.Instance.RegionNames,
                                                     file, progressIndicator);
      return StringLiteralSearcher.FindAll(file, progressIndicator);
    }

    /// <summary>
    /// Builds the results caption from the section counts. If 4 are found and all 4 shown, it is
    /// "Found 4 strings"; if 4 are found and 2 shown, it is "Displaying 2 of 4 found strings". With
    /// none found, it uses the plural noun.
    /// </summary>
    public virtual string GetResultsTitle(OccurenceSection section) {
      const string noun = "string";
      var totalCount = section.TotalCount;
      if (totalCount > 0) {
        var noun2 = noun;
        if (totalCount > 1)
          noun2 = NounUtil.GetPlural(noun2);
        if (totalCount == section.FilteredCount)
          return string.Format("Found {0} {1}", totalCount, noun2);
        return string.Format("Displaying {0} of {1} found {2}", section.FilteredCount, totalCount, noun2);
      }
      return string.Format("No {0} found", NounUtil.GetPlural(noun));
    }
  }
}
