using Xunit;

namespace SydeLor.Tests
{
	/// <summary>
	/// The VB context actions on the example solution's VbApp/Module1.vb, offered and executed through the host's bulb runner.
	/// Gated actions run behind the licence check (no licence is made); light ones show their message.
	/// </summary>
	public class VBContextActionsTests
	{
		private const string File = "VbApp/Module1.vb";
		private const string Light = "[message] RGreatEx Light: is not available in the light version!";

		[Fact]
		public void StringActionsAreOfferedWhereTheirRulesSay() {
			using (var editor = new Editor()) {
				string[] empty = editor.Offered(File + ":8:32");
				Assert.Contains("Use String.Empty instead of System.String.Empty.", empty);
				Assert.DoesNotContain("Use Environment.NewLine", empty);
				Assert.Contains("Use Environment.NewLine", editor.Offered(File + ":9:35"));
				Assert.Contains("Move string to resource ...", editor.Offered(File + ":6:30"));
				// A literal equal to a resource's value is offered that resource's typed accessor.
				Assert.Contains("Replace by 'VbApp.Strings.PressKey'...", editor.Offered(File + ":7:30"));
				Assert.Contains(Light, editor.Run(File + ":7:30", "Replace by 'VbApp.Strings.PressKey'..."));
			}
		}

		[Fact]
		public void CreateStringLiteralQuotesTheSelectionOrShowsTheLightMessage() {
			using (var editor = new Editor()) {
				Assert.Contains(Light, editor.Run(File + ":13:27-13:32", "Create new string literal ...", "SydeLor.RGreatEx.VB.ContextActions.CreateStringLiteral"));
				editor.RunBehindLicenceCheck(File + ":13:27-13:32", "Create new string literal ...", "SydeLor.RGreatEx.ContextActions.VB.CreateStringLiteral");
				Assert.Equal("Console.WriteLine(\"title\" & empty & lineBreak)", editor.Line(File, 13));
			}
		}

		[Fact]
		public void UseEnvironmentNewLineReplacesTheLineBreakLiteral() {
			using (var editor = new Editor()) {
				editor.RunBehindLicenceCheck(File + ":9:35", "Use Environment.NewLine");
				Assert.Equal("Dim lineBreak As String = System.Environment.NewLine", editor.Line(File, 9));
			}
		}

		[Fact]
		public void MarkAsNonLocalizableListsTheReceivingMember() {
			using (var editor = new Editor()) {
				Assert.Contains(Light, editor.Run(File + ":12:68", "Mark as 'ArgumentException(message)'.", "SydeLor.RGreatEx.VB.ContextActions.LocalizableMarker"));
				editor.RunBehindLicenceCheck(File + ":12:68", "Mark as 'ArgumentException(message)'.", "SydeLor.RGreatEx.ContextActions.VB.MarkAsLocalizable");
				Assert.Contains("System.ArgumentException", editor.SavedSettings());
			}
		}
	}
}
