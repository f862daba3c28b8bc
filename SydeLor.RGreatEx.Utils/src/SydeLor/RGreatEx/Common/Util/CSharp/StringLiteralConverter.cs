using System;
using System.Text;

using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Utils.CSharp;

namespace SydeLor.RGreatEx.Common.Util.CSharp {
    public class StringLiteralConverter {
        /// <summary>
        /// Null yields an empty string. The text must end with a double quote and start with @"
        /// (verbatim, two prefix characters skipped) or " (regular); anything else throws
        /// InvalidOperationException. Example: @"a""b" unescapes to a"b.
        /// </summary>
        public static string UnescapeStringLiteral(string value) {
            if (value == null)
                return string.Empty;

            if (value.EndsWith("\""))
                if (value.StartsWith("@\""))
                    return UnescapeVerbatimLiteral(value, 2, 1);
                else if (value.StartsWith("\""))
                    return UnescapeLiteral(value, 1, 1);
            throw new InvalidOperationException(SR.UnescapeStringLiteral);
        }

        /// <summary>
        /// Strips the single quotes and decodes like a regular literal. The result is a string
        /// whose length is not checked, so the literal '\n' returns a one-character string holding
        /// a newline.
        /// </summary>
        public static string UnescapeCharLiteral(string value) {
            if (value == null)
                return string.Empty;

            if (value.EndsWith("\'") && value.StartsWith("\'"))
                return UnescapeLiteral(value, 1, 1);
            throw new InvalidOperationException(SR.UnescapeCharLiteral);
        }

