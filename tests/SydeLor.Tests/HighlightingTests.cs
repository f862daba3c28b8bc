using System.Linq;
using JetBrains.Application;
using StandIn;
using Xunit;

namespace SydeLor.Tests
{
	/// <summary>
	/// The daemon stages and their quick fixes on the example solution, through the host's daemon runner and bulbs.
	/// Quick fixes are gated: they run behind the licence check (no licence is made).
	/// </summary>
	public class HighlightingTests
	{
		/// <summary>
		/// Setting names are this prefix plus the option name, e.g. Common + "UseRegions".
		/// </summary>
		private const string Program = "CsApp/Program.cs";
		private const string Common = "SydeLor.RGreatEx.Options.Languages.AllLanguagesOptions.";
		private const string CSharp = "SydeLor.RGreatEx.Options.Languages.CSharpOptions.";

		[Fact]
		public void LiteralsAreFlaggedAsLocalizableOrAsEqualToAResourceValue() {
			using (var editor = new Editor()) {
				string[] cs = editor.Highlightings(Program);
				// Each highlighting reads "startLine:col-endLine:col SEVERITY Id Message". The
				// asserts match whole strings, so moving a literal in the example files breaks
				// them.
				Assert.Contains("12:31-12:45 HINT UseResourceInsteadOfString Use resource instead of string...", cs);
				Assert.Contains("24:45-24:65 SUGGESTION LocalizableString Localizable string", cs);
				// The literal inside #region Don't localize is not flagged.
				Assert.DoesNotContain(cs, h => h.StartsWith("34:"));
				string[] vb = editor.Highlightings("VbApp/Module1.vb");
				Assert.Contains("6:27-6:53 SUGGESTION LocalizableString Localizable string", vb);
				Assert.Contains("7:27-7:42 HINT UseResourceInsteadOfString Use resource instead of string...", vb);
			}
		}

		[Fact]
		public void FlaggingFollowsTheNonLocalizableListRegionsStringKindsAndFileMasks() {
			using (var editor = new Editor()) {
				// The default masks (*.Designer, *.Generated) leave the generated classes alone.
				Assert.Empty(editor.Highlightings("CsApp/Properties/Resources.Designer.cs"));
				Assert.Empty(editor.Highlightings("VbApp/Strings.Designer.vb"));

				// 24:52 lies inside the literal spanned by 24:45-24:65. After the fix, no
				// highlighting may start there.
				editor.RunBehindLicenceCheck(Program + ":24:52", "Mark as 'ArgumentException(message)'.", "SydeLor.RGreatEx.QuickFixes.MarkAsNonLocalizableFix");
				Assert.DoesNotContain(editor.Highlightings(Program), h => h.StartsWith("24:45-"));

				GlobalSettingsTable.Instance.SetBoolean(Common + "UseRegions", false);
				Assert.Contains(editor.Highlightings(Program), h => h.StartsWith("34:20-34:34 SUGGESTION LocalizableString"));

				GlobalSettingsTable.Instance.SetBoolean(CSharp + "SuppressMoveStringWarning", true);
				string[] suppressed = editor.Highlightings(Program);
				Assert.DoesNotContain(suppressed, h => h.Contains(" LocalizableString "));
				Assert.Contains(suppressed, h => h.Contains(" UseResourceInsteadOfString "));

				// "Prog*" matches Program.cs, so the whole file is passed over, as the default
				// masks pass over the Designer files.
				GlobalSettingsTable.Instance.SetString(Common + "FileMasks", "Prog*");
				Assert.Empty(editor.Highlightings(Program));
			}
		}

		[Fact]
		public void ResxFilesAreChecked() {
			using (var editor = new Editor()) {
				// Assert.Equal on arrays checks order and count. A duplicate name is reported at
				// each occurrence (15 and 18), and so is a duplicate value (16 and 22).
				Assert.Equal(new[] {
					"15:14-15:21 WARNING DuplicateResourceName Duplicate resource name",
					"16:5-16:25 WARNING DuplicateResourceValue Duplicate resource value",
					"18:14-18:21 WARNING DuplicateResourceName Duplicate resource name",
					"22:5-22:25 WARNING DuplicateResourceValue Duplicate resource value"
				}, editor.Highlightings("WebSite/App_GlobalResources/Messages.resx"));
				Assert.Equal(new[] {
					"18:3-20:10 WARNING ResourceSameWithDefault The resource has the same value as in the default culture",
					"21:14-21:21 WARNING InvalidResourceValue The number of format arguments differs from the default culture.",
					"24:3-26:10 WARNING ResourceNotDeclared The resource is not declared in the default culture"
				}, editor.Highlightings("CsApp/Properties/Resources.de.resx"));
				Assert.Equal(new[] { "19:14-19:24 WARNING ResourceNotTranslated The resource is not translated to German" }, editor.Highlightings("CsApp/Properties/Resources.resx"));
			}
		}

