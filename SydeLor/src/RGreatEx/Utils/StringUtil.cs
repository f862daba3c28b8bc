/*
 * Provides invariant-culture string comparison, word splitting and first-letter capitalization
 * helpers. GetWords first strips numbered format placeholders matched by pattern, then splits the
 * rest on whitespace, keeping only letters and digits.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;

namespace SydeLor.RGreatEx.Utils
{
    public class StringUtil
    {
        public static bool EqualsIgnoreCase(string s1, string s2)
        {
            return string.Equals(s1, s2, StringComparison.InvariantCultureIgnoreCase);
        }

        public static bool Equals(string s1, string s2)
        {
            return string.Equals(s1, s2, StringComparison.InvariantCulture);
        }

        public static string[] GetWords(string text)
        {
            var words = new List<string>();

            if (!string.IsNullOrEmpty(text))
            {
                // filter text chars
                var word = new StringBuilder();
                // Example: "Hello {0}, world!" becomes "Hello , world!" and yields Hello and
                // world. Punctuation is dropped without splitting, so don't gives dont.
                text = Regex.Replace(text, pattern, string.Empty);
                foreach (char ch in text)
                {
                    // Whitespace with an empty word falls to the else branch, where it is ignored,
                    // so runs of spaces produce no empty words.
                    if (char.IsWhiteSpace(ch) && word.Length > 0)
                    {
                        words.Add(word.ToString());
                        word.Length = 0;
                    }
                    else if (char.IsLetterOrDigit(ch))
                    {
                        word.Append(ch);
                    }
                }

                if (word.Length > 0)
                    words.Add(word.ToString());

            }
            return words.ToArray();
        }

        public static ICollection<string> Capitalize(ICollection<string> strings)
        {
            var result = new List<string>(strings.Count);
            foreach (string s in strings)
                result.Add(Capitalize(s));

            return result;
        }

        public static string Capitalize(string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            // Only the first char is uppercased and the rest is kept, so "abc" becomes "Abc" and
            // "aBC" becomes "ABC". Null and empty strings return unchanged.
            if (value.Length > 1)
                return char.ToUpperInvariant(value[0]) + value.Substring(1);

            return value.ToUpperInvariant();
        }

        /// <summary>
        /// Matches {0} and {1:N2}, but not named braces such as {name}.
        /// </summary>
        private const string pattern = @"(?<arg>\{\d+(:[^}]*)?\})"; // pattern for filtering formatted string argument placeholders
    }
}
