/*
 * Abstract factory whose subclasses build a non-null ResourceProvider for a given project.
 */
using SydeLor.Annotations;
using JetBrains.ProjectModel;

namespace SydeLor.RGreatEx.i18n {
  public abstract class ResourceProviderFactory {
    [NotNull]
    public abstract ResourceProvider Create([NotNull]IProject project);
  }
}
