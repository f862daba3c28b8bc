using System;
using System.IO;
using System.Linq;
using JetBrains.Application;
using StandIn;
using Xunit;

namespace SydeLor.Tests
{
	/// <summary>
	/// Translation and the new-version check against the stand-in web server on this machine, reached through
	/// the settings the code reads: the proxy settings for the translation page, http_proxy for the version check.
	/// </summary>
	public class WebJobsTests
	{
		internal static string Bin { get { return Path.GetDirectoryName(typeof(WebJobsTests).Assembly.Location); } }

		internal static StandInServer Server(string versionsFile) {
			// Port 0 lets the system pick a free port; callers read it back from Port.
			return new StandInServer(0, versionsFile, Path.Combine(Bin, "glossary.txt"));
		}

		private static void UseProxy(StandInServer server) {
			// The default proxy is turned off so translation requests reach the local server set
			// below.
			GlobalSettingsTable.Instance.SetBoolean("JiraUseDefaultProxy", false);
			GlobalSettingsTable.Instance.SetString("JiraProxyHost", "127.0.0.1");
			GlobalSettingsTable.Instance.SetInteger("JiraProxyPort", server.Port);
		}

		[Fact]
		public void TranslateFixWritesTheTranslationIntoTheCultureFile() {
			using (var server = Server(Path.Combine(Bin, "versions.xml")))
			using (var editor = new Editor()) {
				UseProxy(server);
				// Every workflow page is enabled as it opens; the hook is cleared in finally so
				// later tests see pages unchanged.
				WorkflowRunner.PageInitialized = page => page.Enabled = true;
				try {
					// ResourceNotTranslated on the default file: "Press any key" is translated into German, its letters kept.
					editor.Replace("CsApp/Properties/Resources.resx", "</root>",
						"  <data name=\"PressKey\" xml:space=\"preserve\"><value>Press any key</value></data>\n</root>");
					// Page values are set by control name before the action runs the workflow.
					editor.SetPageValues("cmbLanguageFrom=English", "cmbLanguageTo=German", "btnTranslate=click");
					editor.RunBehindLicenceCheck("CsApp/Properties/Resources.resx:25:15", "Translate into German");
					Assert.Contains("<value>Drücken beliebige Taste</value>", editor.Read("CsApp/Properties/Resources.de.resx"));

					// ResourceNotDeclared on the culture file: the entry is copied into the default file as it is.
					editor.SetPageValues();
					editor.RunBehindLicenceCheck("CsApp/Properties/Resources.de.resx:24:5", "Copy to the default culture");
					Assert.Contains("<value>Nur hier</value>", editor.Read("CsApp/Properties/Resources.resx"));
				}
				finally {
					WorkflowRunner.PageInitialized = null;
				}
			}
		}

		[Fact]
		public void UnsupportedLanguagePairLeavesTheText() {
			var service = new SydeLor.RGreatEx.Services.Translation.GoogleTranslationService();
			var german = System.Globalization.CultureInfo.GetCultureInfo("de");
			var japanese = System.Globalization.CultureInfo.GetCultureInfo("ja");
			// A pair the service does not handle returns the input unchanged rather than failing.
			Assert.Equal("Guten Tag", service.Translate("Guten Tag", german, japanese, JetBrains.Application.Progress.NullProgressIndicator.Instance));
		}

		[Fact]
		public void NewVersionDialogIsShownAtStartAndByTheButtonOnlyForANewerVersion() {
			string older = Path.GetTempFileName();
			File.WriteAllText(older, "<data><product name=\"RGreatEx\"><version name=\"1.0.0.0\" date=\"01.06.2009\" /></product></data>");
			try {
				using (var newer = Server(Path.Combine(Bin, "versions.xml")))
				using (var host = new HostRun()) {
					// The version check reads http_proxy, so this sends its request to the local
					// server.
					host.Environment["http_proxy"] = "http://127.0.0.1:" + newer.Port + "/";
					string printed = host.Run("options", "--click", "btnCheckNewVersion");
					// Output before the click comes from the check at start, output after it from
					// the button; both must show the new version.
					string[] parts = printed.Split(new[] { "[options] click btnCheckNewVersion" }, StringSplitOptions.None);
					Assert.Contains("[dialog] SydeLor.RGreatEx.UI", parts[0]);
					Assert.Contains("Label lblNewVer: 1.2.0, released", parts[1]);
				}
				using (var same = Server(older))
				using (var host = new HostRun()) {
					host.Environment["http_proxy"] = "http://127.0.0.1:" + same.Port + "/";
					string printed = host.Run("options", "--click", "btnCheckNewVersion");
					// With no newer version, the new-version label is never printed, only the
					// up-to-date message.
					Assert.DoesNotContain("lblNewVer", printed);
					Assert.Contains("This version is up to date.", printed);
				}
			}
			finally {
				File.Delete(older);
			}
		}
	}
}
