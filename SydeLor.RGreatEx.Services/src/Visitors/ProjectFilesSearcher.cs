/*
 * Walks a project tree and collects into Files each project file the predicate accepts. In
 * find-first mode it reports processing as finished as soon as one match has been collected.
 */
using System;
using System.Collections.Generic;
using JetBrains.ProjectModel;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Services.Visitors
{
    public class ProjectFilesSearcher : RecursiveProjectVisitor
    {
        private readonly Boolean findFirst;
        private readonly Predicate<IProjectFile> predicate;
        private List<IProjectFile> files;

        public ProjectFilesSearcher ([NotNull] Predicate<IProjectFile> predicate)
            : this (predicate, false) { }

        public ProjectFilesSearcher ([NotNull] Predicate<IProjectFile> predicate, Boolean findFirst)
            : base (false)
        {
            if (predicate == null)
                throw new ArgumentNullException ("predicate");

            this.predicate = predicate;
            this.Files = new List<IProjectFile> ();
            this.findFirst = findFirst;
        }

        [NotNull]
        public List<IProjectFile> Files
        {
            get { return files; }
            private set { files = value; }
        }

        public override Boolean ProcessingIsFinished
        {
            // && binds tighter than ||, so this is either the base's own finish or find-first mode
            // with at least one file found.
            get { return base.ProcessingIsFinished || findFirst && Files.Count >= 1; }
        }   
   
        public override void VisitProjectFile ([NotNull] IProjectFile projectFile)
        {
            if (projectFile == null)
                throw new ArgumentNullException ("projectFile");

            // Matches are appended in visit order, and no duplicate check is made.
            if (predicate (projectFile))
                Files.Add (projectFile);
        }
    }
}
