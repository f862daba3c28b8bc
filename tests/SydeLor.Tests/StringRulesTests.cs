using SydeLor.RGreatEx.Common.Util.CSharp;
using SydeLor.RGreatEx.Utils;
using Xunit;
using CommonSR = SydeLor.RGreatEx.Common.SR;

namespace SydeLor.Tests
{
	public class StringRulesTests
	{
		[Fact]
		public void RegularAndVerbatimEscapesRoundTrip() {
			// Every escape the regular form emits, plus é, which must pass through unescaped.
			const string text = "say \"hi\"\\\r\n\t\0\a\x0001é";
			string regular = StringLiteralConverter.EscapeToRegular(text);
			Assert.Equal("say \\\"hi\\\"\\\\\\r\\n\\t\\0\\a\\x0001é", regular);
			Assert.Equal(text, StringLiteralConverter.UnescapeStringLiteral("\"" + regular + "\""));

			string verbatim = StringLiteralConverter.EscapeToVerbatim("c:\\dir \"x\"");
			Assert.Equal("c:\\dir \"\"x\"\"", verbatim);
			Assert.Equal("c:\\dir \"x\"", StringLiteralConverter.UnescapeStringLiteral("@\"" + verbatim + "\""));

			// The three hex escapes decode alike, written here with 2, 4 and 8 digits.
			Assert.Equal("AAA", StringLiteralConverter.UnescapeStringLiteral("\"\\x41\\u0041\\U00000041\""));
			Assert.Equal("'", StringLiteralConverter.UnescapeCharLiteral("'\\''"));
		}

		[Fact]
		public void UnrecognisedEscapeIsReportedWithItsPosition() {
			var error = Assert.Throws<UnrecognizedEscapeSequence>(() => StringLiteralConverter.UnescapeStringLiteral("\"ab\\qc\""));
			// Position counts within the quoted literal: index 3 is the backslash after the quote
			// and "ab", and Length 2 spans the backslash and q.
			Assert.Equal(3, error.Position);
			Assert.Equal(2, error.Length);
			Assert.Equal(CommonSR.UnrecognizedEscapeSequenceFormat('q'), error.Message);

			Assert.Throws<UnrecognizedEscapeSequence>(() => StringLiteralConverter.UnescapeStringLiteral("\"\\xZ\""));
			// Text without surrounding quotes is rejected as an invalid operation, not as an
			// escape error.
			Assert.Throws<System.InvalidOperationException>(() => StringLiteralConverter.UnescapeStringLiteral("abc"));
		}

		[Fact]
		public void FormatArgsCountIsTheSmallestCountFormatAccepts() {
			Assert.Equal(2, "Hello {0}, you have {1} mails".GetFormatArgsCount());
			// A repeated index counts once, with or without a format specifier.
			Assert.Equal(1, "{0} and {0:N2} again".GetFormatArgsCount());
			Assert.Equal(0, "{{0}} is escaped".GetFormatArgsCount());
			// Doubled braces are literal, so only the inner {0} counts.
			Assert.Equal(1, "{{{0}}}".GetFormatArgsCount());
			// Indexes must run from 0 without a gap; "{0} {2}" counts as 0.
			Assert.Equal(0, "{0} {2}".GetFormatArgsCount());
			Assert.Equal(0, "plain".GetFormatArgsCount());
			Assert.Equal(0, ((string) null).GetFormatArgsCount());
		}
	}
}
