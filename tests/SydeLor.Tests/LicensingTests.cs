using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using SydeLor.Licensing;
using Xunit;
using LicenseSR = SydeLor.Licensing.Properties.SR;

namespace SydeLor.Tests
{
	/// <summary>
	/// A product's licence manager as a product writes one; the registry lives under the test's HOME.
	/// </summary>
	internal class TestLicenseManager : LicenseManagerBase
	{
		public int RegistrationFormsAsked;
		/// <summary>
		/// GetHashCode gives each manager its own registry key. TestLicenseManagerView overrides it
		/// to read another manager's key.
		/// </summary>
		public override string RegKey { get { return @"Software\SydeLor\Tests\" + GetHashCode(); } }
		protected override string Password { get { return "LICENSE_PASSWORD"; } }
		protected override string PublicKey {
			get { return "<RSAKeyValue><Modulus>vw+x44zYYZrPgn+0KAJHvi8ykuRm7voe6E1xKO1EMyVDIj7tahz41R6QwfCAe9mGEHCyFuZx3fBtkLFhSXMournIsDGnWPjb7wj1KdwnHaYCFDURqP+MitYAX3+RH0TczN1kOXc2MPlZOhpVmGeXgy2BBT+qDFKJPi/R11psDfE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>"; }
		}
		protected override int TrialPeriod { get { return 90; } }
		protected override DateTime ReleaseDate { get { return DateTime.Today; } }
		protected override void OnEnterValidLicense() { }
		/// <summary>
		/// This counts calls instead of showing a form, so tests can assert how often registration
		/// was asked.
		/// </summary>
		protected override void ShowRegistrationForm() { RegistrationFormsAsked++; }
	}

	internal class TestProduct : IProductLicense
	{
		public readonly TestLicenseManager Manager = new TestLicenseManager();
		public int Applied;
		public string Name { get { return "RGreatEx"; } }
		public Version Version { get { return new Version("1.1.24"); } }
		public LicenseInfo License { get { return Manager.LicenseInfo; } }
		public string PurchasePage { get { return "http://localhost/"; } }
		public string GetEvalLicensePage { get { return "http://localhost/"; } }
		/// <summary>
		/// Applied counts keys passed on by the form; it must stay 0 for a refused key.
		/// </summary>
		public void ApplyLicense(string key, string signature) { Applied++; Manager.EnterLicense(key, signature); }
		public LicenseInfo ParseLicense(string key, string signature) { return Manager.CreateLicenseInfo(key, signature); }
	}

	public class LicensingTests
	{
		[Fact]
		public void WrongOrEmptyKeyIsInvalidAndTheGateAsksForRegistration() {
			var manager = new TestLicenseManager();
			string signature = Convert.ToBase64String(Encoding.UTF8.GetBytes("not a signature"));
			// Three cases are checked: a wrong key with a non-signature, empty strings, and a
			// fresh manager's own info with nothing entered.
			foreach (LicenseInfo info in new[] { manager.CreateLicenseInfo("ABCD-EFGH", signature), manager.CreateLicenseInfo("", ""), manager.LicenseInfo }) {
				Assert.False(info.IsValid);
				Assert.Equal(LicenseSR.InvalidLicenseKey, info.ToString());
			}
			Assert.False(manager.ValidateLicense());
			// One failed validation asks for registration exactly once.
			Assert.Equal(1, manager.RegistrationFormsAsked);
		}

		[Fact]
		public void EnterLicenseStoresAndNullsClear() {
			var manager = new TestLicenseManager();
			manager.EnterLicense("ABCD-EFGH", "c2lnbmF0dXJl");
			Assert.Equal("ABCD-EFGH", manager.LicenseKey);
			// A second manager on the same registry key reads the key back, so EnterLicense stores
			// it beyond memory.
			Assert.Equal("ABCD-EFGH", new TestLicenseManagerView(manager.RegKey).LicenseKey);
			Assert.False(manager.ValidateLicense());

			// Null key and signature clear both stored values.
			manager.EnterLicense(null, null);
			Assert.Null(manager.LicenseKey);
			Assert.Null(manager.LicenseSignature);
		}

		private class TestLicenseManagerView : TestLicenseManager
		{
			private readonly string regKey;
			public TestLicenseManagerView(string regKey) { this.regKey = regKey; }
			public override string RegKey { get { return regKey; } }
		}

		[Fact]
		public void PackageIsUsedByOtherOnlyForTheSameKeyUnderAnotherUser() {
			var mine = new LicenseKeyValidatorBase.NetwotkPackage("KEY-1", "alice");
			// The key compares ignoring case, and so does the user. A conflict needs the same key
			// under a different user; "<UNKNOWN USER>" never conflicts.
			Assert.True(mine.IsUsedByOther(new LicenseKeyValidatorBase.NetwotkPackage("key-1", "bob")));
			Assert.False(mine.IsUsedByOther(new LicenseKeyValidatorBase.NetwotkPackage("KEY-1", "ALICE")));
			Assert.False(mine.IsUsedByOther(new LicenseKeyValidatorBase.NetwotkPackage("KEY-2", "bob")));
			Assert.False(mine.IsUsedByOther(new LicenseKeyValidatorBase.NetwotkPackage("KEY-1", "<UNKNOWN USER>")));
			// Bytes holding only a key parse to a package that does not conflict.
			Assert.False(mine.IsUsedByOther(LicenseKeyValidatorBase.NetwotkPackage.FromBytes(Encoding.UTF8.GetBytes("KEY-1"))));
			// A ToBytes/FromBytes round trip keeps both key and user.
			var parsed = LicenseKeyValidatorBase.NetwotkPackage.FromBytes(new LicenseKeyValidatorBase.NetwotkPackage("KEY-1", "bob").ToBytes());
			Assert.True(mine.IsUsedByOther(parsed));
		}

		private class Listener : IPortListener
		{
			public readonly List<Tuple<IPEndPoint, string>> Received = new List<Tuple<IPEndPoint, string>>();
			public bool ContinueListening { get { return true; } }
			public void OnBytesReceived(IPEndPoint from, byte[] data) {
				lock (Received) Received.Add(Tuple.Create(from, Encoding.UTF8.GetString(data)));
			}
			public bool WaitFor(string text) {
				// This polls 100 × 20 ms, about 2 s, before giving up.
				for (int i = 0; i < 100; i++) {
					lock (Received) if (Received.Any(r => r.Item2 == text)) return true;
					Thread.Sleep(20);
				}
				return false;
			}
		}

		[Fact]
		public void SocketListenersOnLoopbackReceiveEachOthersPacketsAndKnowTheirOwn() {
			// The address is loopback, so packets stay on the local machine.
			Assert.Equal(IPAddress.Loopback, SocketManager.MULTICAST_ADDRESS);
			var first = new Listener();
			var second = new Listener();
			SocketManager.Instance.AddPortListener(first, SocketManager.MULTICAST_ADDRESS, SocketManager.MULTICAST_PORTS);
			SocketManager.Instance.AddPortListener(second, SocketManager.MULTICAST_ADDRESS, SocketManager.MULTICAST_PORTS);
			try {
				SocketManager.Instance.Send(Encoding.UTF8.GetBytes("KEY|alice"));
				Assert.True(first.WaitFor("KEY|alice"));
				Assert.True(second.WaitFor("KEY|alice"));
				Assert.True(SocketManager.IsFromUs(first.Received[0].Item1));

				// Port 0 lets the system pick a port, so this sender's endpoint is not one of
				// SocketManager's and IsFromUs is false for it.
				using (var other = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0))) {
					byte[] data = Encoding.UTF8.GetBytes("KEY|bob");
					// The packet is sent to every port, since which of them a listener holds is
					// not fixed here.
					foreach (int port in SocketManager.MULTICAST_PORTS)
						other.Send(data, data.Length, new IPEndPoint(IPAddress.Loopback, port));
				}
				Assert.True(first.WaitFor("KEY|bob"));
				Assert.False(SocketManager.IsFromUs(first.Received.First(r => r.Item2 == "KEY|bob").Item1));
			} finally {
				// SocketManager.Instance is shared, so listeners are removed even when an assert
				// fails.
				SocketManager.Instance.RemovePortListener(first);
				SocketManager.Instance.RemovePortListener(second);
			}
		}

		[Fact]
		public void RegisterFormShowsAWrongKeyAsInvalidAndDoesNotApplyIt() {
			var product = new TestProduct();
			using (var form = new RegisterForm(product)) {
				form.Show();
				form.Controls["txtKey"].Text = "ABCD-EFGH";
				form.Controls["txtSignature"].Text = "c2lnbmF0dXJl";
				((Button) form.Controls["btnOk"]).PerformClick();
				// DoEvents lets the click's handling finish on the UI thread before the asserts.
				Application.DoEvents();
				Assert.Equal(LicenseSR.InvalidLicenseKey, form.Controls["lblLicenseInfo"].Text);
				Assert.Equal(0, product.Applied);
				Assert.Null(product.Manager.LicenseKey);
				Assert.True(form.Visible);
			}
		}
	}
}
