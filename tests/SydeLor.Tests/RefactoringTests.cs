using System.IO;
using System.Linq;
using JetBrains.Application;
using StandIn;
using Xunit;

namespace SydeLor.Tests
{
	/// <summary>
	/// The refactorings and actions on the example solution, through the host's actions, bulbs, wizard runner (batch mode,
	/// with values for the pages) and custom tools.
	/// </summary>
	public class RefactoringTests
	{
		private const string Program = "CsApp/Program.cs";
		private const string MoveAction = "SydeLor.RGreatEx.Actions.MoveStringToResource";

		[Fact]
		public void MoveStringAddsTheEntryRegeneratesTheClassAndReplacesTheSameStrings() {
			using (var editor = new Editor()) {
				string printed = editor.Action(MoveAction, Program + ":16:30", "cmbResourceKey=TempPath");
				Assert.Contains("[custom tool] ResXFileCodeGenerator: Resources.resx -> Resources.Designer.cs", printed);
				Assert.Equal("string path = CsApp.Properties.Resources.TempPath;", editor.Line(Program, 16));
				Assert.Equal("Console.WriteLine(CsApp.Properties.Resources.TempPath);", editor.Line(Program, 28));
				Assert.Contains("<data name=\"TempPath\" xml:space=\"preserve\">", editor.Read("CsApp/Properties/Resources.resx"));
				Assert.Contains("internal static string TempPath", editor.Read("CsApp/Properties/Resources.Designer.cs"));
			}
		}

		[Fact]
		public void MoveStringWithIgnoredStringsShownFindsTheSameStrings() {
			using (var editor = new Editor()) {
				GlobalSettingsTable.Instance.SetBoolean("SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor.ApplySearchSetting", false);
				editor.Action(MoveAction, Program + ":16:30", "cmbResourceKey=TempPath");
				Assert.Equal("Console.WriteLine(CsApp.Properties.Resources.TempPath);", editor.Line(Program, 28));
			}
		}

		[Fact]
		public void ResxOfThePlugInsOwnToolIsReadAndTakesStrings() {
			using (var editor = new Editor()) {
				ProjectFile resources = editor.Solution.AllFiles.Single(f => f.Name == "Resources.resx");
				resources.CustomTool = "SharedSafeResx";
				CustomTools.Run(resources);
				Assert.Contains("12:31-12:45 HINT UseResourceInsteadOfString Use resource instead of string...", editor.Highlightings(Program));
				editor.Action(MoveAction, Program + ":16:30", "cmbResourceKey=TempPath");
				Assert.Equal("string path = CsApp.Properties.Resources.TempPath;", editor.Line(Program, 16));
			}
		}

		[Fact]
		public void MoveStringPageRefusesAnEmptyOrAUsedKey() {
			using (var editor = new Editor()) {
				string resx = editor.Read("CsApp/Properties/Resources.resx");
				string empty = editor.Action(MoveAction, Program + ":16:30", "cmbResourceKey=");
				Assert.Contains("[validation] Name should not be empty", empty);
				Assert.Contains("[refactoring] cancelled", empty);
				Assert.Contains("[validation] This name used by an other object", editor.Action(MoveAction, Program + ":16:30", "cmbResourceKey=Greeting"));
				Assert.Equal(resx, editor.Read("CsApp/Properties/Resources.resx"));
				Assert.Equal("string path = \"c:\\\\temp\";", editor.Line(Program, 16));
			}
		}

		[Fact]
		public void MoveStringRunsFromTheContextActionsAndBehindTheQuickFix() {
			using (var editor = new Editor()) {
				// Page values are set before Run, since the wizard reads them when it opens.
				editor.SetPageValues("cmbResourceKey=Welcome");
				editor.Run("VbApp/Module1.vb:6:30", "Move string to resource ...");
				Assert.Equal("Console.WriteLine(VbApp.Strings.Welcome)", editor.Line("VbApp/Module1.vb", 6));

				editor.SetPageValues("cmbResourceKey=TempPath", "chkMoveSameStrings=False");
				// The last argument picks this context action among bulbs with the same text.
				editor.Run(Program + ":16:30", "Move string to resource ...", "SydeLor.RGreatEx.CSharp.ContextActions.MoveStringToResource");
				Assert.Equal("string path = CsApp.Properties.Resources.TempPath;", editor.Line(Program, 16));
				Assert.Equal("Console.WriteLine(\"c:\\\\temp\");", editor.Line(Program, 28));

				editor.SetPageValues("cmbResourceKey=TooManyArguments", "chkMoveSameStrings=False");
				editor.RunBehindLicenceCheck(Program + ":24:52", "Move string to resource ...", "SydeLor.RGreatEx.QuickFixes.MoveStringToResourceFix");
				Assert.Equal("throw new ArgumentException(CsApp.Properties.Resources.TooManyArguments, \"args\");", editor.Line(Program, 24));
			}
		}

		[Fact]
		public void GoToResourceOpensTheResxAtTheEntry() {
			using (var editor = new Editor()) {
				string printed = editor.Action("SydeLor.RGreatEx.Actions.GoToResource", Program + ":26:55");
				Assert.Contains("[navigate] " + Path.Combine(editor.Solution.Folder, "CsApp/Properties/Resources.resx") + ":15", printed);
			}
		}

		[Fact]
		public void LightRefactoringsShowTheMessageThenTheNextHandlerRuns() {
			using (var editor = new Editor()) {
				string rename = editor.Action("Rename", Program + ":26:55");
				// The message is shown, then the host's own Rename still runs.
				Assert.Contains("[message] RGreatEx Light: is not available in the light version!", rename);
				Assert.Contains("[host] the host's own Rename runs", rename);
				Assert.Contains("[message] RGreatEx Light:", editor.Action("SydeLor.RGreatEx.Actions.MoveStringsFromScopeToResource", Program + ":16:30"));
			}
		}

		[Fact]
		public void CustomToolsRegenerateTheTypedClass() {
			using (var editor = new Editor()) {
				// The new entry goes just before the closing root tag, so it stays inside the
				// resx.
				ProjectFile strings = editor.Replace("VbApp/Strings.resx", "</root>",
					"  <data name=\"Goodbye\" xml:space=\"preserve\"><value>Good bye, {0}</value></data>\n</root>");
				CustomTools.Run(strings);
				Assert.Contains("Friend Shared ReadOnly Property Goodbye() As String", editor.Read("VbApp/Strings.Designer.vb"));
				// The plug-in's own generator: a public class with a Format method for a format string.
				strings.CustomTool = "SharedSafeResx";
				CustomTools.Run(strings);
				string generated = editor.Read("VbApp/Strings.Designer.vb");
				Assert.Contains("Public NotInheritable Class Strings", generated);
				Assert.Contains("Public Shared Function GoodbyeFormat(", generated);
			}
		}
	}
}
