/*
 * Finds string literals in a set of project files and reports each one as a textual occurrence for
 * the refactoring UI. The parameterless Search runs without the search settings and with a null
 * progress indicator. The two-argument overload stores the settings flag before delegating, so
 * FindAll sees it. Two dictionaries persist across calls: one maps each literal expression to its
 * occurrence, and the other maps each occurrence to its descriptor. A literal found again reuses
 * its first occurrence instead of creating a duplicate. An optional predicate narrows which files
 * in the scope are searched.
 */
namespace SydeLor.RGreatEx.UI.Refactoring {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using JetBrains.ProjectModel;
  using JetBrains.ReSharper.CodeView.Occurences;
  using JetBrains.ReSharper.CodeView.Search;
  using JetBrains.ReSharper.Psi.Tree;
  using JetBrains.ReSharper.Refactorings.Workflow;
  using JetBrains.Shell.Progress;
  using JetBrains.Util;
  using SydeLor.RGreatEx.Common;
  using SydeLor.RGreatEx.Options.Languages;
  using SydeLor.RGreatEx.Utils;
  using SydeLor.RGreatEx.Services.Visitors;
  using JetBrains.ReSharper.Psi;

  public class StringLiteralsSearchRequest : SearchRequest {
    protected readonly ICollection<IProjectFile> scope;
    protected readonly ISolution solution;

    private readonly Predicate<IProjectFile> predicate;
    private bool useSearchSettings_;

    internal Dictionary<IOccurence, StringLiteralDescriptor> refactoringChanges = 
      new Dictionary<IOccurence, StringLiteralDescriptor>();
    internal Dictionary<IExpression, IOccurence> literals = 
      new Dictionary<IExpression, IOccurence>();

    public StringLiteralsSearchRequest(
      Predicate<IProjectFile> predicate, 
      ICollection<IProjectFile> scope, 
      ISolution solution) {
      this.scope = scope;
      this.solution = solution;
      this.predicate = predicate;
    }

    public bool UseSearchSettings { get { return useSearchSettings_; } }

    public sealed override ISolution Solution { get { return solution; } }

    public sealed override string Title { 
      get { return SR.StringLiteralRefactoringChanges; } 
    }

    public sealed override ICollection SearchTargets { 
      get { return EmptyArray<object>.Instance; } 
    }

    public sealed override ICollection<IOccurence> Search() {
      return Search(false, NullProgressIndicator.INSTANCE);
    }

    public ICollection<IOccurence> Search(
      bool useSearchSettings, IProgressIndicator indicator) {
      useSearchSettings_ = useSearchSettings;
      return Search(indicator);
    }

    public sealed override ICollection<IOccurence> Search(
      IProgressIndicator progressIndicator) {
      // This local list holds this call's results; this.literals is the cache that persists across
      // searches.
      var literals = new List<IOccurence>();
      // Progress is counted in files: one unit per file in the scope, each handled by its own
      // sub-indicator.
      progressIndicator.Start(scope.Count);
      foreach(var file in scope) {
        using(var indicator = new SubProgressIndicator(progressIndicator, 1)) {
          if(OnPredicate(file)) {
            foreach(var literal in FindAll(file, indicator)) {
              // Only a literal seen for the first time is marked included and recorded in both
              // maps. Later sightings skip this step, so their descriptor keeps its current
              // Included state.
              if (!this.literals.ContainsKey(literal.Expression)) {
                var occurence = new TextualOccurence(
                  file, literal.RangeMarker.Range);
                literal.Included = true;
                refactoringChanges.Add(occurence, literal);
                this.literals.Add(literal.Expression, occurence);
              }
              // Every found literal goes into the result, including repeats, always as the
              // occurrence object from the cache.
              literals.Add(this.literals[literal.Expression]);
            }
          }
        }
      }
      return literals;
    }

    private bool OnPredicate(IProjectFile projectFile) {
      // With no predicate, every file in the scope is searched.
      if(predicate == null)
        return true;
      return predicate(projectFile);
    }

    protected virtual IEnumerable<StringLiteralDescriptor> FindAll(
      IProjectFile file, 
      IProgressIndicator progressIndicator) {
      // With search settings on, the file masks and region names from the common options filter
      // the literals; otherwise every string literal in the file is returned.
      if(UseSearchSettings) {
        return FilteredStringLiteralSearcher.FindAll(
          CommonOptions.Instance.UseFileMasks,
          CommonOptions.Instance.UseRegions,
          CommonOptions.Instance.FileMasks, 
          CommonOptions.Instance.RegionNames,
          file, progressIndicator);
      }
      return StringLiteralSearcher.FindAll(file, progressIndicator);
    }
  }
}