        /// <summary>
        /// start and end are how many characters to skip at the front and back, so the loop covers
        /// value[start] through value[Length - end - 1]; count is that exclusive upper bound.
        /// </summary>
        public static string UnescapeLiteral(string value, int start, int end) {
            if (value == null)
                return string.Empty;

            int          count   = value.Length - end;
            StringBuilder builder = new StringBuilder(count - start);
            for (int i=start; i<count; i++) {
                char curr      = value[i];
                int  nextIndex = i+1;
                // A backslash that is the last character before the closing quote has no escape
                // letter after it and is copied as is.
                if (curr == '\\' && (nextIndex < count)) {
                    char next = value[nextIndex];
                    switch (next) {
                        // Each single-letter escape appends its character and moves i onto the
                        // letter; the loop's own increment then moves past it.
                        case '\"':
                        case '\\':
                        case '\'': {
                            builder.Append(next);
                            i++;
                            break;
                        }
                        case '0': {
                            builder.Append('\0');
                            i++;
                            break;
                        }
                        case 'a': {
                            builder.Append('\a');
                            i++;
                            break;
                        }
                        case 'b': {
                            builder.Append('\b');
                            i++;
                            break;
                        }
                        case 'f': {
                            builder.Append('\f');
                            i++;
                            break;
                        }
                        case 'v': {
                            builder.Append('\v');
                            i++;
                            break;
                        }
                        case 'n': {
                            builder.Append('\n');
                            i++;
                            break;                            
                        }
                        case 'r': {
                            builder.Append('\r');
                            i++;
                            break;
                        }
                        case 't': {
                            builder.Append('\t');
                            i++;
                            break;
                        }
                        // The digits start two places after the backslash. Example: for "\x41",
                        // the backslash is at i = 1, two digits are read, and i becomes 1 + 2 + 1
                        // = 4, the last digit, before the loop steps on.
                        case 'x': {
                            try {
                                CharSequence hexEscapeSequence = GetHexEscapeSequence(value, nextIndex+1);                                
                                builder.Append(hexEscapeSequence.Value);
                                i += hexEscapeSequence.Hex.Length + 1;
                            } catch (Exception) {
                                throw new UnrecognizedEscapeSequence(SR.UnescapeLiteral, i, 2);
                            }
                            break;
                        }
                        case 'u': {
                            try {
                                CharSequence unicodeSmallEscapeSequence = GetUnicodeSmallEscapeSequence(value, nextIndex+1);                                
                                builder.Append(unicodeSmallEscapeSequence.Value);
                                i += unicodeSmallEscapeSequence.Hex.Length + 1;
                            } catch (Exception) {
                                throw new UnrecognizedEscapeSequence(SR.UnrecognizedEscapeSequenceU, i, 2);
                            }
                            break;
                        }
                        // Eight digits are required, and Convert.ToChar throws above 0xFFFF, so
                        // only 00000000 through 0000FFFF decode; larger values are reported by the
                        // catch.
                        case 'U': {
                            try {
                                CharSequence unicodeLargeEscapeSequence = GetUnicodeLargeEscapeSequence(value, nextIndex+1);                                
                                builder.Append(unicodeLargeEscapeSequence.Value);
                                i += unicodeLargeEscapeSequence.Hex.Length + 1;
                            } catch (Exception) {
                                throw new UnrecognizedEscapeSequence(SR.StringLiteralConverterUnescapeLiteral, i, 2);
                            }
                            break;
                        }
                        // Any other letter after a backslash, for example \q, is an error whose
                        // message names that letter.
                        default: {
                            throw new UnrecognizedEscapeSequence(SR.UnrecognizedEscapeSequenceFormat(next), i, 2);
                        }
                    }
                } else
                    builder.Append(curr);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Backslashes have no special meaning here. A pair of double quotes becomes one, and a
        /// lone quote is copied unchanged, so a""b becomes a"b.
        /// </summary>
        public static string UnescapeVerbatimLiteral(string value, int start, int end) {
            if (value == null)
                return string.Empty;

            int          count   = value.Length - end;
            StringBuilder builder = new StringBuilder(count - start);
            for (int i=start; i<count; i++) {
                char curr      = value[i];
                switch (curr) {
                    case '"': {
                        if ((i+1) < count && (value[i+1] == '\"')) {
                            builder.Append('\"');
                            i++;
                        } else
                            builder.Append(curr);

                        break;
                    }
                    default: {
                        builder.Append(curr);
                        break;
                    }
                }
            }
            return builder.ToString();
        }

        public static CharSequence GetHexEscapeSequence(string value, int start) {
            return GetEscapeSequence(value, start, 1, 4);
        }

        public static CharSequence GetUnicodeSmallEscapeSequence(string value, int start) {
            return GetEscapeSequence(value, start, 4, 4);
        }

        public static CharSequence GetUnicodeLargeEscapeSequence(string value, int start) {
            return GetEscapeSequence(value, start, 8, 8);
        }

        /// <summary>
        /// Counts consecutive hex digits from start and stops at max or at the first non-hex
        /// character. The scan may run to the end of value, but a closing quote is not a hex digit
        /// and ends it. Fewer than min digits throws with position start and the count found. \x
        /// reads greedily up to four digits, so \x41FF consumes all four.
        /// </summary>
        static CharSequence GetEscapeSequence(string value, int start, int min, int max) {
            int length  = value.Length;            
            int counter = 0;

            for (int i=start; i<length; i++) {
                if (counter == max)
                    break;
                char curr   = value[i];
                if ( (curr >= '0' && curr <= '9') ||
                     (curr >= 'A' && curr <= 'F') ||
                     (curr >= 'a' && curr <= 'f') )
                    counter ++;
                else
                    break;
            }
            if (counter < min || counter > max)
                throw new UnrecognizedEscapeSequence(SR.UnrecognizedEscapeSequenceException, start, counter);
            return new CharSequence(value.Substring(start, counter));
        }

        /// <summary>
        /// Escapes each character with EscapeChar and returns only the body; the caller adds the
        /// quotes.
        /// </summary>
        public static string EscapeToRegular(string value) {
            if (value == null)
                return string.Empty;

            StringBuilder builder = new StringBuilder(value.Length);
            for (int i=0; i<value.Length; i++) {
                char curr = value[i];                
                builder.Append(EscapeChar(curr));
            }
            return builder.ToString();
        }

        /// <summary>
        /// Only double quotes change, each becoming two; backslashes and line breaks stay raw, as
        /// verbatim literals allow. Once @" and " are added, UnescapeVerbatimLiteral turns the
        /// result back into value.
        /// </summary>
        public static string EscapeToVerbatim(string value) {
            if (value == null)
                return string.Empty;

            StringBuilder builder = new StringBuilder(value.Length);
            for (int i=0; i<value.Length; i++) {                
                char curr = value[i];
                switch (curr) {
                    case '"': {
                        builder.Append("\"\"");
                        break;
                    }
                    default: {
                        builder.Append(curr);
                        break;
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Named escapes come first. Other letters, digits, symbols, whitespace and punctuation
        /// pass through, and everything else becomes \x plus four uppercase hex digits. The fixed
        /// width keeps UnescapeLiteral, which reads up to four digits, from absorbing a following
        /// hex-digit character: 0x01 then A gives \x0001A, not \x1A.
        /// </summary>
        public static string EscapeChar(char c) {
            switch (c) {
                case '\\':
                    return "\\\\";
                case '\"':
                    return "\\\"";
                case '\0':
                    return "\\0";
                case '\a':
                    return "\\a";
                case '\b':
                    return "\\b";
                case '\f':
                    return "\\f";
                case '\v':
                    return "\\v";
                case '\n':
                    return "\\n";
                case '\r':
                    return "\\r";
                case '\t':
                    return "\\t";
                // These control characters leave the switch and fail every test below, so they
                // come out in hex form, for example \x0001.
                case '\x0001':
                case '\x0002':
                case '\x0003':
                case '\x0004':
                case '\x0005':
                case '\x0006':
                    break;
            } // switch
            if ( char.IsLetterOrDigit(c) || char.IsSymbol(c) ||
                 char.IsWhiteSpace(c) || char.IsPunctuation(c) )
                return c.ToString();
            return string.Format("\\x{0:X4}", (int) c);
        }
    }

    /// <summary>
    /// Position is an index into the text passed to the converter. UnescapeLiteral reports the
    /// backslash with Length 2, while GetEscapeSequence reports the first digit with the number of
    /// digits found.
    /// </summary>
    public class UnrecognizedEscapeSequence: Exception {
        public UnrecognizedEscapeSequence(string message, int position, int length)
            : base(message) {
            this.position_ = position;
            this.length_   = length;
        }

        public int Position {
            get {
                return position_;
            }
        }

        public int Length {
            get {
                return length_;
            }
        }

        readonly int length_;
        readonly int position_;
    }
}
