// The host program (stand-in for the IDE): loads a solution and the plug-in, starts the plug-in's components and runs
// one host command, printing what the host would show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JetBrains.ProjectModel;
using JetBrains.TextControl;
using JetBrains.UI.Shell;
using StandIn;

public static class Program
{
  private const string Usage =
    "usage: mono Host.exe [--settings DIR] [--batch] <solution or folder> <command> [arguments]\n" +
    "  options [--set [page title/]control=value ...] [--click button [--dialog control=value|button ...]]   the options dialog\n" +
    "      with the plug-in's pages; OK saves the pages set; a dialog a click opens is printed, given the --dialog values and\n" +
    "      closed by the --dialog button\n" +
    "  daemon <file>                                     the file's highlightings: line:col-line:col severity id tooltip\n" +
    "  bulbs <file>:<line>:<col>[-<line>:<col>]          the context actions (and quick fixes) offered there\n" +
    "  run <file>:<line>:<col>[-<line>:<col>] <text>     execute the one with that text; print the changed files\n" +
    "  action <action id> <file>:<line>:<col>[-<line>:<col>]   run an action (Move, Rename, the plug-in's) there\n" +
    "  wait [seconds]                                    stay open (the components running) for a while\n" +
    "  tool <file>                                       run the file's custom tool (its Generator) as Visual Studio does\n" +
    "  (run and action take [--set control=value ...]: values for the wizard pages' controls)";

  public static int Main(string[] args)
  {
    var arguments = new List<string>(args);
    string settings = Option(arguments, "--settings");
    if (settings != null) Environment.SetEnvironmentVariable("HOST_SETTINGS_DIR", Path.GetFullPath(settings));
    bool batch = arguments.Remove("--batch");
    if (arguments.Count < 2)
    {
      Console.Error.WriteLine(Usage);
      return 2;
    }

    // The host's network settings: the licence check's packets and web requests stay on this machine unless set.
    Default("SYDELOR_LICENSE_ADDRESS", "127.0.0.1");
    Default("http_proxy", "http://127.0.0.1:8799/");
    WindowUtil.BatchMode = batch || string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY"));

    Solution solution = Host.OpenSolution(arguments[0]);
    Container container = Container.Start(Container.PlugInAssemblies(AppDomain.CurrentDomain.BaseDirectory));
    container.OpenSolution(solution);
    Console.WriteLine("[host] solution {0}: {1}", solution.Name, string.Join(", ", solution.Projects.Select(p => p.Name + " (" + p.ProjectKind + ")").ToArray()));

    string set;
    while (arguments[1] != "options" && (set = Option(arguments, "--set")) != null)
      WorkflowRunner.Values.Add(new KeyValuePair<string, string>(set.Substring(0, set.IndexOf('=')), set.Substring(set.IndexOf('=') + 1)));

    int result;
    switch (arguments[1])
    {
      case "action":
      {
        if (arguments.Count < 4) { Console.Error.WriteLine(Usage); return 2; }
        var action = JetBrains.ActionManagement.ActionManager.Instance.GetAction(arguments[2]);
        if (action == null) { Console.Error.WriteLine("no action {0}", arguments[2]); return 1; }
        ITextControl textControl = Position.Open(solution, arguments[3]);
        var files = Changes.Snapshot(solution);
        var context = ActionContext.Create(solution, textControl);
        Console.WriteLine("[action] {0}{1}", action.Id, action.Update(context) ? string.Empty : " (not available here)");
        action.Execute(context);
        Changes.Print(solution, files);
        result = 0;
        break;
      }
      case "tool":
      {
        if (arguments.Count < 3) { Console.Error.WriteLine(Usage); return 2; }
        ProjectFile resx = solution.FindFile(Path.Combine(solution.Folder, arguments[2]));
        if (resx == null) { Console.Error.WriteLine("no file {0} in the solution", arguments[2]); return 1; }
        CustomTools.Run(resx);
        result = 0;
        break;
      }
      case "options":
        result = Options(container, solution, arguments.Skip(2).ToList());
        break;
      case "wait":
        // The host stays open (its components running) for the seconds given.
        System.Threading.Thread.Sleep(TimeSpan.FromSeconds(double.Parse(arguments.Count > 2 ? arguments[2] : "5", System.Globalization.CultureInfo.InvariantCulture)));
        result = 0;
        break;
      case "daemon":
        if (arguments.Count < 3) { Console.Error.WriteLine(Usage); return 2; }
        ProjectFile file = solution.FindFile(Path.Combine(solution.Folder, arguments[2]));
        if (file == null) { Console.Error.WriteLine("no file {0} in the solution", arguments[2]); return 1; }
        foreach (var info in DaemonRunner.Run(container, solution, file)) Console.WriteLine(DaemonRunner.Describe(info));
        result = 0;
        break;
      case "bulbs":
      case "run":
        if (arguments.Count < (arguments[1] == "run" ? 4 : 3)) { Console.Error.WriteLine(Usage); return 2; }
        var control = Position.Open(solution, arguments[2]);
        var bulbs = BulbRunner.Bulbs(container, solution, control);
        if (arguments[1] == "bulbs")
        {
          foreach (var bulb in bulbs) Console.WriteLine("[bulb] {0}", bulb.Text);
          result = 0;
          break;
        }
        var item = bulbs.FirstOrDefault(b => b.Text == arguments[3]);
        if (item == null)
        {
          Console.Error.WriteLine("no bulb \"{0}\" there; offered: {1}", arguments[3], string.Join(" | ", bulbs.Select(b => b.Text).ToArray()));
          return 1;
        }
        Console.WriteLine("[run] {0}", item.Text);
        var before = Changes.Snapshot(solution);
        item.Execute(solution, control);
        Changes.Print(solution, before);
        result = 0;
        break;
      default:
        Console.Error.WriteLine(Usage);
        return 2;
    }

    Host.Documents(solution).SaveAll();
    container.SaveSettings();
    container.Shutdown();
    return result;
  }

  private static int Options(Container container, Solution solution, List<string> arguments)
  {
    using (var dialog = new OptionsDialog(container.OptionsPages, solution))
    {
      if (!WindowUtil.BatchMode)
        return dialog.ShowDialog() == DialogResult.OK ? 0 : 1;
      string set;
      bool changed = false;
      while ((set = Option(arguments, "--set")) != null)
      {
        int equals = set.IndexOf('=');
        if (!dialog.SetValue(set.Substring(0, equals), set.Substring(equals + 1)))
        {
          Console.Error.WriteLine("no control named {0}", set.Substring(0, equals));
          return 1;
        }
        changed = true;
      }
      string button;
      var dialogValues = new List<string>();
      while ((set = Option(arguments, "--dialog")) != null) dialogValues.Add(set);
      while ((button = Option(arguments, "--click")) != null)
      {
        Console.WriteLine("[options] click {0}", button);
        using (DialogWatcher.Answer(dialogValues))
          if (!dialog.Click(button))
          {
            Console.Error.WriteLine("no button named {0}", button);
            return 1;
          }
      }
      dialog.Print();
      if (changed)
        Console.WriteLine(dialog.PressOk() ? "[options] OK" : "[options] a page refused the values");
      return 0;
    }
  }

  private static string Option(List<string> arguments, string name)
  {
    int index = arguments.IndexOf(name);
    if (index < 0 || index + 1 >= arguments.Count) return null;
    string value = arguments[index + 1];
    arguments.RemoveRange(index, 2);
    return value;
  }

  private static void Default(string variable, string value)
  {
    if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(variable))) Environment.SetEnvironmentVariable(variable, value);
  }
}
