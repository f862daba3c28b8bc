/*
 * Collects the project files that pass a predicate while the base visitor walks a project
 * structure, keeping them in visit order.
 */
namespace SydeLor.RGreatEx.Utils.Visitors {
    using System.Collections.Generic;

    using JetBrains.ProjectModel;

    public class ProjectFilesSearcher : RecursiveProjectVisitor {
        #region fields (private)

        /// <summary>
        /// Only ever added to, so reusing one searcher for a second walk appends to the earlier
        /// results and can hold duplicates.
        /// </summary>
        private readonly List<IProjectFile> files;

        /// <summary>
        /// Contains checking predicate.
        /// </summary>
        private readonly System.Predicate<IProjectFile> predicate;

        #endregion


        #region construct/destruct

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFilesSearcher"/> .
        /// </summary>
        /// <param name="predicate">Defines a checking procedure.</param>
        public ProjectFilesSearcher(System.Predicate<IProjectFile> predicate) : base(false) {
            Assertion.IsNotNull(predicate, "predicate");
            this.predicate = predicate;
            this.files = new List<IProjectFile>();
        }

        #endregion


        #region properties (public)

        /// <summary>
        /// A read-only view over the live list, so files found later also appear through a view
        /// taken earlier.
        /// </summary>
        public IList<IProjectFile> Files {
            get { return this.files.AsReadOnly(); }
        }

        #endregion


        #region methods (public)

        public override void VisitProjectFile(IProjectFile projectFile) {
            Assertion.IsNotNull(projectFile, "projectFile");
            // Each visited file is tested exactly once per visit.
            if (this.predicate(projectFile))
                this.files.Add(projectFile);
        }

        #endregion
    }
}
