using System.Linq;
using Xunit;

namespace SydeLor.Tests
{
	/// <summary>
	/// The C# context actions on the example solution's CsApp/Program.cs, offered and executed through the host's bulb runner.
	/// Gated actions run behind the licence check (no licence is made); light ones show their message.
	/// </summary>
	public class CSharpContextActionsTests
	{
		private const string File = "CsApp/Program.cs";

		[Fact]
		public void StringActionsAreOfferedWhereTheirRulesSay() {
			using (var editor = new Editor()) {
				string[] empty = editor.Offered(File + ":14:28");
				Assert.Contains("Use String.Empty instead of System.String.Empty.", empty);
				Assert.Contains("Move string to resource ...", empty);
				Assert.DoesNotContain("Use Environment.NewLine", empty);
				Assert.Contains("Use Environment.NewLine", editor.Offered(File + ":15:30"));
				string[] path = editor.Offered(File + ":16:30");
				Assert.Contains("Convert to verbatim string ...", path);
				Assert.DoesNotContain("Use String.Empty instead of System.String.Empty.", path);
				Assert.Contains("Create new string literal ...", editor.Offered(File + ":27:31-27:39"));
				// A literal equal to a resource's value is offered that resource.
				Assert.Contains("Replace by 'CsApp.Properties.Resources.Greeting'...", editor.Offered(File + ":12:32"));
				// A constant is introduced outside a const declaration only.
				Assert.Contains("Introduce constant ...", editor.Offered(File + ":17:25"));
				Assert.DoesNotContain("Introduce constant ...", editor.Offered(File + ":8:35"));
			}
		}

		[Fact]
		public void LightActionShowsItsMessageAndChangesNothing() {
			using (var editor = new Editor()) {
				string printed = editor.Run(File + ":16:30", "Convert to verbatim string ...");
				Assert.Contains("[message] RGreatEx Light: is not available in the light version!", printed);
				Assert.Equal("string path = \"c:\\\\temp\";", editor.Line(File, 16));
			}
		}

		[Fact]
		public void GatedActionWithoutLicenceAsksForRegistrationAndChangesNothing() {
			using (var editor = new Editor()) {
				string printed = editor.Run(File + ":17:25", "Convert to hex");
				Assert.Contains("[dialog] RegisterForm", printed);
				Assert.Equal("int mask = 255;", editor.Line(File, 17));
			}
		}

		[Fact]
		public void ComputeConstantValueReplacesAnExpressionButNotABareLiteral() {
			using (var editor = new Editor()) {
				Assert.DoesNotContain("Compute constant value", editor.Offered(File + ":17:25"));
				editor.RunBehindLicenceCheck(File + ":18:25", "Compute constant value");
				Assert.Equal("int total = 7;", editor.Line(File, 18));
			}
		}

		[Fact]
		public void DecimalConvertsToHexAndBack() {
			using (var editor = new Editor()) {
				editor.RunBehindLicenceCheck(File + ":17:25", "Convert to hex");
				Assert.Equal("int mask = 0xff;", editor.Line(File, 17).ToLowerInvariant());
				string back = editor.Offered(File + ":17:25").Single(text => text != "Introduce constant ...");
				editor.RunBehindLicenceCheck(File + ":17:25", back);
				Assert.Equal("int mask = 255;", editor.Line(File, 17));
				// A long literal keeps its suffix both ways, so its type stays long.
				editor.Replace(File, "int mask = 255;", "long mask = 255L;");
				editor.RunBehindLicenceCheck(File + ":17:26", "Convert to hex");
				Assert.Equal("long mask = 0xffL;", editor.Line(File, 17));
				editor.RunBehindLicenceCheck(File + ":17:26", back);
				Assert.Equal("long mask = 255L;", editor.Line(File, 17));
			}
		}

		[Fact]
		public void FlipAndNegateRewriteTheComparisonAndTheCall() {
			using (var editor = new Editor()) {
				editor.RunBehindLicenceCheck(File + ":23:23", "Flip '>' to '<'");
				Assert.Equal("if (Limit < index)", editor.Line(File, 23));
				editor.RunBehindLicenceCheck(File + ":23:23", "Negate '<' to '>='");
				Assert.Equal("if (!(Limit >= index))", editor.Line(File, 23));
				editor.RunBehindLicenceCheck(File + ":25:31", "Flip '.Equals()'");
				Assert.Equal("bool same = newLine.Equals(path);", editor.Line(File, 25));
			}
		}

		[Fact]
		public void IndexChecksAreOfferedPerKindAndWrapTheStatement() {
			using (var editor = new Editor()) {
				Assert.Equal(new[] { "Check collection index value" }, editor.Offered(File + ":22:55"));
				Assert.Equal(new[] { "Check string index value" }, editor.Offered(File + ":22:68"));
				editor.Run(File + ":22:40", "Check array index value");
				Assert.Equal("if (index >= 0 && index < numbers.Length)", editor.Line(File, 22));
			}
		}

		[Fact]
		public void MarkAsNonLocalizableListsTheReceivingMember() {
			using (var editor = new Editor()) {
				Assert.Contains("[message] RGreatEx Light:", editor.Run(File + ":24:52", "Mark as 'ArgumentException(message)'."));
				editor.RunBehindLicenceCheck(File + ":24:52", "Mark as 'ArgumentException(message)'.", "SydeLor.RGreatEx.CSharp.ContextActions.MarkAsLocalizable");
				Assert.Contains("System.ArgumentException", editor.SavedSettings());
			}
		}
	}
}
