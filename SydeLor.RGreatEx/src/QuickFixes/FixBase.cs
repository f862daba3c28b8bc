/*
 * Base for quick fixes: the sealed ExecuteEx and PostExecute check the license and require a
 * non-null solution and text control before calling the overridable ExecuteImpl and
 * PostExecuteImpl, which do nothing by default.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Utils;
using JetBrains.TextControl;
using JetBrains.Application;

namespace SydeLor.RGreatEx.QuickFixes {
  public abstract class FixBase : QuickFixBase {

    /// <summary>
    /// Offers this fix as its single bulb item; subclasses may override this to offer several.
    /// </summary>
    public virtual IBulbItem[] Items {
      get { return new IBulbItem[] {this}; }
    }
    /// <summary>
    /// False both for null and for an element whose IsValid() returns false.
    /// </summary>
    protected static bool Valid(IElement element) {
      return element != null && element.IsValid();
    }

    protected sealed override void ExecuteEx(ISolution solution, ITextControl textControl) {
      if (LicenseManager.Instance.ValidateLicense()) {
        if (solution != null && textControl != null)
          ExecuteImpl(solution, textControl);
      }
    }

    protected sealed override void PostExecute(ISolution solution, ITextControl textControl) {
      if (LicenseManager.Instance.ValidateLicense()) {
        if (solution != null && textControl != null)
          PostExecuteImpl(solution, textControl);
      }
    }

    protected virtual void ExecuteImpl(ISolution solution, ITextControl textControl) {
    }

    protected virtual void PostExecuteImpl(ISolution solution, ITextControl textControl) {
    }
  }
}
