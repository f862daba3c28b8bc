// Stand-in for the host: the refactoring runner behind WorkflowProcessor. It shows the workflow's pages (in a wizard
// window when there is a display; in batch mode each page is initialised, given the values asked for, printed and
// committed), then runs PreExecute, Execute in a PSI transaction, and PostExecute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Application.Progress;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ReSharper.Refactorings.Workflow.WinForms;
using JetBrains.UI.Shell;
using JetBrains.CommonControls.Validation;
using JetBrains.Util;

namespace StandIn
{
  public static class WorkflowRunner
  {
    /// <summary>Values for the pages' controls by name (set on each page after it is initialised).</summary>
    public static readonly List<KeyValuePair<string, string>> Values = new List<KeyValuePair<string, string>>();

    public static void Register() { WorkflowProcessor.Runner = Run; }

    public static void Run(WorkflowProcessor processor)
    {
      IRefactoringWorkflow workflow = processor.Workflow;
      Console.WriteLine("[refactoring] {0}", workflow.Title);
      var indicator = new ProgressIndicator();
      var wizard = workflow as RefactoringWorkflow;
      if (wizard != null && wizard.FirstPendingRefactoringPage != null)
        throw new NotSupportedException("refactoring pages of the version 5 shape are not shown by this host");
      if (!ShowPages(workflow.FirstPendingCustomPage, indicator))
      {
        Console.WriteLine("[refactoring] cancelled");
        return;
      }
      TaskExecutorCreator creator = () => new UITaskExecutor();
      if (!workflow.PreExecute(creator))
      {
        workflow.RollbackPreExecute(creator);
        Console.WriteLine("[refactoring] cancelled");
        return;
      }
      PsiManager.GetInstance(processor.Solution).DoTransaction(args => workflow.Execute(indicator));
      workflow.PostExecute(creator);
      Console.WriteLine("[refactoring] done");
    }

    private static bool ShowPages(ICustomPage page, IProgressIndicator indicator)
    {
      while (page != null)
      {
        if (!page.Initialize(indicator) || !page.ConfirmBeforeShow()) return false;
        page.RefreshContents(indicator);
        foreach (var value in Values)
          WindowUtil.SetValue(page.UI, value.Key, value.Value);
        if (!WindowUtil.BatchMode && !ShowInWizard(page)) return false;
        Console.WriteLine("[wizard page] {0}", page.Title);
        WindowUtil.PrintControls(page.UI, "  ");
        List<string> errors = Errors(page).ToList();
        foreach (string error in errors) Console.WriteLine("[validation] {0}", error);
        if (errors.Count > 0 || !page.ContinueEnabled) return false;
        page = page.Commit(indicator, WindowUtil.BatchMode ? CustomPageCommitFlags.Batch : CustomPageCommitFlags.None);
      }
      return true;
    }

    /// <summary>The messages of the page's failing error validators: from [Validation] attributes on its fields, and its own.</summary>
    private static IEnumerable<string> Errors(ICustomPage page)
    {
      var validators = new List<IValidator>();
      foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        foreach (ValidationAttribute attribute in field.GetCustomAttributes(typeof (ValidationAttribute), true))
          validators.Add(attribute.BuildValidator((Control) field.GetValue(page), page));
      var provider = page as IValidatorProvider;
      if (provider != null) validators.AddRange(provider.Validators);
      return validators.Where(v => v.Severity == ValidatorSeverity.ERROR && !v.IsValid()).Select(v => v.Message.ToString());
    }

    /// <summary>Shows the page in a wizard window; Next commits it, Cancel stops the refactoring.</summary>
    private static bool ShowInWizard(ICustomPage page)
    {
      using (var form = new RefactoringWizardForm { Text = page.Title, Width = 560, Height = 480, StartPosition = FormStartPosition.CenterScreen })
      {
        var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
        var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        var next = new Button { Text = "Next >", DialogResult = DialogResult.OK, Enabled = page.ContinueEnabled };
        page.ContinueEnabledChanged += (sender, args) => next.Enabled = page.ContinueEnabled;
        buttons.Controls.Add(cancel);
        buttons.Controls.Add(next);
        page.UI.Dock = DockStyle.Fill;
        form.Controls.Add(page.UI);
        form.Controls.Add(buttons);
        form.AcceptButton = next;
        form.CancelButton = cancel;
        bool ok = form.ShowDialog() == DialogResult.OK;
        form.Controls.Remove(page.UI);
        return ok;
      }
    }
  }
}
