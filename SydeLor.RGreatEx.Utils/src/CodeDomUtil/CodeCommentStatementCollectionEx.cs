/*
 * Writes XML documentation comments into a CodeDOM comment collection. Add and Insert turn each
 * string into doc-comment statements, one for each Environment.NewLine-separated piece. The
 * summary, param and returns helpers wrap such lines between an opening and a closing tag through
 * SurroundWithTags. The appending helpers put the block at the end, and InsertSummary puts it at a
 * given index.
 */
using System;
using System.CodeDom;

using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeCommentStatementCollectionEx {
        public static void AddReturn([NotNull] this CodeCommentStatementCollection commentCollection, params string[] description) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");
            commentCollection.SurroundWithTags("<returns>", description, "</returns>");
        }

        /// <summary>
        /// Example: AddParam("count", "Items to read.") yields three doc lines: the param opening
        /// tag, Items to read., and the closing tag.
        /// </summary>
        public static void AddParam([NotNull] this CodeCommentStatementCollection commentCollection, string name, params string[] description) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");
            commentCollection.SurroundWithTags(string.Format("<param name=\"{0}\">", name), description, "</param>");
        }

        public static void AddSummary([NotNull] this CodeCommentStatementCollection commentCollection, params string[] lines) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");
            commentCollection.SurroundWithTags("<summary>", lines, "</summary>");
        }

        public static void InsertSummary([NotNull] this CodeCommentStatementCollection commentCollection, int index, params string[] lines) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");
            commentCollection.SurroundWithTags(index, "<summary>", lines, "</summary>");
        }

        /// <summary>
        /// Null or empty strings are skipped, not emitted as blank lines. Splitting keeps empty
        /// pieces, so "a" + NewLine + NewLine + "b" yields three statements with an empty one
        /// between them.
        /// </summary>
        public static void Add([NotNull] this CodeCommentStatementCollection commentCollection, params string[] lines) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");

            if (lines != null && lines.Length > 0) {
                string[] nlSep = new string[] {Environment.NewLine};
                foreach (var line in lines) {
                    if (string.IsNullOrEmpty(line))
                        continue;
                    // Only the exact Environment.NewLine sequence splits; a lone line feed on a
                    // platform whose newline is CR LF stays inside one comment text.
                    var codeLines = line.Split(nlSep, StringSplitOptions.None);
                    for (int i=0; i<codeLines.Length; i++) {                        
                        var text         = codeLines[i];
                        commentCollection.Add(new CodeCommentStatement(text, true));
                    }
                }
            }
        }

        /// <summary>
        /// Inserts at the same index in reverse, so the lines keep their order at that position.
        /// Each later string in lines ends up after the earlier ones.
        /// </summary>
        public static void Insert([NotNull] this CodeCommentStatementCollection commentCollection, int index, params string[] lines) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");

            if (lines != null && lines.Length > 0) {
                string[] nlSep = new string[] {Environment.NewLine};
                for (int j = lines.Length - 1; j >= 0; j--) {
                    var line = lines[j];
                    if (string.IsNullOrEmpty(line))
                        continue;
                    var codeLines = line.Split(nlSep, StringSplitOptions.None);
                    // The pieces of each string are also inserted back to front, so a multi-line
                    // string keeps its line order at index.
                    for (int i=codeLines.Length-1; i >= 0; i--) {
                        var codeLine = codeLines[i];
                        commentCollection.Insert(index, new CodeCommentStatement(codeLine, true));
                    }
                }
            }
        }

        /// <summary>
        /// Add(lines) binds to the string-array Add above, so the body lines are split and skipped
        /// in the same way.
        /// </summary>
        static void SurroundWithTags([NotNull] this CodeCommentStatementCollection commentCollection, string openTag, string[] lines, string closeTag) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");

            commentCollection.Add(new CodeCommentStatement(openTag, true));
            commentCollection.Add(lines);
            commentCollection.Add(new CodeCommentStatement(closeTag, true));
        }

        /// <summary>
        /// Each insert at the same index pushes the earlier ones down, so inserting the close tag,
        /// then the lines, then the open tag leaves them in open, lines, close order starting at
        /// index.
        /// </summary>
        static void SurroundWithTags([NotNull] this CodeCommentStatementCollection commentCollection, int index, string openTag, string[] lines, string closeTag) {
            if (commentCollection == null)
                throw new ArgumentNullException("commentCollection");

            commentCollection.Insert(index, new CodeCommentStatement(closeTag, true));
            commentCollection.Insert(index, lines);
            commentCollection.Insert(index, new CodeCommentStatement(openTag, true));
        }
    }
}
