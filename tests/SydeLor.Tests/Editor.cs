using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.TextControl;
using StandIn;

namespace SydeLor.Tests
{
	/// <summary>
	/// The host's editor in this process: a copy of the example solution opened with the plug-in's components started,
	/// and the bulbs offered at a place (file:line:col[-line:col]), as the host program's bulbs command lists them.
	/// </summary>
	internal sealed class Editor : IDisposable
	{
		private readonly HostRun files = new HostRun();
		public readonly Solution Solution;
		private readonly Container container;

		public Editor() {
			Environment.SetEnvironmentVariable("HOST_SETTINGS_DIR", files.Settings);
			Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8799/");
			JetBrains.UI.Shell.WindowUtil.BatchMode = true;
			Solution = Host.OpenSolution(files.Solution);
			container = Container.Start(Container.PlugInAssemblies(Path.GetDirectoryName(typeof(Editor).Assembly.Location)));
			container.OpenSolution(Solution);
		}

		public List<IBulbItem> Bulbs(string position, out ITextControl control) {
			control = Position.Open(Solution, position);
			return BulbRunner.Bulbs(container, Solution, control);
		}

		/// <summary>The file's highlightings as the host program's daemon command prints them.</summary>
		public string[] Highlightings(string relativePath) {
			return DaemonRunner.Run(container, Solution, Solution.FindFile(Path.Combine(Solution.Folder, relativePath))).Select(DaemonRunner.Describe).ToArray();
		}

		public string[] Offered(string position) {
			ITextControl control;
			return Bulbs(position, out control).Select(b => b.Text).ToArray();
		}

		/// <summary>Runs a host action at the place as the host program's action command does (wizard pages get the values); returns what it printed.</summary>
		public string Action(string id, string position, params string[] values) {
			SetPageValues(values);
			var action = JetBrains.ActionManagement.ActionManager.Instance.GetAction(id);
			var context = ActionContext.Create(Solution, Position.Open(Solution, position));
			string printed = Printed(() => { if (action.Update(context)) action.Execute(context); });
			Host.Documents(Solution).SaveAll();
			return printed;
		}

		/// <summary>Values for the wizard pages' controls, "name=value".</summary>
		public void SetPageValues(params string[] values) {
			WorkflowRunner.Values.Clear();
			foreach (string value in values)
				WorkflowRunner.Values.Add(new KeyValuePair<string, string>(value.Substring(0, value.IndexOf('=')), value.Substring(value.IndexOf('=') + 1)));
		}

		/// <summary>Executes the bulb with that text as the host does; returns what it printed.</summary>
		public string Run(string position, string text, string typeName = null) {
			ITextControl control;
			IBulbItem item = Bulbs(position, out control).First(b => b.Text == text && (typeName == null || b.GetType().FullName == typeName));
			string printed = Printed(() => item.Execute(Solution, control));
			Host.Documents(Solution).SaveAll();
			return printed;
		}

		/// <summary>
		/// Runs what the bulb runs once the licence check has passed: its work in a PSI transaction
		/// (ExecuteInternal(), else ExecuteInternal(object[])), then the post-transaction step.
		/// </summary>
		public void RunBehindLicenceCheck(string position, string text, string typeName = null) {
			ITextControl control;
			IBulbItem item = Bulbs(position, out control).First(b => b.Text == text && (typeName == null || b.GetType().FullName == typeName));
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			if (!(item is JetBrains.ReSharper.Intentions.Legacy.ContextActionBase)) {
				RunFixBehindLicenceCheck(item, control);
				return;
			}
			MethodInfo work = item.GetType().GetMethod("ExecuteInternal", flags, null, Type.EmptyTypes, null);
			object[] arguments = new object[0];
			if (work == null || work.IsAbstract) {
				work = item.GetType().GetMethod("ExecuteInternal", flags, null, new[] { typeof(object[]) }, null);
				arguments = new object[] { new object[0] };
			}
			PsiManager.GetInstance(Solution).DoTransaction(args => work.Invoke(item, arguments));
			MethodInfo post = item.GetType().GetMethod("ExecuteInternalPostPSITransaction", flags);
			if (post != null) post.Invoke(item, new object[] { new object[0] });
			Host.Documents(Solution).SaveAll();
		}

		/// <summary>
		/// A quick fix's work once the licence check has passed: ExecuteImpl in a PSI transaction, then PostExecuteImpl. An item
		/// of a fix with several items is first chosen on its fix, as executing the item does.
		/// </summary>
		private void RunFixBehindLicenceCheck(IBulbItem item, ITextControl control) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
			object fix = item;
			if (!(item is JetBrains.ReSharper.Intentions.QuickFixBase)) {
				fix = item.GetType().GetFields(flags).Select(f => f.GetValue(item)).First(v => v is JetBrains.ReSharper.Intentions.QuickFixBase);
				fix.GetType().GetFields(flags).First(f => f.FieldType == item.GetType()).SetValue(fix, item);
			}
			PsiManager.GetInstance(Solution).DoTransaction(args => fix.GetType().GetMethod("ExecuteImpl", flags).Invoke(fix, new object[] { Solution, control }));
			fix.GetType().GetMethod("PostExecuteImpl", flags).Invoke(fix, new object[] { Solution, control });
			Host.Documents(Solution).SaveAll();
		}

		public static string Printed(Action action) {
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try { action(); } finally { Console.SetOut(console); }
			return output.ToString();
		}

		/// <summary>Saves the components' settings as the host does at exit; returns the settings file's text.</summary>
		public string SavedSettings() {
			container.SaveSettings();
			return File.ReadAllText(Directory.GetFiles(files.Settings, "*.xml", SearchOption.AllDirectories).Single());
		}

		public string Line(string relativePath, int line) { return files.Read(relativePath).Split('\n')[line - 1].Trim(); }

		public string Read(string relativePath) { return files.Read(relativePath); }

		/// <summary>Replaces text in the file on disk and reloads its document, as an edit outside the editor is taken in; returns the file.</summary>
		public ProjectFile Replace(string relativePath, string oldText, string newText) {
			ProjectFile file = Solution.FindFile(Path.Combine(Solution.Folder, relativePath));
			File.WriteAllText(file.Location.FullPath, Read(relativePath).Replace(oldText, newText));
			Host.Documents(Solution).Reload(file);
			return file;
		}

		public void Dispose() {
			container.Shutdown();
			files.Dispose();
		}
	}
}
