// The host program: what a command changed in the solution's files, printed as the lines that differ.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

public static class Changes
{
  public static Dictionary<string, string> Snapshot(Solution solution)
  {
    return solution.AllFiles.Where(f => File.Exists(f.Location.FullPath)).ToDictionary(f => f.Location.FullPath, f => File.ReadAllText(f.Location.FullPath));
  }

  /// <summary>Saves the documents, then prints each changed file with its removed (-) and added (+) lines.</summary>
  public static void Print(Solution solution, Dictionary<string, string> before)
  {
    Host.Documents(solution).SaveAll();
    foreach (ProjectFile file in solution.AllFiles)
    {
      string path = file.Location.FullPath;
      string old;
      before.TryGetValue(path, out old);
      string now = File.Exists(path) ? File.ReadAllText(path) : null;
      if (old == now) continue;
      Console.WriteLine("[changed] {0}", file.Location.ConvertToRelativePath(new JetBrains.Util.FileSystemPath(solution.Folder)));
      string[] a = (old ?? string.Empty).Replace("\r\n", "\n").Split('\n');
      string[] b = (now ?? string.Empty).Replace("\r\n", "\n").Split('\n');
      int prefix = 0;
      while (prefix < a.Length && prefix < b.Length && a[prefix] == b[prefix]) prefix++;
      int suffix = 0;
      while (suffix < a.Length - prefix && suffix < b.Length - prefix && a[a.Length - 1 - suffix] == b[b.Length - 1 - suffix]) suffix++;
      for (int i = prefix; i < a.Length - suffix; i++) Console.WriteLine("- {0}", a[i]);
      for (int i = prefix; i < b.Length - suffix; i++) Console.WriteLine("+ {0}", b[i]);
    }
  }
}
