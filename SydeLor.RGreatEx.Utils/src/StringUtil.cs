/*
 * String helpers for case-aware comparison, capitalisation, splitting text into words, and
 * counting the arguments a composite format string needs. GetWords strips format placeholders with
 * the regular expression at the end of the class before splitting. GetFormatArgsCount combines a
 * brace-pair count with trial calls to string.Format.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils
{
    public static class StringUtil
    {
        public static bool EqualsIgnoreCase([CanBeNull] this string s1, [CanBeNull] string s2)
        {
            return string.Equals(s1, s2, StringComparison.OrdinalIgnoreCase);
        }

        public static bool EqualsOrdinal([CanBeNull] this string s1, [CanBeNull] string s2)
        {
            return string.Equals(s1, s2, StringComparison.Ordinal);
        }

        [NotNull]
        public static string[] GetWords([CanBeNull] this string text)
        {
            List<string> result = new List<string>();
            if (!string.IsNullOrEmpty(text))
            {
                StringBuilder word = new StringBuilder();
                //Remove string formatting
                text = Regex.Replace(text, pattern, string.Empty);
                foreach (char c in text)
                {
                    // A second whitespace in a row finds the word empty, falls to the else branch
                    // and is skipped, so runs of whitespace never produce empty words.
                    if (char.IsWhiteSpace(c) && word.Length > 0)
                    {
                        result.Add(word.ToString());
                        word.Length = 0;
                    }
                    else
                        if (char.IsLetterOrDigit(c))
                            word.Append(c);
                }
                // Flushes the last word, since the text need not end with whitespace.
                if (word.Length > 0)
                    result.Add(word.ToString());
            }
            return result.ToArray();
        }

        [NotNull]
        public static ICollection<string> Capitalize([NotNull] this ICollection<string> strings)
        {
            if (strings == null)
                throw new ArgumentNullException("strings");

            List<string> result = new List<string>(strings.Count);
            foreach (string value in strings)
                result.Add(value.Capitalize());
            return result;
        }

        [NotNull]
        public static string Capitalize([CanBeNull] this string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // Only the first character changes: "abc" gives "Abc", and the rest keeps its case.
            if (value.Length > 1)
                return char.ToUpperInvariant(value[0]) + value.Substring(1);

            return value.ToUpperInvariant();
        }

        /// <summary>
        /// Returns the smallest argument count, from 1 up to the number of brace pairs, for which
        /// formatting succeeds. Example: "{0} and {1}" has 2 pairs; one argument throws
        /// FormatException, two succeed, so the result is 2. "{1}" alone has 1 pair and fails with
        /// one argument, giving 0. "{0}{0}" gives 1.
        /// </summary>
        public static int GetFormatArgsCount([CanBeNull] this string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                int count = GetBracesCount(value);
                for (int i = 1; i <= count; i++)
                {
                    try
                    {
                        // The array holds only nulls, which format as empty text, so only the
                        // placeholder indices matter.
                        string.Format(value, new object[i]);
                        return i;
                    }
                    catch (FormatException)
                    {
                    }
                    catch
                    {
                        // Any exception other than FormatException stops the search, and the
                        // method returns 0.
                        break;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Counts '{' ... '}' pairs, skipping doubled escapes "{{" and "}}"; a '}' with no open '{'
        /// before it is ignored. Example: "{{x}} {0}" gives 1.
        /// </summary>
        private static int GetBracesCount(string value)
        {
            int openBraces = 0;
            int pairs = 0;
            int length = value.Length;
            for (int index = 0; index < length; ++index)
            {
                char ch = value[index];
                int next = index + 1;
                switch (ch)
                {
                    case '{':
                        if (next < length && value[next] == '{')
                        {
                            ++index;
                            continue;
                        }

                        ++openBraces;
                        break;
                    case '}':
                        if (next < length && value[next] == '}')
                        {
                            ++index;
                            continue;
                        }

                        if (openBraces > 0)
                        {
                            --openBraces;
                            ++pairs;
                        }
                        break;
                }
            }

            return pairs;
        }

        /// <summary>
        /// Matches one placeholder with an optional alignment and format, such as "{0,-5:N2}".
        /// </summary>
        private const string pattern = @"(?<arg>\{\d+(,[^}:]*)?(:[^}]*)?\})";
    }
}
