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
				Assert.Equal(new[] { "RGreatEx", "Localization", "C#", "Visual Basic .NET" },
					Regex.Matches(first, @"^\[page\] (.+?) \(", RegexOptions.Multiline).Cast<Match>().Select(m => m.Groups[1].Value).ToArray());
				Assert.Contains("CheckBox chkSuppressMoveStringWarning: False", first);
				Assert.Contains("Label lblLicenseInformation: not registered", first);

				string changed = host.Run("options", "--set", "chkSuppressMoveStringWarning=True");
				Assert.Contains("[options] OK", changed);

				Assert.Contains("CheckBox chkSuppressMoveStringWarning: True", host.Run("options"));
			}
		}
	}
}
