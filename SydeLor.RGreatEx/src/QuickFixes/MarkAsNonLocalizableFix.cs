/*
 * Quick fix that adds the member a string argument belongs to into the solution's non-localizable
 * list. IsAvailableEx resolves the member through PsiService and builds the menu text that GetText
 * later returns. ExecuteImpl resolves the member again under a read lock, records it with
 * LocalizableManager and then calls RefreshHighlightings.
 */
using System.Collections;
using System.Diagnostics;
using JetBrains.Application;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Feature.Services.Bulbs;
using JetBrains.ReSharper.Intentions;
using JetBrains.ReSharper.Psi.Tree;
using System.Collections.Generic;
using JetBrains.TextControl;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Stages;
using SydeLor.RGreatEx.Stages.Highlightings;
using SydeLor.RGreatEx.Utils;
using JetBrains.Util;

namespace SydeLor.RGreatEx.QuickFixes {
  class MarkAsNonLocalizableFix : FixBase {
    private readonly ILocalizableString localizableString;
    /// <summary>
    /// Set only by IsAvailableEx when it returns true; null until then.
    /// </summary>
    private string text;

    public MarkAsNonLocalizableFix(ILocalizableString localizableString) {
      this.localizableString = localizableString;
    }

    public IExpression Element {
      get { return localizableString.Element; }
    }

    protected override bool IsValid {
      get { return Valid(localizableString.Element); }
    }

    protected override string GetText() {
      return text;
    }

    protected override bool IsAvailableEx() {
      PsiService service = PsiService.GetInstance(Element);

      Pair<string, MemberInfo> type;

      // Only string expressions passed as an argument qualify; GetNonLocalizableMemberInfo yields
      // a string and a MemberInfo, both needed below.
      if (service.IsString(Element) && service.GetArgument(Element) != null) {
        type = service.GetNonLocalizableMemberInfo(Element, true);

        LocalizableManager manager = LocalizableManager.GetInstanse(Element.GetProject().GetSolution());
        // No fix is offered for a missing MemberInfo, an empty string or a member the manager
        // skips.
        if (type.Second != null && !string.IsNullOrEmpty(type.First) && !manager.IsSkipped(type.Second)) {
          string doNotLocText = service.PrintMember(type.Second, type.First);

          // A member already marked non-localizable gets no fix, so the list never receives a
          // duplicate from here.
          if (!manager.IsNonLocalizable(type.Second)) {
            text = SR.MarkAsNonLocalizableFormat(doNotLocText);
            return true;
          }
        }
      }
      return false;
    }

    protected override void ExecuteImpl(ISolution solution, ITextControl textControl) {
      Debug.Assert(solution != null, "solution != null");
      Debug.Assert(textControl != null, "textControl != null");
      using (ReadLockCookie.Create()) {
        PsiService service = PsiService.GetInstance(Element);
        Pair<string, MemberInfo> pair = service.GetNonLocalizableMemberInfo(Element, true);

        if (pair.Second != null) {
          LocalizableManager manager = LocalizableManager.GetInstanse(solution);

          // Checked again because the member may have been marked between the availability check
          // and execution.
          if (!manager.IsNonLocalizable(pair.Second)) {
            manager.AddNonLocalizableElementInfo(pair.Second);

            PsiUtil.RefreshHighlightings();
          }
        }
      }
    }

    protected override IEnumerable AffectedElements() {
      return new IElement[] {localizableString.Element};
    }
  }
}
