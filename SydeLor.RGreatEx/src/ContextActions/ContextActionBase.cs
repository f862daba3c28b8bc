/*
 * Common base for context actions: the constructor resolves a per-language ContextActionService
 * for the provider, which then drives availability and deparenthesizing. IsAvailable is sealed, so
 * subclasses supply only IsAvailableInternal.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;

using SydeLor.RGreatEx.Options;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Services;

namespace SydeLor.RGreatEx.ContextActions {
  public abstract class ContextActionBase : JetBrains.ReSharper.Intentions.Legacy.ContextActionBase {
    readonly ContextActionService service;

    protected ContextActionBase(IContextActionDataProvider provider)
      : base(provider) {
      service = ContextActionService.GetInstance(provider);
    }

    protected IContextActionDataProvider Provider {
      get { return myProvider; }
    }

    public ContextActionService Service {
      get { return service; }
    }

    /// <summary>
    /// Yields null when the unwrapped expression is not a T, so callers must check the result.
    /// </summary>
    protected T Deparenthesize<T>(IExpression e) where T : class, IExpression {
      return Service.Deparenthesize(e) as T;
    }
    
    public sealed override bool IsAvailable(JetBrains.Util.IUserDataHolder cache) {
      // Short-circuit order matters: IsAvailableInternal runs only once the service, provider,
      // project file and PSI file all pass.
      return service.IsAvailable() && Provider != null && Provider.ProjectFile != null && Provider.PsiFile != null && IsAvailableInternal();
    }

    protected override object[] ExecuteBeforeTransaction(object[] data, out bool needContinue) {
      // On failure, sets needContinue to false and returns an empty array without calling the
      // base.
      if (SydeLor.RGreatEx.Components.LicenseManager.Instance.ValidateLicense())
        return base.ExecuteBeforeTransaction(data, out needContinue);

      needContinue = false;
      return JetBrains.Util.EmptyArray<object>.Instance;
    }
  }
}
