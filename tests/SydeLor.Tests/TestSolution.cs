using System;
using System.IO;
using System.Linq;
using StandIn;

namespace SydeLor.Tests
{
	/// <summary>
	/// A solution folder the test writes: files by relative path, opened by the host stand-in.
	/// </summary>
	internal sealed class TestSolution : IDisposable
	{
		/// <summary>
		/// A new folder per instance, so no two instances share files.
		/// </summary>
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "sln-" + Guid.NewGuid().ToString("N"));

		public TestSolution Write(string relativePath, string text) {
			string path = Path.Combine(Folder, relativePath);
			// Creates missing parent folders, so nested paths can be written in any order.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, text);
			// Returns itself so writes can be chained.
			return this;
		}

		public static string Resx(params string[] dataElements) {
			return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<root>\n  <resheader name=\"resmimetype\"><value>text/microsoft-resx</value></resheader>\n" +
				string.Concat(dataElements.Select(d => "  " + d + "\n").ToArray()) + "</root>\n";
		}

		public static string Data(string name, string value, string comment = null) {
			// Name, value and comment go in unescaped, so callers must pass text that is already
			// valid XML.
			return string.Format("<data name=\"{0}\" xml:space=\"preserve\"><value>{1}</value>{2}</data>", name, value,
				comment == null ? "" : "<comment>" + comment + "</comment>");
		}

		/// <summary>An old-style project file with the given item lines.</summary>
		public static string Project(params string[] items) {
			return "<Project ToolsVersion=\"3.5\" xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\">\n" +
				"  <PropertyGroup><RootNamespace>App</RootNamespace><AssemblyName>App</AssemblyName></PropertyGroup>\n  <ItemGroup>\n" +
				string.Concat(items.Select(i => "    " + i + "\n").ToArray()) + "  </ItemGroup>\n</Project>\n";
		}

		public Solution Open() { return Host.OpenSolution(Folder); }

		public string Read(string relativePath) { return File.ReadAllText(Path.Combine(Folder, relativePath)); }

		public void Dispose() {
			// Deletion is best effort: an IOException, such as from a file still held open, must
			// not fail the test.
			try { Directory.Delete(Folder, true); } catch (IOException) { }
		}
	}
}
