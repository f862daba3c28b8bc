/*
 * Turns arbitrary names into identifiers and dotted namespace names that a CodeDOM provider
 * accepts. VerifyIdentifier and VerifyNamespaceIdentifier try a series of repairs and check
 * validity after each one; if none works, they return the input unchanged. The namespace path uses
 * this class's IsValidNamespace, which checks each dot-separated part with the provider's
 * IsValidIdentifier, and CreateValidNamespace, which repairs each part.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;

using System.Text;
using SydeLor.Annotations;

namespace SydeLor.RGreatEx.Utils.CodeDomUtil {
    public static class CodeDomProviderEx {
        /// <summary>
        /// Space-like and punctuation characters that are replaced by underscores during repair.
        /// </summary>
        static readonly char[] CharsToReplace = new char[] { ' ', '\x00A0', '.', ',', ';', '|', '~',
                                                             '@', '#', '%', '^', '&', '*', '+', '-', '/', '\\',
                                                             '<', '>', '?', '[', ']', '(',  ')', '{', '}', '\"', '\'', ':', '!', '$'
                                                           };
        private const char UnderscoreChar = '_';
        private const char DotChar        = '.';
        private const char ColonChar      = ':';

        [NotNull]
        public static string VerifyIdentifier([NotNull] this CodeDomProvider codeDomProvider, [NotNull] string name) {
            if (codeDomProvider == null)
                throw new ArgumentNullException("codeDomProvider");

            if (name == null)
                throw new ArgumentNullException("name");
            string result = name;

            // A name that is already valid is returned as is. Otherwise the repairs run in order:
            // replace the listed characters, call the provider's CreateValidIdentifier, then add
            // an underscore prefix. Example: "my name" becomes "my_name" at the first check;
            // "1abc" has nothing to replace, and if the provider leaves it unchanged the prefix
            // gives "_1abc".
            if (!codeDomProvider.IsValidIdentifier(result)) {
                // An empty name is replaced by a single underscore before the checks.
                if (result.Length > 0) {
                    StringBuilder builder = new StringBuilder(result);
                    foreach (var c in CharsToReplace)
                        builder.Replace(c, UnderscoreChar);
                    result = builder.ToString();
                } else
                    result = UnderscoreChar.ToString();

                if (codeDomProvider.IsValidIdentifier(result))
                    return result;

                result = codeDomProvider.CreateValidIdentifier(result);
                
                if (codeDomProvider.IsValidIdentifier(result))
                    return result;

                result = UnderscoreChar + result;
                if (codeDomProvider.IsValidIdentifier(result))
                    return result;
            }
            // Reached when name was valid or when every repair failed, so the result can still be
            // invalid.
            return name;
        }

        [NotNull]
        public static string VerifyNamespaceIdentifier([NotNull] this CodeDomProvider codeDomProvider, [NotNull] string name) {
            if (codeDomProvider == null)
                throw new ArgumentNullException("codeDomProvider");
            if (name == null)
                throw new ArgumentNullException("name");
            string result = name;

            // Same sequence as VerifyIdentifier, but dots and colons survive the replacement so
            // the namespace structure is kept, and there is no underscore-prefix step.
            if (!codeDomProvider.IsValidNamespace(result)) {    
                if (result.Length > 0) {
                    StringBuilder builder = new StringBuilder(result);
                    foreach (var c in CharsToReplace) {
                        if (c == DotChar || c == ColonChar)
                            continue;
                        builder.Replace(c, UnderscoreChar);
                    }                    
                    result = builder.ToString();
                } else
                    result = UnderscoreChar.ToString();

                if (codeDomProvider.IsValidNamespace(result))
                    return result;

                result = codeDomProvider.CreateValidNamespace(result);
                
                if (codeDomProvider.IsValidNamespace(result))
                    return result;
            }
            return name;
        }

        /// <summary>
        /// Returns false for null or empty names and for any empty or invalid part. Parts are
        /// trimmed first, so "A. B" passes while "A..B" fails.
        /// </summary>
        public static bool IsValidNamespace([NotNull] this CodeDomProvider codeDomProvider, [CanBeNull] string name) {
            if (codeDomProvider == null)
                throw new ArgumentNullException("codeDomProvider");

            if (!string.IsNullOrEmpty(name)) {
                string[] chunks = name.Split(DotChar);
                foreach (var chunk in chunks) {                    
                    var trimmed = chunk.Trim();
                    if (string.IsNullOrEmpty(trimmed))
                        return false;
                    if (!codeDomProvider.IsValidIdentifier(trimmed))
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each dot-separated part is trimmed and repaired by the provider on its own, then the
        /// parts are joined again with dots.
        /// </summary>
        [NotNull]
        public static string CreateValidNamespace([NotNull] this CodeDomProvider codeDomProvider, [NotNull] string name) {
            if (name == null)
                throw new ArgumentNullException("name");
            if (codeDomProvider == null)
                throw new ArgumentNullException("codeDomProvider");
            string[] parts = name.Split(DotChar);
            
            for (int i=0; i<parts.Length; i++)
                parts[i] = codeDomProvider.CreateValidIdentifier(parts[i].Trim());
            return string.Join(DotChar.ToString(), parts);
        }
    }
}
