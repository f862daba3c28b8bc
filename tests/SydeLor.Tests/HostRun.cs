using System;
using System.Diagnostics;
using System.IO;

namespace SydeLor.Tests
{
	/// <summary>
	/// Runs the host program (Host.exe beside the tests) on a copy of the example solution, as a user would.
	/// </summary>
	internal sealed class HostRun : IDisposable
	{
		public readonly string Solution = Path.Combine(Path.GetTempPath(), "examples-" + Guid.NewGuid().ToString("N"));
		public readonly string Settings = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
		public readonly System.Collections.Generic.Dictionary<string, string> Environment = new System.Collections.Generic.Dictionary<string, string>();

		private static string Bin { get { return Path.GetDirectoryName(typeof(HostRun).Assembly.Location); } }

		public HostRun() {
			string examples = Bin;
			while (!Directory.Exists(Path.Combine(examples, "examples")))
				examples = Path.GetDirectoryName(examples.TrimEnd(Path.DirectorySeparatorChar));
			Copy(Path.Combine(examples, "examples"), Solution);
		}

		private static void Copy(string from, string to) {
			Directory.CreateDirectory(to);
			foreach (string file in Directory.GetFiles(from)) File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
			foreach (string directory in Directory.GetDirectories(from)) Copy(directory, Path.Combine(to, Path.GetFileName(directory)));
		}

		/// <summary>Starts "mono Host.exe --settings S --batch solution args"; its output and log can be read.</summary>
		public Process Start(params string[] args) {
			string host = Path.Combine(Bin, "Host.exe");
			var start = new ProcessStartInfo("mono", string.Format("\"{0}\" --settings \"{1}\" --batch \"{2}\" {3}", host, Settings, Solution, string.Join(" ", args))) {
				UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
			};
			foreach (var variable in Environment) start.EnvironmentVariables[variable.Key] = variable.Value;
			return Process.Start(start);
		}

		/// <summary>Runs the host with the arguments and returns what it printed.</summary>
		public string Run(params string[] args) {
			using (Process process = Start(args)) {
				string output = process.StandardOutput.ReadToEnd();
				process.StandardError.ReadToEnd();
				process.WaitForExit();
				return output;
			}
		}

		public string Read(string relativePath) { return File.ReadAllText(Path.Combine(Solution, relativePath)); }

		public void Dispose() {
			foreach (string folder in new[] { Solution, Settings })
				try { if (Directory.Exists(folder)) Directory.Delete(folder, true); } catch (IOException) { }
		}
	}
}
