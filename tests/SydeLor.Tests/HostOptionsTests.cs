using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace SydeLor.Tests
{
	public class HostOptionsTests
	{
		[Fact]
		public void OptionsDialogListsThePagesAndOkSavesWhatTheNextStartReads() {
			using (var host = new HostRun()) {
				string first = host.Run("options");
				// The pages must come in this order, read from the "[page] title (" lines.
				Assert.Equal(new[] { "RGreatEx", "Localization", "C#", "Visual Basic .NET" },
					Regex.Matches(first, @"^\[page\] (.+?) \(", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
				Assert.Contains("CheckBox chkSuppressMoveStringWarning: False", first);
				Assert.Contains("Label lblLicenseInformation: not registered", first);

				string changed = host.Run("options", "--set", "chkSuppressMoveStringWarning=True");
				Assert.Contains("[options] OK", changed);

				// A new run reads the value the earlier OK saved, because every run of this
				// HostRun shares its Settings folder.
				Assert.Contains("CheckBox chkSuppressMoveStringWarning: True", host.Run("options"));
			}
		}

		/// <summary>The lines a page printed ("[page] title (" up to the next page).</summary>
		private static string Page(string printed, string title) {
			// The title must have been printed. Otherwise IndexOf gives -1 and Substring throws.
			string page = printed.Substring(printed.IndexOf("[page] " + title + " ("));
			// The search starts at 1 to skip the page's own header.
			int next = page.IndexOf("[page] ", 1);
			return next < 0 ? page : page.Substring(0, next);
		}

		[Fact]
		public void LanguagePagesKeepTheSuggestionKindAndTemplate() {
			using (var host = new HostRun()) {
				// The arguments are joined with spaces into one command line, so values with
				// spaces keep their quotes. As the asserts show, an unprefixed name lands on the
				// C# page and "Visual Basic .NET/" picks the other page.
				host.Run("options", "--set", "\"cmbSuggestions=User template\"", "--set", "\"Visual Basic .NET/txtUserTemplate=VB_[StringContent]\"");
				string next = host.Run("options");
				Assert.Contains("ComboBox cmbSuggestions: User template", Page(next, "C#"));
				Assert.Contains("TextBox txtUserTemplate: VB_[StringContent]", Page(next, "Visual Basic .NET"));
			}
		}

		[Fact]
		public void LongestSuggestionFillsTheTemplateWithTheStringsWords() {
			using (var host = new HostRun()) {
				host.Run("options", "--set", "\"Visual Basic .NET/cmbSuggestions=Longest\"");
				string moved = host.Run("action", "SydeLor.RGreatEx.Actions.MoveStringToResource", "VbApp/Module1.vb:12:70");
				Assert.Contains("ComboBox cmbResourceKey: SR_Module1_Main_TooManyArguments", moved);
			}
		}

		[Fact]
		public void RGreatExPageStopsTheStartUpCheckAndTheSavedWindowSizes() {
			using (var server = WebJobsTests.Server(Path.Combine(WebJobsTests.Bin, "versions.xml")))
			using (var host = new HostRun()) {
				// The host's requests go through the proxy to the local server. Its printed
				// request log must not name versions.xml.
				host.Environment["http_proxy"] = "http://127.0.0.1:" + server.Port + "/";
				host.Run("options", "--set", "chkCheckNewVersion=False", "--set", "chkSaveWindowsSize=False");
				string next = null;
				string requests = Editor.Printed(() => next = host.Run("options"));
				Assert.DoesNotContain("versions.xml", requests);
				Assert.DoesNotContain("[dialog]", next);
				Assert.Contains("CheckBox chkCheckNewVersion: False", Page(next, "Localization"));
				Assert.Contains("CheckBox chkSaveWindowsSize: False", Page(next, "Localization"));
				host.Run("action", "SydeLor.RGreatEx.Actions.MoveStringToResource", "CsApp/Program.cs:16:30", "--set", "cmbResourceKey=TempPath");
				// After a wizard run, no page size may be written to the saved settings.
				Assert.DoesNotContain("Page.Size", File.ReadAllText(Path.Combine(host.Settings, "settings.xml")));
			}
		}
	}
}
