using System;
using System.Text;

namespace SydeLor.RGreatEx.Common.Util.CSharp
{
    using SydeLor.RGreatEx.Utils.CSharp;

    /// <summary>
    /// Position is an index into the full input string, delimiters included, and Length counts the
    /// characters blamed: 2 for a backslash and its letter, or the hex digit count when thrown by
    /// GetEscapeSequence.
    /// </summary>
    public class UnrecognizedEscapeSequence : Exception
    {
        public UnrecognizedEscapeSequence(string message, int position, int length)
            : base(message)
        {
            position_ = position;
            length_ = length;
        }

        public int Position { get { return position_; } }

        public int Length { get { return length_; } }

        private readonly int position_;
        private readonly int length_;
    }

    public class StringLiteralConverter
    {
        public static string UnescapeStringLiteral(string value)
        {
            if (value != null)
            {
                // Null gives string.Empty, and non-null text without a closing quote and an
                // opening " or @" throws InvalidOperationException. Example: the quoted text
                // "a\tb" returns a, tab, b, and @"a""b" returns a"b.
                if (value.EndsWith("\""))
                {
                    // start 2 skips both the @ and the opening quote.
                    if (value.StartsWith("@\""))
                        return UnescapeVerbatimLiteral(value, 2, 1);

                    if (value.StartsWith("\""))
                        return UnescapeLiteral(value, 1, 1);
                }

                throw new InvalidOperationException(SR.UnescapeStringLiteral);
            }
            return string.Empty;
        }

        public static string UnescapeCharLiteral(string value)
        {
            if (value != null)
            {
                // Only the delimiters are checked, not that exactly one character lies between
                // them, and the result is returned as a string.
                if (value.EndsWith("\'") && value.StartsWith("\'"))
                    return UnescapeLiteral(value, 1, 1);

                throw new InvalidOperationException(SR.UnescapeCharLiteral);
            }
            return string.Empty;
        }

        /// <summary>
        /// start and end are the numbers of delimiter characters to skip at the front and back.
        /// </summary>
        public static string UnescapeLiteral(string value, int start, int end)
        {
            if (value != null)
            {
                // length is the exclusive end of the body, so the closing delimiter is never read
                // as content.
                var length = value.Length - end;

                var result = new StringBuilder(length - start);
                for (var i = start; i < length; i++)
                {
                    char ch = value[i];

                    int next = i + 1;
                    // A backslash that is the last body character has no escape letter and is
                    // copied as is.
                    if (ch == '\\' && next < length)
                    {
                        char escape = value[next];

                        CharSequence sequence;
                        switch (escape)
                        {
                            case 'a':
                                result.Append('\x0007');
                                i = next;
                                break;

                            case 'b':
                                result.Append('\b');
                                i = next;
                                break;

                            case 'f':
                                result.Append('\f');
                                i = next;
                                break;

                            case 'n':
                                result.Append('\n');
                                i = next;
                                break;

                            case 'r':
                                result.Append('\r');
                                i = next;
                                break;

                            case 't':
                                result.Append('\t');
                                i = next;
                                break;

                            case 'v':
                                result.Append('\v');
                                i = next;
                                break;

                            case '\"':
                            case '\\':
                            case '\'':
                                result.Append(escape);
                                i = next;
                                break;

                            case '0':
                                result.Append('\0');
                                i = next;
                                break;

                            case 'x':
                                try
                                {
                                    // GetEscapeSequence scans up to value.Length rather than the
                                    // body end; a closing quote stops the run because it is not a
                                    // hex digit.
                                    sequence = GetHexEscapeSequence(value, next + 1);
                                    result.Append(sequence.Value);
                                    // i moves to the last hex digit so the loop's i++ lands just
                                    // past the sequence. Example: in "\x41z" the backslash is at 1
                                    // and Hex is "41", so i becomes 1+2+1 = 4 and the next pass
                                    // reads z at 5.
                                    i += sequence.Hex.Length + 1;
                                }
                                catch (Exception)
                                {
                                    // The inner exception's position and count are discarded; the
                                    // caller always sees the backslash index and length 2.
                                    throw new UnrecognizedEscapeSequence(SR.UnescapeLiteral, i, 2);
                                }
                                break;

                            case 'u':
                                try
                                {
                                    sequence = GetUnicodeSmallEscapeSequence(value, next + 1);
                                    result.Append(sequence.Value);
                                    i += sequence.Hex.Length + 1;
                                }
                                catch (Exception)
                                {
                                    throw new UnrecognizedEscapeSequence(SR.UnrecognizedEscapeSequenceU, i, 2);
                                }
                                break;

                            case 'U':
                                try
                                {
                                    // \U needs exactly eight digits. Values above FFFF make
                                    // Convert.ToChar in CharSequence throw, which is reported here
                                    // as UnrecognizedEscapeSequence.
                                    sequence = GetUnicodeLargeEscapeSequence(value, next + 1);
                                    result.Append(sequence.Value);
                                    i += sequence.Hex.Length + 1;
                                }
                                catch (Exception)
                                {
                                    throw new UnrecognizedEscapeSequence(SR.StringLiteralConverterUnescapeLiteral, i, 2);
                                }
                                break;

                            default:
                                // Any other letter, including octal digits other than 0, is
                                // rejected.
                                throw new UnrecognizedEscapeSequence(SR.UnrecognizedEscapeSequenceFormat(escape), i, 2);
                        }
                    }
                    else
                        result.Append(ch);
                }
                return result.ToString();
            }
            return string.Empty;
        }

