/*
 * Context action that offers to replace a selected C# string literal with an existing resource
 * accessor whose value equals the literal. IsAvailable takes the resource-file set that
 * ContextActionsDataBuilder put in the cache. IsAvailableInternal then finds the literal under the
 * selection, and FillItems builds one bulb item per accessor, per matching key, per resource file.
 * Items simply returns what the last availability check built. Running the action only shows a
 * message that the feature is not available in the light version.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Daemon;
using JetBrains.ReSharper.Daemon.ContextActions;
using JetBrains.ReSharper.Daemon.CSharp.ContextActions.Util;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.CSharp.Tree;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.TextControl;
using JetBrains.Shell;
using JetBrains.UI.Shell;
using JetBrains.Util;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.ContextActions;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SR = SydeLor.RGreatEx.Common.SR;
using SydeLor.RGreatEx.Utils.Services;

namespace SydeLor.RGreatEx.CSharp.ContextActions
{
  [ContextAction(Group = "C#", Name = "Use resource instead of string", Description = "Replaces string by resource typed accessor.", Priority = 10)]
  internal class UseResourceInsteadOfString : CSharpContextActionBase
  {
    /// <summary>
    /// Set on each availability check; it is null when no literal is selected.
    /// </summary>
    private ILiteralExpression stringLiteral;
    private HashSet<ResourceFile> resourceFiles_;

    private readonly List<IBulbItem> bulbItems_ = new List<IBulbItem>();

    public UseResourceInsteadOfString(ISolution solution, ITextControl textControl) 
      : base(solution, textControl)
    {
    }

    public override IBulbItem[] Items
    {
      get { return bulbItems_.ToArray(); }
    }

    public override bool IsAvailable(IUserDataHolder cache)
    {
      // Stored for IsAvailableInternal. If the builder did not run, this is null and the action
      // reports itself unavailable.
      resourceFiles_ = cache.GetData(ContextActionsDataBuilder.RESOURCE_FILES);
      return base.IsAvailable(cache);
    }

    protected override bool IsAvailableInternal()
    {
      // A read lock is held while the PSI tree is read and the items are built.
      using (ReadLockCookie.Create())
      {
        if(resourceFiles_ == null)
          return false;
        stringLiteral = Provider.GetSelectedElement<ILiteralExpression>(true, true);
        FillItems();
      }
      return bulbItems_.Count > 0;
    }

    private void FillItems()
    {
      // Cleared first so items from an earlier selection never remain.
      bulbItems_.Clear();
      if (stringLiteral != null)
      {
        var resourceManager = ResourceManager.GetInstance(Provider.Project);
        var stringLiteralService = StringLiteralService.GetInstance(stringLiteral);
        if (stringLiteralService.IsLocalizebleString(stringLiteral))
        {
          // A literal whose value cannot be read adds no items.
          var value = stringLiteralService.GetValueSafety(stringLiteral);
          if (value != null)
          {
            foreach (var resourceFile in resourceFiles_)
            {
              var codeProvider = resourceManager.GetCodeProvider(resourceFile);
              // A file is used only when its code provider accepts this literal and the file holds
              // the exact string. For example, two keys holding "OK", each with one accessor, give
              // two items.
              if (codeProvider.CanGetCodeForStrings(resourceFile, stringLiteral) &&
                  resourceFile.KeysByString.ContainsKey(value))
              {
                foreach (var key in codeProvider.ResourceProvider.FindStringKeys(resourceFile, value))
                {
                  foreach (var accessor in codeProvider.GetResourceAccessors(resourceFile, key))
                    bulbItems_.Add(
                      new ReplaceByExpressionInsteadOfString(this, accessor.Accessor, codeProvider));
                }
              }
            }
          }
        }
      }
    }

    protected override void ExecuteInternal(params object[] param)
    {
      // In this build, running the action only shows a notice and changes no code.
      WindowUtil.ShowMessageBox(SR.IsNotAvailableInTheLightVersion, "RGreatEx Light", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
  }

  /// <summary>
  /// Bulb item for one replacement. Its menu text is fixed when it is built, and running it passes
  /// the accessor and provider back to the owning context action.
  /// </summary>
  internal class ReplaceByExpressionInsteadOfString : IBulbItem
  {
    private readonly JetBrains.ReSharper.Intentions.Legacy.ContextActionBase contextAction_;
    private readonly object typedAccess_;
    private readonly ResourceCodeProvider resourceCodeProvider_;
    private readonly string text_;

    public ReplaceByExpressionInsteadOfString(JetBrains.ReSharper.Intentions.Legacy.ContextActionBase contextAction, object typedAccess, 
      ResourceCodeProvider resourceCodeProvider)
    {
      Assertion.IsNotNull(contextAction, "contextAction");
      Assertion.IsNotNull(typedAccess, "typedAccess");
      contextAction_ = contextAction;
      typedAccess_ = typedAccess;
      resourceCodeProvider_ = resourceCodeProvider;
      // A declaration is shown by its qualified name in the provider's language. Any other
      // accessor is shown through its string conversion.
      if (typedAccess is IDeclaration)
      {
        var presenterStyle = DeclaredElementPresenter.KIND_QUALIFIED_NAME_PRESENTER;
        var psiLanguageType = resourceCodeProvider.ResourceProvider.PsiLanguageType;
        text_ =
          SR.ReplaceByFormat(
            DeclaredElementPresenter.Format(
              psiLanguageType, presenterStyle, ((IDeclaration)typedAccess_).DeclaredElement));
      }
      else
        text_ = SR.ReplaceByFormat(Convert.ToString(typedAccess));
    }

    public void Execute(ISolution solution, ITextControl textControl)
    {
      // The item's own text is passed along with the accessor so the context action knows which
      // choice was picked.
      contextAction_.Execute(solution, textControl, Text, typedAccess_, resourceCodeProvider_);
    }

    public string Text
    {
      get { return text_; }
    }
  }
}
