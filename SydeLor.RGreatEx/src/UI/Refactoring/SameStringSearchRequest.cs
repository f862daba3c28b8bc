/*
 * Narrows the string literal search to literals with the same value as a given literal. It
 * searches the files that ProjectFileCollector returns for that literal's project. It reuses the
 * base class's scanning, filtering and progress handling, and overrides only how each file is
 * searched and how the results are titled.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Features.Common.Occurences;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.Refactoring;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services.Visitors;

namespace SydeLor.RGreatEx.UI.Refactoring {
  public class SameStringSearchRequest: StringSearchRequest {
    private readonly IExpression stringLiteral;

    public SameStringSearchRequest(Predicate<IProjectFile> predicate, Predicate<IExpression> expressionPredicate,
                                   IExpression stringLiteral, ISolution solution)
      : base(predicate, expressionPredicate, ProjectFileCollector.GetFiles(stringLiteral.GetProject()), solution) {
      if (stringLiteral == null) throw new ArgumentNullException("stringLiteral");
      this.stringLiteral = stringLiteral;
    }

    protected override IEnumerable<StringLiteralDescriptor> FindAll(IProjectFile file, IProgressIndicator progressIndicator) {
      // With search settings on, the shared file-mask and region options are passed along with the
      // literal's value. Otherwise StringLiteralSearcher.FindSame matches against the literal
      // directly.
      if (UseSearchSettings)
        return FilteredStringLiteralSearcher.FindAll(RGreatEx.Options.Languages.CommonOptions.Instance.UseFileMasks,
                                                     RGreatEx.Options.Languages.CommonOptions.Instance.UseRegions,
                                                     RGreatEx.Options.Languages.CommonOptions.Instance.FileMasks,
                                                     RGreatEx.Options.Languages.CommonOptions.Instance.RegionNames,
                                                     PsiService.GetInstance(stringLiteral).GetValueSafety(stringLiteral),
                                                     stringLiteral,
                                                     file, progressIndicator);
      return StringLiteralSearcher.FindSame(stringLiteral, file, progressIndicator);
    }

    /// <summary>
    /// Follows the base title's wording with "same" added. If 5 are found and 3 shown, the title is
    /// "Displaying 3 of 5 found same strings"; if 1 is found and shown, it is "Found 1 same
    /// string".
    /// </summary>
    public override string GetResultsTitle(OccurenceSection section) {
      const string noun = "string";
      var totalCount = section.TotalCount;
      if (totalCount > 0) {
        var noun2 = noun;
        if (totalCount > 1)
          noun2 = NounUtil.GetPlural(noun2);
        if (totalCount == section.FilteredCount)
          return string.Format("Found {0} same {1}", totalCount, noun2);
        return string.Format("Displaying {0} of {1} found same {2}", section.FilteredCount, totalCount, noun2);
      }
      // A zero count uses the plural noun.
      return string.Format("No same {0} found", NounUtil.GetPlural(noun));
    }
  }
}
