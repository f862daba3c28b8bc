/*
 * Adds nothing to ResourceCodeProvider beyond a protected constructor that passes the resource
 * provider on.
 */
using JetBrains.ReSharper.Psi;

namespace SydeLor.RGreatEx.Resources.Microsoft.AspNet
{
  public abstract class AspNetResourceCodeProvider : ResourceCodeProvider
  {
    protected AspNetResourceCodeProvider(ResourceProvider resourceProvider) : base(resourceProvider)
    {
    }
  }
}
