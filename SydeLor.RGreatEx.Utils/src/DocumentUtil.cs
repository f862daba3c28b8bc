/*
 * Extension helpers over the editor's document model: replacing a document's whole text, reading a
 * file's text from disk, getting the syntax tree for a document, and moving the caret to a range.
 * SetText and GoTo find the project file for a document through the current solution's document
 * manager, and do nothing when the document is not a project file. GetPsi commits pending document
 * changes before it asks for the tree, so callers such as the text control helpers see the tree
 * for the latest text.
 */
using System;
using JetBrains.Application;
using JetBrains.DocumentModel;
using JetBrains.IDE;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils
{
    public static class DocumentUtil
    {
        /// <summary>
        /// Replaces the entire text, from offset 0 to the current length, so a 10-character
        /// document has the range 0..10 replaced by text. Any exception inside is logged and
        /// swallowed, so a caller gets no signal that the text was left unchanged.
        /// </summary>
        public static void SetText([NotNull] this IDocument document, string text)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            try
            {
                using (WriteLockCookie.Create())
                {
                    // Checked after the cookie is taken; if write access is still not allowed, the
                    // call silently does nothing.
                    if (JetBrains.Application.Shell.Instance.Locks.IsWriteAccessAllowed)
                    {
                        DocumentManager documentManager = DocumentManager.GetInstance(SolutionManager.Instance.CurrentSolution);
                        IProjectFile projectFile = documentManager.GetProjectFile(document);
                        if (projectFile != null)
                        {
                            // Done before the replacement so both steps happen under the same
                            // write lock.
                            projectFile.MarkReconciledWithExternalVersion();
                            document.ReplaceText(new TextRange(0, document.GetTextLength()), text);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.LogExceptionSilently(exception);
            }
        }

        [CanBeNull]
        /// <summary>
        /// Reads a file's text as it is on disk (the encoding from its byte order mark, else UTF-8).
        /// </summary>
        public static string ReadTextFromFile([NotNull] FileSystemPath path)
        {
            // Unlike SetText, nothing here catches exceptions, so read failures reach the caller.
            return System.IO.File.ReadAllText(path.FullPath);
        }

        /// <summary>
        /// Returns null when no solution is open; otherwise the tree comes from the solution's PSI
        /// manager after all documents are committed.
        /// </summary>
        public static IFile GetPsi([NotNull] this IDocument document)
        {
            if (document == null)
                throw new ArgumentNullException("document");

            ISolution solution = SolutionManager.Instance.CurrentSolution;
            if (solution != null)
            {
                // Committing all documents first makes the returned tree reflect edits not yet
                // parsed, including edits to other documents.
                PsiUtil.CommitAllDocuments();

                PsiManager manager = PsiManager.GetInstance(solution);
                return manager.GetPsiFile(document);
            }

            return null;
        }

        /// <summary>
        /// Moves the caret to the start of the range and opens its file. It acts only when the
        /// range is valid, the file belongs to the project and a text control exists.
        /// </summary>
        public static void GoTo(DocumentRange point)
        {
            if (point.IsValid())
            {
                IProjectFile projectFile = DocumentManager.GetInstance(SolutionManager.Instance.CurrentSolution).GetProjectFile(point.Document);
                if (projectFile != null)
                {
                    EditorManager editorManager = EditorManager.GetInstance(projectFile.GetSolution());
                    ITextControl textControl = editorManager.GetTextControl(projectFile);
                    if (textControl != null)
                    {
                        // The caret is placed at the start offset only; the end of the range is
                        // ignored, and the move itself does not scroll.
                        textControl.CaretModel.MoveTo(point.TextRange.StartOffset, TextControlScrollType.NONE);
                        textControl.WindowModel.Focus();
                        editorManager.OpenProjectFile(projectFile, true);
                    }
                }
            }
        }
    }
}
