/*
 * Quick fix offered on a localizable string highlighting that launches the move-string-to-resource
 * refactoring. Availability depends only on whether the string's element is still valid. The base
 * class's execute step does nothing here. The refactoring workflow is built and run in the
 * post-execute step, inside a write lock.
 */
using System.Collections;
using JetBrains.ActionManagement;
using JetBrains.Application;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.TextControl;
using JetBrains.Util;
using SydeLor.RGreatEx.Refactoring.MoveStringToResource;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services;
using SydeLor.RGreatEx.Stages.Highlightings;

namespace SydeLor.RGreatEx.QuickFixes
{
  internal class MoveStringToResourceFix : FixBase
  {
    private readonly ILocalizableString localizableString;

    public MoveStringToResourceFix(ILocalizableString localizableString)
    { 
      this.localizableString = localizableString;
    }

    protected override bool IsValid
    {
      // Validity follows the highlighted element, so the fix disappears once that element is no
      // longer valid.
      get { return Valid(localizableString.Element); }
    }

    protected override string GetText()
    {
      return SR.MoveStringToResource;
    }

    protected override bool IsAvailableEx()
    {
      return IsValid;
    }

    protected override void ExecuteImpl(ISolution solution, ITextControl textControl)
    {
    }

    protected override void PostExecuteImpl(ISolution solution, ITextControl textControl)
    {
      RefactoringWorkflow refactoring;
      using(WriteLockCookie.Create())
      {
        // The workflow is created and run while the write lock is held; if Initialize returns
        // false, no processor is created and nothing happens.
        refactoring = new MoveStringFromEditorWorkflow(localizableString.Element);
        if (refactoring.Initialize(null))
          new WorkflowProcessor(refactoring, solution).ExecuteAction();
      }
    }

    protected override IEnumerable AffectedElements()
    {
      // The fix touches exactly one element, the highlighted string.
      return new[] { localizableString.Element };
    }
  }
}
