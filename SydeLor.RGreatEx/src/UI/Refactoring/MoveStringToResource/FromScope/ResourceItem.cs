/*
 * Adapts a resource entry for display in a property grid. The raw value and comment are hidden,
 * and escaped-to-regular versions are shown under the names "Value" and "Comment". It also carries
 * the string literals and suggestion set passed in, which are hidden from the grid.
 */
using System.Collections.Generic;
using System.ComponentModel;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Services.Visitors;

namespace SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromScope
{
    public class ResourceItem : ResourceEntry
    {
        private readonly IList<StringLiteralDescriptor> strings;
        private readonly HashSet<string> suggestions;

        private readonly string valueText;

        public ResourceItem(string name, string value, IList<StringLiteralDescriptor> strings, HashSet<string> suggestions) : base(name, value, null)
        {
            this.strings = strings;
            this.suggestions = suggestions;
            // Escaped once here, so ValueText keeps reflecting the value given at construction.
            valueText = Common.Util.CSharp.StringLiteralConverter.EscapeToRegular(value);
        }

        [Browsable(false)]
        public new string Value
        {
            get { return base.Value; }
        }

        [Browsable(false)]
        public new string Comment
        {
            get { return base.Comment; }
            set
            {
                base.Comment = value;
                // CommentText is derived from Comment, so this notice lets bound views refresh the
                // displayed comment.
                base.OnPropertyChanged("CommentText");
            }
        }

        [DisplayName("Value")]
        public string ValueText
        {
            get { return valueText; }
        }

        [DisplayName("Comment")]
        public string CommentText
        {
            // Recomputed on every read, so it always tracks the current Comment.
            get { return Common.Util.CSharp.StringLiteralConverter.EscapeToRegular(Comment); }
        }

        [Browsable(false)]
        public IList<StringLiteralDescriptor> Strings
        {
            get { return strings; }
        }

        [Browsable(false)]
        public HashSet<string> Suggestions
        {
            get { return suggestions; }
        }
    }
}
