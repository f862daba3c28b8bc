/*
 * Creates a new ResXFileProvider for each project it is given.
 */
using JetBrains.ProjectModel;

namespace SydeLor.RGreatEx.Resources.Microsoft
{
  public class ResXFileProviderFactory: ResourceProviderFactory
  {
    public override ResourceProvider Create(IProject project)
    {
      return new ResXFileProvider(project);
    }
  }
}
