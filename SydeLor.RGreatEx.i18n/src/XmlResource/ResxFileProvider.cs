using System;
using System.Collections.Generic;
using SydeLor.Annotations;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.Navigation;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Psi.Xml.Tree;
using SydeLor.RGreatEx.Services.Visitors;
using SydeLor.RGreatEx.Utils;
using SydeLor.RGreatEx.Utils.Xml;
using JetBrains.Application;

using XmlPsiUtil = SydeLor.RGreatEx.Utils.Xml.XmlPsiUtil;
namespace SydeLor.RGreatEx.i18n.XmlResource {
  /// <summary>
  /// The resource provider handles resource accessors of all types handled in 
  /// the project.
  /// </summary>
  /// <remarks>
  /// The provider contains a number of methods that can be used to handle 
  /// resource accessors in the project.
  /// <para>
  /// The provider can for instance be used to acquire a list of all resource 
  /// files in the project. The provider can also be used to acquire a resource 
  /// handle, rename resource keys, etc.
  /// </para> 
  /// <para> 
  /// Finally the provider can be used to add new strings to the resource file.
  /// </para>
  /// </remarks>
  public class ResxFileProvider : ResourceProvider {
    public ResxFileProvider([NotNull]IProject project)
      : base(project) {
      if (project == null)
        throw new ArgumentNullException("project");
      // Registration order sets the lookup priority: the strongly typed providers are asked before
      // the plain resx provider.
      AddCodeProvider(new ResxStronglyTypedCodeProvider(this));
      AddCodeProvider(new SafeResx.SafeResxResourceCodeProvider(this));
      AddCodeProvider(new ResxCodeProvider(this));
    }

    #region Public Methods

    [NotNull]
    public override ICollection<IProjectFile> GetAllCompiledResources([NotNull] IProject project) {
      if (project == null)
        throw new ArgumentNullException("project");

      ProjectFilesSearcher searcher = new ProjectFilesSearcher(IsSupported);
      project.Accept(searcher);
      return searcher.Files;
    }

    public override bool IsSupported([NotNull] IProjectFile file) {
      if (file == null)
        throw new ArgumentNullException("file");

      // Generated resx files are excluded even when their build action qualifies.
      if (!ResxFileUtil.IsResxFile(file) || ProjectModelUtil.IsGeneratedFile(file))
        return false;

      BuildAction buildAction = BuildActionProperty.GetBuildActionProperty(file);
      // Web projects also accept resx files built with Compile or Content, for example App_GlobalResources;
      // other projects accept only embedded resources.
      if (IsWebApplicationProperty.IsWebApplication(file.GetProject()) || file.GetProject().IsWebProject)
        return buildAction == BuildAction.COMPILE || buildAction == BuildAction.CONTENT || buildAction == BuildAction.EMBEDDED_RESOURCE;
      return buildAction == BuildAction.EMBEDDED_RESOURCE;
    }

    /// <param name="resourceFile">
    /// The resource file in which to add the string entry.
    /// </param>
    /// <param name="resourceKey">
    /// The name of the resource. The unique key of the string which may not be 
    /// null.
    /// </param>
    public override void AddStringToResxFile([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey, string value, string comment) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");

      // The single entry goes through the batch path so the file is reset in only one place.
      AddStringsToResxFile(resourceFile, new Dictionary<string, ResourceEntry>(1)
                                      { { resourceKey, new ResourceEntry(resourceKey, value, comment) } });
    }

    protected override ResourceFile CreateResourceFileImpl([NotNull] IProjectFile file) {
      if (file == null)
        throw new ArgumentNullException("file");

      return new ResxFile(file);
    }
    #endregion

    #region Navigation

    /// <param name="resourceFile">
    /// The resource file to navigate in.
    /// </param>
    /// <param name="resourceKey">
    /// The key name the navigate to.
    /// </param>
    public override void GoToResource([NotNull] ResourceFile resourceFile, [NotNull] string resourceKey) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (resourceKey == null)
        throw new ArgumentNullException("resourceKey");

      using (ReadLockCookie.Create()) {
        IXmlFile xmlFile = XmlPsiUtil.GetXmlPsi(resourceFile.ProjectFile);
        if (xmlFile != null) {
          // Navigates to the first data tag whose name attribute equals the key; when none is
          // found, nothing happens.
          foreach (IXmlTag node in XmlPsiUtil.FindNodes(xmlFile, "data", tag => XmlPsiUtil.GetAttribute(tag, "name", resourceKey) != null)) {
            NavigationManager.Navigate(node, true);
            break;
          }
        }
      }
    }


    /// <summary>
    /// Renames a value identified with the specified key name to the specified
    /// new name.
    /// </summary>
    /// <param name="oldName">
    /// The current resource resourceKey name.
    /// </param>
    /// <param name="newName">
    /// The resource resourceKey name to which oldName should be changed.
    /// </param>
    public override void RenameResourceKey([NotNull] ResourceFile resourceFile, [NotNull] string oldName, [NotNull] string newName) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      // Empty names are rejected as well as null ones, but both are reported as
      // ArgumentNullException.
      if (string.IsNullOrEmpty(oldName))
        throw new ArgumentNullException("oldName");
      if (string.IsNullOrEmpty(newName))
        throw new ArgumentNullException("newName");

      try {
        ResxFileUtil.RenameResource(resourceFile, oldName, newName);
      }
      finally {
        // Reset runs even when the edit fails, so cached keys are reread from the file and never
        // go stale.
        resourceFile.Reset();
      }
    }
    #endregion

    #region messing with the files

    /// <param name="resourceFile">
    /// The resource file in which to add the string entries.
    /// </param>
    public override void AddStringsToResxFile([NotNull] ResourceFile resourceFile, [NotNull] IDictionary<string, ResourceEntry> values) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (values == null)
        throw new ArgumentNullException("values");

      try {
        ResxFileUtil.AddStringsToResx(resourceFile, values);
      }
      finally {
        resourceFile.Reset();
      }
    }
    #endregion

    #region ChangeEntry

    public override void ChangeEntry([NotNull]ResourceFile resourceFile, [NotNull]string name, [NotNull]string value, string comment) {
      if (resourceFile == null)
        throw new ArgumentNullException("resourceFile");
      if (name == null)
        throw new ArgumentNullException("name");
      if (value == null)
        throw new ArgumentNullException("value");

      try {
        ResxFileUtil.ChangeEntry(resourceFile, name, value, comment);
      }
      finally {
        resourceFile.Reset();
      }
    }
    #endregion
  }
}
