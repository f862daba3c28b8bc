// Stand-in for the host: Visual Studio's single-file generators (custom tools) of .resx files. RunCustomTool runs the
// generator named in the item's Generator metadata and writes its LastGenOutput file beside the .resx.
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources.Tools;
using JetBrains.ProjectModel;

namespace StandIn
{
  public static class CustomTools
  {
    /// <summary>A generator: (.resx path, class name, code namespace, resources namespace, code provider) → the class's code.</summary>
    public delegate CodeCompileUnit Generator(string resxFile, string className, string codeNamespace, string resourcesNamespace, CodeDomProvider provider);

    /// <summary>
    /// The generators by tool name, as Visual Studio's registry knows them: the framework's two, and the plug-in's
    /// SharedSafeResx (a public class) and PrivateSafeResx (an internal one), registered for its ResxGenerator.
    /// </summary>
    public static readonly Dictionary<string, Generator> Generators = new Dictionary<string, Generator>(StringComparer.OrdinalIgnoreCase)
    {
      { "ResXFileCodeGenerator", (resx, name, ns, resourcesNs, provider) => Framework(resx, name, ns, resourcesNs, provider, true) },
      { "PublicResXFileCodeGenerator", (resx, name, ns, resourcesNs, provider) => Framework(resx, name, ns, resourcesNs, provider, false) },
      { "SharedSafeResx", (resx, name, ns, resourcesNs, provider) => PlugIn(resx, name, ns, resourcesNs, provider, true) },
      { "PrivateSafeResx", (resx, name, ns, resourcesNs, provider) => PlugIn(resx, name, ns, resourcesNs, provider, false) },
    };

    private static CodeCompileUnit Framework(string resx, string name, string ns, string resourcesNs, CodeDomProvider provider, bool internalClass)
    {
      string[] unmatchable;
      return StronglyTypedResourceBuilder.Create(resx, name, ns, resourcesNs, provider, internalClass, out unmatchable);
    }

    private static CodeCompileUnit PlugIn(string resx, string name, string ns, string resourcesNs, CodeDomProvider provider, bool isPublic)
    {
      Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("SydeLor.RGreatEx.Resources.ResxGenerator")).First(t => t != null);
      object generator = Activator.CreateInstance(type, provider);
      return (CodeCompileUnit) type.GetMethod("Generate", new[] { typeof (string), typeof (string), typeof (string), typeof (bool), typeof (string) })
        .Invoke(generator, new object[] { resx, name, ns, isPublic, resourcesNs });
    }

    /// <summary>Runs the file's custom tool on the .resx as its document holds it; the output file is written and read again.</summary>
    public static void Run(ProjectFile file)
    {
      Generator generator;
      if (string.IsNullOrEmpty(file.CustomTool) || !Generators.TryGetValue(file.CustomTool, out generator))
        throw new InvalidOperationException("No custom tool named \"" + file.CustomTool + "\"");

      var project = (Project) file.GetProject();
      StandInDocumentManager documents = Host.Documents(project.Solution);
      documents.SaveDocument(documents.GetDocument(file));
      CodeDomProvider provider = CodeDomProvider.CreateProvider(project.Language == ProjectFileType.VBASIC ? "VisualBasic" : "CSharp");

      // Resources are embedded under the root namespace and the folders (C#) or the root namespace alone (VB, whose code
      // is in the root namespace already).
      string folders = string.Join(".", Folders(file).ToArray());
      string resourcesNamespace = string.Join(".", new[] { project.RootNamespace, project.Language == ProjectFileType.VBASIC ? null : folders }.Where(s => !string.IsNullOrEmpty(s)).ToArray());
      string codeNamespace = !string.IsNullOrEmpty(file.CustomToolNamespace) ? file.CustomToolNamespace : project.Language == ProjectFileType.VBASIC ? string.Empty : resourcesNamespace;
      string className = Path.GetFileNameWithoutExtension(file.Name);
      CodeCompileUnit unit = generator(file.Location.FullPath, className, codeNamespace, resourcesNamespace, provider);

      string output = !string.IsNullOrEmpty(file.CustomToolOutput) ? file.CustomToolOutput : className + ".Designer." + provider.FileExtension;
      string outputPath = Path.Combine(Path.GetDirectoryName(file.Location.FullPath), output);
      using (var writer = new StreamWriter(outputPath, false, new System.Text.UTF8Encoding(true)))
        provider.GenerateCodeFromCompileUnit(unit, writer, new CodeGeneratorOptions());

      ProjectFile generated = file.Parent.Items.OfType<ProjectFile>().FirstOrDefault(f => string.Equals(f.Name, output, StringComparison.OrdinalIgnoreCase));
      if (generated == null)
      {
        generated = new ProjectFile(output, outputPath, file.Parent) { BuildAction = BuildAction.COMPILE, DependentUpon = file.Name, AutoGen = true };
        file.Parent.Items.Add(generated);
      }
      file.CustomToolOutput = output;
      documents.Reload(generated);
      Console.WriteLine("[custom tool] {0}: {1} -> {2}", file.CustomTool, file.Name, output);
    }

    private static IEnumerable<string> Folders(ProjectItem item)
    {
      var folders = new List<string>();
      for (ProjectFolder folder = item.Parent; folder != null && !(folder is Project); folder = folder.Parent) folders.Insert(0, folder.Name);
      return folders;
    }
  }
}
