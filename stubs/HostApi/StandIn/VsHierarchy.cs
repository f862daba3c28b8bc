// Stand-in for the host: the Visual Studio side of a project item (IVsHierarchy → EnvDTE.ProjectItem →
// VSLangProj.VSProjectItem): its CustomTool property from the project file, and running its custom tool.
using System;
using System.Collections.Generic;
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;

namespace StandIn
{
  public class VsHierarchy : IVsHierarchy
  {
    private readonly ProjectFile file;

    public VsHierarchy(ProjectFile file) { this.file = file; }

    /// <summary>Runs the file's custom tool; the host sets how (see CustomTools).</summary>
    public static Action<ProjectFile> CustomToolRunner = CustomTools.Run;

    public int GetProperty(uint itemid, int propid, out object pvar)
    {
      pvar = propid == (int) __VSHPROPID.VSHPROPID_ExtObject ? new DteItem(file) : null;
      return 0;
    }

    private class DteItem : EnvDTE.ProjectItem, Properties, VSLangProj.VSProjectItem
    {
      private readonly ProjectFile file;
      public DteItem(ProjectFile file) { this.file = file; }
      public Properties Properties { get { return this; } }
      public object Object { get { return this; } }
      public void RunCustomTool() { CustomToolRunner(file); }

      public EnvDTE.Property Item(object index)
      {
        switch (Convert.ToString(index))
        {
          case "CustomTool": return new Value(() => file.CustomTool ?? string.Empty);
          case "CustomToolNamespace": return new Value(() => file.CustomToolNamespace ?? string.Empty);
          default: throw new ArgumentException("Unknown property " + index);
        }
      }
    }

    private class Value : EnvDTE.Property
    {
      private readonly Func<object> get;
      public Value(Func<object> get) { this.get = get; }
      object EnvDTE.Property.Value { get { return get(); } set { throw new NotSupportedException(); } }
    }
  }
}