		[Fact]
		public void WebSiteLookupsAreResolvedOrReported() {
			using (var editor = new Editor()) {
				string[] found = editor.Highlightings("WebSite/Default.aspx.cs");
				// Title is in Site.resx but not in Site.de.resx.
				Assert.Contains("8:33-8:73 HINT UseMoreSafetyResourceAccessor Use safe resource accessor", found);
				Assert.DoesNotContain("8:65-8:72 INFO CannotResolveResource Cannot resolve the resource field for string literal", found);
				Assert.Contains("9:67-9:76 INFO CannotResolveResource Cannot resolve the resource field for string literal", found);
				Assert.Contains("10:59-10:66 INFO CannotResolveResource Cannot resolve the resource field for string literal", found);
				// A local lookup whose key is no constant is passed over; the next one is still checked.
				Assert.Contains("12:57-12:65 INFO CannotResolveResource Cannot resolve the resource field for string literal", found);
			}
		}

		[Fact]
		public void FormatCallsOfAResourceAreCheckedAndMadeSafe() {
			using (var editor = new Editor()) {
				// Count is "{0} of {1}".
				editor.Replace(Program, "temp\");\n", "temp\");\n" +
					"            string both = string.Format(Properties.Resources.Count, index, total);\n            string one = string.Format(Properties.Resources.Count, index);\n");
				string[] found = editor.Highlightings(Program);
				Assert.Contains("30:40-30:66 WARNING InvalidResourceUsage The number of format arguments differs from the default culture.", found);
				Assert.DoesNotContain(found, h => h.StartsWith("29:"));

				ProjectFile resources = editor.Solution.AllFiles.Single(f => f.Name == "Resources.resx");
				// The typed accessor hint is offered only after the class is regenerated with this
				// tool.
				resources.CustomTool = "SharedSafeResx";
				CustomTools.Run(resources);
				Assert.Contains("29:27-29:82 HINT UseMoreSafetyResourceAccessor Use safe resource accessor", editor.Highlightings(Program));
				// This is the typed method the tool generates for a format string: Count becomes
				// CountFormat(index, total).
				editor.RunBehindLicenceCheck(Program + ":29:40", "Use the typed resource accessor");
				Assert.Equal("string both = CsApp.Properties.Resources.CountFormat(index, total);", editor.Line(Program, 29));
			}
		}

		[Fact]
		public void QuickFixWithoutLicenceAsksForRegistrationAndChangesNothing() {
			using (var editor = new Editor()) {
				string before = editor.Read("WebSite/App_GlobalResources/Messages.resx");
				// A plain Run has no licence, so it only shows the registration dialog; the file
				// must stay byte for byte the same.
				Assert.Contains("[dialog] RegisterForm", editor.Run("WebSite/App_GlobalResources/Messages.resx:15:15", "Remove resource entry"));
				Assert.Equal(before, editor.Read("WebSite/App_GlobalResources/Messages.resx"));
			}
		}

		[Fact]
		public void UseResourceAndTypedAccessorFixesRewriteTheCode() {
			using (var editor = new Editor()) {
				editor.RunBehindLicenceCheck(Program + ":12:32", "Replace by 'CsApp.Properties.Resources.Greeting'...", "SydeLor.RGreatEx.QuickFixes.UseResourceInsteadOfStringFix+BulbItem");
				Assert.Equal("Console.WriteLine(CsApp.Properties.Resources.Greeting);", editor.Line(Program, 12));
				editor.RunBehindLicenceCheck("WebSite/Default.aspx.cs:8:40", "Use the typed resource accessor");
				Assert.Equal("string title = (string) Resources.Site.Title;", editor.Line("WebSite/Default.aspx.cs", 8));
			}
		}

		[Fact]
		public void RemoveResourceFixRemovesTheEntryOfEachHighlighting() {
			using (var editor = new Editor()) {
				editor.RunBehindLicenceCheck("CsApp/Properties/Resources.de.resx:24:5", "Remove resource entry");
				editor.RunBehindLicenceCheck("CsApp/Properties/Resources.de.resx:18:5", "Remove resource entry");
				string german = editor.Read("CsApp/Properties/Resources.de.resx");
				Assert.DoesNotContain("Extra", german);
				Assert.DoesNotContain("Farewell", german);
				Assert.Contains("Greeting", german);
				// Only the entry under the cursor goes; the other entry of the duplicate pair
				// keeps its value.
				editor.RunBehindLicenceCheck("WebSite/App_GlobalResources/Messages.resx:18:15", "Remove resource entry");
				string messages = editor.Read("WebSite/App_GlobalResources/Messages.resx");
				Assert.DoesNotContain("Stored", messages);
				Assert.Contains("<value>Saved</value>", messages);
			}
		}
	}
}