        public static string UnescapeVerbatimLiteral(string value, int start, int end)
        {
            if (value != null)
            {
                var length = value.Length - end;

                var result = new StringBuilder(length - start);
                for (var i = start; i < length; i++)
                {
                    char ch = value[i];
                    switch (ch)
                    {
                        case '\"':
                            // A doubled quote becomes one quote and a lone quote is kept;
                            // backslashes get no special meaning.
                            if (i + 1 < length && value[i + 1] == '\"')
                            {
                                result.Append('\"');
                                i++;
                            }
                            else
                                result.Append(ch);
                            break;

                        default:
                            result.Append(ch);
                            break;
                    }
                }
                return result.ToString();
            }
            return string.Empty;
        }

        public static CharSequence GetHexEscapeSequence(string value, int start)
        {
            return GetEscapeSequence(value, start, 1, 4);
        }

        public static CharSequence GetUnicodeSmallEscapeSequence(string value, int start)
        {
            return GetEscapeSequence(value, start, 4, 4);
        }

        public static CharSequence GetUnicodeLargeEscapeSequence(string value, int start)
        {
            return GetEscapeSequence(value, start, 8, 8);
        }

        /// <summary>
        /// Counts consecutive hex digits from start, stopping at max or at the first non-hex
        /// character, and throws if fewer than min were found. Example with min 1 and max 4: "41z"
        /// yields "41"; "12345" yields "1234", leaving 5 as ordinary text; "z" throws with count 0.
        /// </summary>
        private static CharSequence GetEscapeSequence(string value, int start, int min, int max)
        {
            int length = value.Length;

            var count = 0;
            int end;
            for (end = start; end < length; end++)
            {
                if (count == max)
                    break;

                char mark = value[end];
                if ((mark < '0' || mark > '9') &&
                    (mark < 'A' || mark > 'F') &&
                    (mark < 'a' || mark > 'f'))
                    break;

                count++;
            }

            if (count < min || count > max)
                throw new UnrecognizedEscapeSequence(SR.UnrecognizedEscapeSequenceException, start, count);

            var subject = value.Substring(start, count);
            return new CharSequence(subject);
        }

        /// <summary>
        /// Adds no quotes, so the output is a regular literal body that UnescapeLiteral reverses.
        /// </summary>
        public static string EscapeToRegular(string value)
        {
            if (value != null)
            {
                var result = new StringBuilder(value.Length);

                for (var i = 0; i < value.Length; i++)
                {
                    char ch = value[i];
                    result.Append(EscapeChar(ch));
                }
                return result.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Only quotes are doubled; backslashes, newlines and every other character stay raw, as
        /// verbatim literals allow.
        /// </summary>
        public static string EscapeToVerbatim(string value)
        {
            if (value != null)
            {
                var result = new StringBuilder(value.Length);
                for (var i = 0; i < value.Length; i++)
                {
                    char ch = value[i];
                    switch (ch)
                    {
                        case '\"':
                            result.Append("\"\"");
                            break;

                        default:
                            result.Append(ch);
                            break;
                    }
                }
                return result.ToString();
            }
            return string.Empty;
        }

        public static string EscapeChar(char c)
        {
            switch (c)
            {
                case '\"':
                    return "\\\"";

                case '\\':
                    return "\\\\";

                case '\0':
                    return "\\0";

                case '\a':
                    return "\\a";

                case '\b':
                    return "\\b";

                case '\f':
                    return "\\f";

                case '\n':
                    return "\\n";

                case '\r':
                    return "\\r";

                case '\t':
                    return "\\t";

                case '\v':
                    return "\\v";

                default:
                    // Named escapes are matched before the whitespace test, so tab or newline
                    // never pass through raw. The single quote counts as punctuation and is
                    // returned unchanged.
                    if (char.IsLetterOrDigit(c) ||
                        char.IsSymbol(c) ||
                        char.IsWhiteSpace(c) ||
                        char.IsPunctuation(c))
                        return c.ToString();

                    // The fixed four digits keep a following hex letter from being absorbed.
                    // Example: char 1 then A gives \x0001A, which UnescapeLiteral reads back as
                    // char 1 then A because it stops at four digits.
                    return "\\x" + string.Format("{0:X4}", (int)c);
            }
        }
    }
}
