/*
 * Finds the project files whose depends-upon item equals a given file. It takes one of two paths.
 * When the file's folder sits directly under a web application project, a recursive visitor walks
 * that project and collects every match. In all other cases only the parent folder's direct sub
 * items are scanned. Both paths use the same Equals test on GetDependsUponItemForItem.
 */
using System.Collections.Generic;
using JetBrains.ProjectModel;
using JetBrains.Util;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils
{
    public static class MyDependentRelationship
    {
        /// <summary>
        /// In a web application project the whole project is visited, because dependents may sit
        /// anywhere in it. In another project the parent folder's items are scanned, and an invalid
        /// parent folder gives an empty list.
        /// </summary>
        [NotNull]
        public static IList<IProjectFile> GetDependentFiles2([NotNull] this IProjectFile projectItem)
        {
            IProjectFolder parent = projectItem.ParentFolder;
            // A valid parent that is not under a web application project falls through to the
            // sibling scan below.
            if (parent.IsValid)
            {
                // Only the parent folder's own parent is tested, so files directly in the project
                // root or in deeper folders take the sibling scan, even in a web application
                // project.
                IProject project = parent.ParentFolder as IProject;
                if (project != null && project.IsWebApplication())
                {
                    WebApplicationProjectVisitor visitor = new WebApplicationProjectVisitor(projectItem);
                    project.Accept(visitor);
                    return visitor.DependentFiles;
                }
            }
            else
                return EmptyArray<IProjectFile>.Instance;
            // Only direct sub items of the parent folder are checked, so dependents placed in
            // nested folders are not found on this path.
            List<IProjectFile> result = new List<IProjectFile>();
            foreach (IProjectItem item in parent.GetSubItems())
            {
                IProjectFile file = item as IProjectFile;
                if (file != null)
                    if (Equals(file.GetDependsUponItemForItem(), projectItem))
                        result.Add(file);
            }
            return result;
        }

        /// <summary>
        /// Collects matches while the project accepts it; DependentFiles holds the result only
        /// after Accept returns.
        /// </summary>
        private class WebApplicationProjectVisitor : RecursiveProjectVisitor
        {
            private readonly IProjectFile myProjectFile;

            public WebApplicationProjectVisitor(IProjectFile projectFile)
            {
                myProjectFile = projectFile;
                DependentFiles = new List<IProjectFile>();
            }

            public List<IProjectFile> DependentFiles { get; private set; }

            public override void VisitProjectItem(IProjectItem projectItem)
            {
                base.VisitProjectItem(projectItem);
                // Items that are not files, such as folders, are never added.
                IProjectFile file = projectItem as IProjectFile;
                if (file != null)
                    if (Equals(file.GetDependsUponItemForItem(), myProjectFile))
                        DependentFiles.Add(file);
            }
        }
    }
}
