using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using JetBrains.UI.Shell;
using SydeLor.Licensing;
using Xunit;

namespace SydeLor.Tests
{
	/// <summary>The licence jobs through the host program: registration and the check for the same licence on another machine. No licence is made.</summary>
	public class HostLicenceTests
	{
		[Fact]
		public void RegisterButtonRefusesAWrongKeyAndThePageStaysUnregistered() {
			using (var host = new HostRun()) {
				string printed = host.Run("options", "--click", "btnRegister", "--dialog", "txtKey=WRONG-KEY", "--dialog", "txtSignature=AAAA", "--dialog", "btnOk");
				Assert.Contains("Label lblLicenseInfo: Invalid key", printed);
				Assert.Contains("[dialog] press btnOk", printed);
				// Only the output after the OK press is checked, so the page state is read after
				// the key was refused.
				Assert.Contains("Label lblLicenseInformation: not registered", printed.Substring(printed.IndexOf("[dialog] press btnOk")));
			}
		}

		[Fact]
		public void TwoHostsExchangeLicencePacketsAndKnowTheirOwn() {
			using (var first = new HostRun())
			using (var second = new HostRun()) {
				foreach (var host in new[] { first, second }) {
					// Both hosts get the same port list. The log must show the first host's own
					// packet from 47761 and the second's from 47762.
					host.Environment["SYDELOR_LICENSE_PORTS"] = "47761,47762,47763";
					host.Environment["HOST_VERBOSE"] = "1";
				}
				using (Process waiting = first.Start("wait", "8")) {
					var log = new System.Text.StringBuilder();
					waiting.ErrorDataReceived += (sender, e) => { lock (log) log.AppendLine(e.Data); };
					waiting.BeginErrorReadLine();
					// This waits up to 60 × 250 ms = 15 s for the first host to see its own packet
					// before the second host starts.
					for (int i = 0; i < 60 && !log.ToString().Contains("(our own)"); i++) Thread.Sleep(250);
					second.Run("wait", "1");
					// Stdout is drained before WaitForExit so a full redirected pipe cannot block
					// the child.
					waiting.StandardOutput.ReadToEnd();
					waiting.WaitForExit();
					string packets = log.ToString();
					Assert.Matches(@"licence check: \d+ bytes from 127\.0\.0\.1:47761 \(our own\)", packets);
					Assert.Matches(@"licence check: \d+ bytes from 127\.0\.0\.1:47762\r?\n", packets);
				}
			}
		}

		[Fact]
		public void ConflictFormNamesTheOtherUserAndHost() {
			// What OnBytesReceived shows, behind its licence check, for the same key under another user.
			using (var form = new LicenseConflictForm(IPAddress.Loopback, "other-user", "RGreatEx", "http://shop.example/Purchase/default.aspx")) {
				// The form is only printed; nothing is sent over the network.
				string printed = Editor.Printed(() => WindowUtil.PrintForm(form));
				Assert.Contains("[dialog] RGreatEx", printed);
				Assert.Contains("other-user", printed);
				Assert.Contains("127.0.0.1", printed);
			}
		}
	}
}
