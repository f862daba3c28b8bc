/*
 * Serves as the quick fix for three resource warnings. Each constructor copies the flagged
 * element, the resource entry and the source and target resource files, then picks the caption.
 * Availability depends only on the element still being valid. The change happens in
 * PostExecuteImpl, which runs TranslateResourceEntryWorkflow for the stored entry and files;
 * ExecuteImpl is empty.
 */
using System;
using System.Collections;
using JetBrains.Application;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.TextControl;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Refactoring.Resources;
using SydeLor.RGreatEx.Refactoring;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Stages.Highlightings;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Refactorings.Workflow;

namespace SydeLor.RGreatEx.QuickFixes {
  /// <summary>
  /// Implements a quick fix for highlight ResourceNotTranslated.
  /// </summary>
  internal class TranslateResourceFix : FixBase {
    private readonly IElement element;
    private readonly ResourceEntry entry;
    private readonly ResourceFile sourceResource;
    private readonly ResourceFile targetResource;
    private readonly string text;

    public TranslateResourceFix(ResourceNotTranslated warning) {
      if (warning == null) throw new ArgumentNullException("warning");
      element = warning.Element;
      entry = warning.Entry;
      sourceResource = warning.SourceResource;
      targetResource = warning.TargetResource;
      // The caption names the target resource's culture by its display name.
      text = SR.TranslateIntoLanguageFormat(targetResource.GetCultureInfo(true).DisplayName);
    }

    public TranslateResourceFix(ResourceSameWithDefault warning) {
      if (warning == null) throw new ArgumentNullException("warning");
      element = warning.Element;
      entry = warning.Entry;
      sourceResource = warning.SourceResource;
      targetResource = warning.TargetResource;
      text = SR.TranslateIntoLanguageFormat(targetResource.GetCultureInfo(true).DisplayName);
    }

    public TranslateResourceFix(ResourceNotDeclared warning) {
      if (warning == null) throw new ArgumentNullException("warning");
      element = warning.Element;
      entry = warning.Entry;
      sourceResource = warning.SourceResource;
      targetResource = warning.TargetResource;
      // For an undeclared resource, the caption offers a copy into the default culture rather than
      // a translation.
      text = SR.CopyToDefaultCulture;
    }

    protected override bool IsValid {
      get { return Valid(element); }
    }

    protected override string GetText() {
      return text;
    }

    protected override bool IsAvailableEx() {
      return IsValid;
    }

    protected override void ExecuteImpl(ISolution solution, ITextControl textControl) {
    }

    protected override void PostExecuteImpl(ISolution solution, ITextControl textControl) {
      RefactoringWorkflowBase workflow;
      // The workflow is created and run entirely inside this write lock.
      using (WriteLockCookie.Create()) {
        workflow = new TranslateResourceEntryWorkflow(entry, sourceResource, targetResource);
        new WorkflowProcessor(workflow, solution).ExecuteAction();
      }
    }

    /// <summary>
    /// The flagged element is the only element reported as affected.
    /// </summary>
    protected override IEnumerable AffectedElements() {
      return new[] { element };
    }
  }
}
