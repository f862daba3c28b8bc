/*
 * Finds the expression a user is working on in a text control, using the selection when it is
 * non-empty and the caret otherwise. It gets the document's syntax tree through
 * DocumentUtil.GetPsi, which commits pending edits first, and returns null when there is no tree.
 */
using System;
using JetBrains.Application;
using JetBrains.DocumentModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils
{
    public static class TextControlUtil
    {
        [CanBeNull]
        public static IExpression GetSelectedExpression([NotNull] this ITextControl textControl)
        {
            if (textControl == null)
                throw new ArgumentNullException("textControl");

            // Passes the selection's range on, so an empty selection takes the caret path in
            // GetExpression.
            return GetExpression(textControl, textControl.SelectionModel.Range);
        }

        [CanBeNull]
        public static IExpression GetExpression([NotNull] this ITextControl textControl, TextRange range)
        {
            if (textControl == null)
                throw new ArgumentNullException("textControl");

            IFile file = textControl.Document.GetPsi();
            if (file != null)
            {
                // Empty range means a caret position: the offset is translated through the file,
                // and the search gets both the translated offset and the start offset of its line.
                if (range.Length == 0)
                {
                    range = file.Translate(new DocumentRange(textControl.Document, range.StartOffset));
                    // An invalid translated range gives null.
                    if (range.IsValid())
                    {
                        int startLineOffset = textControl.Document.GetLineStartOffset(textControl.Document.GetCoordsByOffset(range.StartOffset).Line);
                        return PsiUtil.FindLargestExpression(file, range.StartOffset, startLineOffset);
                    }
                }
                else
                {
                    // A non-empty range asks for the expression within exactly that document
                    // range.
                    DocumentRange documentRange = new DocumentRange(textControl.Document, range);
                    return PsiUtil.GetExpressionInRange(file, documentRange);
                }
            }

            return null;
        }
    }
}
