/*
 * Abstract factory that builds a ResourceProvider for a given project.
 */
using JetBrains.ProjectModel;

namespace SydeLor.RGreatEx.Resources
{
  public abstract class ResourceProviderFactory
  {
    #region Methods

    public abstract ResourceProvider Create(IProject project);
    #endregion
  }
}
