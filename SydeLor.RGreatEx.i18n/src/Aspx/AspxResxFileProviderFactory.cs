/*
 * Supplies the .resx resource provider for ASP.NET web projects and the null provider for all
 * other projects.
 */
using JetBrains.ProjectModel;

using SydeLor.RGreatEx.i18n.XmlResource.Aspx;

namespace SydeLor.RGreatEx.i18n.Aspx {
  public class AspxResxFileProviderFactory : ResourceProviderFactory {
    public override ResourceProvider Create(IProject project) {
      // Non-web projects get the shared ResourceProvider.Null instead of an ASP.NET provider, so
      // callers never receive null here.
      return AspxResxFileProvider.CheckProjectIsWeb(project) ? new AspxResxFileProvider(project) : ResourceProvider.Null;
    }
  }
}
