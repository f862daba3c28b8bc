/*
 * Search request that finds string literals matching a given literal in the project files of the
 * literal's own project. The base class receives the filter predicate, the file list from
 * ProjectFileCollector.GetFiles and the solution. FindAll supplies the search for one file and
 * uses the reference literal kept in a field.
 */
namespace SydeLor.RGreatEx.UI.Refactoring
{
    using System;
    using System.Collections.Generic;

    using JetBrains.ProjectModel;
    using JetBrains.ReSharper.Psi.Tree;
    using JetBrains.Shell.Progress;

    using SydeLor.RGreatEx.Options.Languages;
    using SydeLor.RGreatEx.Refactoring;
    using SydeLor.RGreatEx.Utils.Services;
    using SydeLor.RGreatEx.Services.Visitors;
    
    public class SameStringLiteralsSearchRequest : StringLiteralsSearchRequest
    {
        #region Fields

        /// <summary>
        /// The string literal.
        /// </summary>
        private readonly IExpression stringLiteral;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the SameStringLiteralsSearchRequest class.
        /// </summary>
        /// <param name="predicate">
        /// The predicate.
        /// </param>
        /// <param name="stringLiteral">
        /// The string literal.
        /// </param>
        /// <param name="solution">
        /// The solution.
        /// </param>
        public SameStringLiteralsSearchRequest(
            Predicate<IProjectFile> predicate, IExpression stringLiteral, ISolution solution)
            : base(predicate, ProjectFileCollector.GetFiles(stringLiteral.GetContainingFile().GetProject()), solution)
        {
            Assertion.IsNotNull(stringLiteral, "stringLiteral");
            // Kept for every FindAll call, which reads the literal's value and its
            // language-specific service from it.
            this.stringLiteral = stringLiteral;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds all.
        /// </summary>
        /// <param name="file">
        /// The file.
        /// </param>
        /// <param name="progressIndicator"> </param>
        /// <returns>
        /// </returns>
        protected override IEnumerable<StringLiteralDescriptor> FindAll(
            IProjectFile file, IProgressIndicator progressIndicator)
        {
            // When search settings are on, the filtered searcher uses the common options' file
            // masks and region names, each switched by its own Use flag, and matches on the
            // literal's value read through GetValueSafety.
            if (UseSearchSettings)
            {
                return FilteredStringLiteralSearcher.FindAll(
                    CommonOptions.Instance.UseFileMasks,
                    CommonOptions.Instance.UseRegions,
                    CommonOptions.Instance.FileMasks,
                    CommonOptions.Instance.RegionNames,
                    StringLiteralService.GetInstance(this.stringLiteral).GetValueSafety(this.stringLiteral),
                    this.stringLiteral,
                    file,
                    progressIndicator);
            }

            // Otherwise the plain searcher looks in the file for literals equal to this one.
            return StringLiteralSearcher.FindSame(this.stringLiteral, file, progressIndicator);
        }
        #endregion
    }
}
