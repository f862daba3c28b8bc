/*
 * Factory override whose Create returns a new SafeResXFileProvider for the given project on every
 * call.
 */
using JetBrains.ProjectModel;

namespace SydeLor.RGreatEx.Resources.Microsoft.SafeResx
{
    public class SafeResXFileProviderFactory : ResXFileProviderFactory
    {
        public override ResourceProvider Create(IProject project)
        {
            return new SafeResXFileProvider(project);
        }
    }
}
