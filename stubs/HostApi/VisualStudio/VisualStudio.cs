// Stand-in for the Visual Studio API the plug-in names (Microsoft.VisualStudio.Shell.Interop, EnvDTE, VSLangProj),
// written from the plug-in's calls only.
namespace Microsoft.VisualStudio.Shell.Interop
{
  public interface IVsHierarchy
  {
    int GetProperty(uint itemid, int propid, out object pvar);
  }

  public enum __VSHPROPID
  {
    VSHPROPID_ExtObject = -2027
  }
}

namespace EnvDTE
{
  public interface ProjectItem
  {
    Properties Properties { get; }
    object Object { get; }
  }

  public interface Properties
  {
    Property Item(object index);
  }

  public interface Property
  {
    object Value { get; set; }
  }
}

namespace VSLangProj
{
  public interface VSProjectItem
  {
    void RunCustomTool();
  }
}
