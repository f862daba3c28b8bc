/*
 * Quick fix that replaces a string literal with code that reads an existing resource holding the
 * same text. IsAvailableEx fills one bulb item per usable resource accessor, and Items exposes
 * these as menu entries. Choosing an entry calls the private Execute, which stores the chosen item
 * in bulbItem before running the base execution. ExecuteImpl asks that accessor's code provider to
 * rewrite the expression and then to optimize the file's usings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Stages.Highlightings;

namespace SydeLor.RGreatEx.QuickFixes {
  /// <summary>
  /// Implements a quick fix for highlight UseResourceInsteadOfString.
  /// </summary>
  internal class UseResourceInsteadOfStringFix : FixBase {
    private readonly UseResourceInsteadOfString warning;
    /// <summary>
    /// Rebuilt by FillItems each time availability is checked.
    /// </summary>
    private readonly List<IBulbItem> bulbItems = new List<IBulbItem>();
    /// <summary>
    /// Item chosen by the user. While it is null, GetText returns an empty string and ExecuteImpl
    /// does nothing.
    /// </summary>
    private BulbItem bulbItem;
    public UseResourceInsteadOfStringFix(UseResourceInsteadOfString warning) {
      this.warning = warning;
    }

    public IExpression Expression { get { return warning.Element; } }
    public ICollection<ResourceFile> AvailableResources { get { return warning.AvailableResources; } }

    public override IBulbItem[] Items { get { return bulbItems.ToArray(); } }

    protected override bool IsValid {
      get { return Valid(Expression); }
    }

    protected override string GetText() {
      if (bulbItem != null) return bulbItem.Text;
      return String.Empty;
    }

    protected override bool IsAvailableEx() {
      using (ReadLockCookie.Create()) {
        if ((AvailableResources != null) && AvailableResources.Count > 0) FillItems();
        else return false;
      }
      // True only when FillItems found at least one accessor that can produce code.
      return bulbItems.Count > 0;
    }

    protected override void ExecuteImpl(ISolution solution, ITextControl textControl) {
      if (bulbItem != null) {
        IExpression expression;
        using (WriteLockCookie.Create()) {
          // The code provider returns the rewritten expression; a null result skips the usings
          // step.
          expression = bulbItem.ResourceAccessor.CodeProvider.UseResourceAccessor(bulbItem.ResourceAccessor, Expression);
          if (expression != null) {
            IFile file = expression.GetContainingFile();
            if (file != null)
              bulbItem.ResourceAccessor.CodeProvider.OptimizeUsings(file.ProjectFile, expression, NullProgressIndicator.Instance);
          }
        }
      }
    }

    protected override IEnumerable AffectedElements() {
      return new[] { Expression };
    }

    /// <summary>
    /// For every available resource whose keys include the literal's value, looks up accessors for
    /// each matching key from each registered resource provider. It keeps the accessors whose code
    /// provider can generate code for this expression. For example, a resource with two matching
    /// keys and two providers, each returning one accepted accessor, adds four items.
    /// </summary>
    private void FillItems() {
      bulbItems.Clear();
      if (Expression != null) {
        ResourceManager manager = ResourceManager.GetInstance(Expression.GetProject());
        PsiService service = Services.PSI.PsiService.GetInstance(Expression);
        // Strings the PSI service does not treat as localizable produce no items.
        if (service.IsLocalizebleString(Expression)) {
          string value = service.GetValueSafety(Expression);
          if (value != null)
            foreach (ResourceFile availableResource in AvailableResources) {
              ResourceFile target = availableResource;
              // Keys are searched in the listed resource, but accessors are requested for its
              // default-culture resource. When no default resource is found, the resource itself
              // is used.
              if (availableResource.IsCultureSpecific)
                target = manager.FindDefaultCultureResource(availableResource);
              if (target == null) target = availableResource;

              if (availableResource.KeysByString.ContainsKey(value)) {
                foreach (ResourceProvider provider in manager.ResourceProviders) {
                  foreach (string key in availableResource.FindStringKeys(value)) {
                    IList<ResourceAccessor> accessors = provider.GetResourceAccessors(target, key);
                    if (accessors.Count > 0) {
                      foreach (ResourceAccessor resourceAccessor in accessors) {
                        if (resourceAccessor.CodeProvider.CanGetCodeForStrings(target, Expression))
                          bulbItems.Add(new BulbItem(this, resourceAccessor));
                      }
                    }
                  }
                }
              }
            }
        }
      }
    }

    /// <summary>
    /// Entry point used by BulbItem. The choice is stored before the base execution runs, so the
    /// overridden GetText and ExecuteImpl see it.
    /// </summary>
    private void Execute(ISolution solution, ITextControl textControl, BulbItem bulb) {
      bulbItem = bulb;
      base.Execute(solution, textControl);
    }

    #region BulbItem: IBulbItem implementation
    internal class BulbItem: IBulbItem {
      private readonly UseResourceInsteadOfStringFix quickFix;
      private readonly ResourceAccessor resourceAccessor;
      private readonly string text_;
      public BulbItem(UseResourceInsteadOfStringFix quickFix, ResourceAccessor resourceAccessor) {
        if (quickFix == null) throw new ArgumentNullException("quickFix");
        this.quickFix = quickFix;
        this.resourceAccessor = resourceAccessor;

        // The caption defaults to the accessor's ToString. An accessor that is a declared element
        // is shown by its qualified name in the expression's language.
        text_ = SR.ReplaceByFormat(resourceAccessor.Accessor.ToString());
        if (resourceAccessor.Accessor is IDeclaredElement)
        {
          IDeclaredElement element = (IDeclaredElement)resourceAccessor.Accessor;
          text_ = SR.ReplaceByFormat(DeclaredElementPresenter.Format(quickFix.Expression.Language, DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER, element));
        }
      }

      public ResourceAccessor ResourceAccessor { get { return resourceAccessor; } }

      public void Execute(ISolution solution, ITextControl textControl) {
        quickFix.Execute(solution, textControl, this);
      }

      public string Text { get { return text_; } }
    }
    #endregion
  }
}
