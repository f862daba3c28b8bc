/*
 * Base class for C# context actions built on OneItemContextActionBase; it changes nothing but
 * execution, which is gated on LicenseManager.
 */
using JetBrains.Application;
using JetBrains.Util;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions;
using JetBrains.ReSharper.Intentions.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi.CSharp;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;

using SydeLor.RGreatEx.Components;

namespace SydeLor.RGreatEx.CSharp.ContextActions {
  internal abstract class OneItemContextAction : OneItemContextActionBase {
    protected OneItemContextAction(ICSharpContextActionDataProvider provider)
      : base(provider) {
    }

    /// <summary>
    /// Forwards the parameters to the base only when ValidateLicense returns true; otherwise the
    /// action silently does nothing.
    /// </summary>
    protected override void ExecuteInternal(params object[] param) {
      if (LicenseManager.Instance.ValidateLicense())
        base.ExecuteInternal(param);
    }
  }
}
