// Stand-in for the host: the refactoring runner behind WorkflowProcessor. It shows the workflow's pages (in a wizard
// window when there is a display; in batch mode each page is initialised, given the values asked for, printed and
// committed), then runs PreExecute, Execute in a PSI transaction, and PostExecute.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.ActionManagement;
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

    /// <summary>Called with each page's control once it is initialised (tests put a page in the state a passed licence check gives it).</summary>
    public static Action<Control> PageInitialized;

    public static void Register() { WorkflowProcessor.Runner = Run; }

    public static void Run(WorkflowProcessor processor)
    {
      IRefactoringWorkflow workflow = processor.Workflow;
      Console.WriteLine("[refactoring] {0}", workflow.Title);
      var indicator = new ProgressIndicator();
      object first = FirstPage(workflow);
      // A workflow that its caller did not initialise (it has no page yet) is made ready here.
      IDataContext context = processor.DataContext;
      if (context == null)
      {
        var solutionContext = new JetBrains.IDE.DataContext();
        solutionContext.SetData(JetBrains.IDE.DataConstants.SOLUTION, processor.Solution);
        context = solutionContext;
      }
      if (first == null && !(workflow.IsAvailable(context) && workflow.Initialize(context, null)))
      {
        Console.WriteLine("[refactoring] cancelled");
        return;
      }
      if (!ShowPages(first ?? FirstPage(workflow), indicator))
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

    /// <summary>The first page: a version 5 refactoring page (the workflow's FirstPendingRefactoringPage), else its custom page.</summary>
    private static object FirstPage(IRefactoringWorkflow workflow)
    {
      PropertyInfo property = workflow.GetType().GetProperty("FirstPendingRefactoringPage", typeof (IRefactoringPage));
      object page = property == null ? null : property.GetValue(workflow, null);
      return page ?? workflow.FirstPendingCustomPage;
    }

    /// <summary>A page of either shape: the version 4 ICustomPage or the version 5 IRefactoringPage.</summary>
    private sealed class Page
    {
      private readonly ICustomPage custom;
      private readonly IRefactoringPage refactoring;
      public Page(object page) { custom = page as ICustomPage; refactoring = page as IRefactoringPage; }
      public object Value { get { return (object) custom ?? refactoring; } }
      public Control UI { get { return custom != null ? custom.UI : refactoring.View.Control; } }
      public string Title { get { return custom != null ? custom.Title : refactoring.Title; } }
      public bool ContinueEnabled { get { return custom != null ? custom.ContinueEnabled : refactoring.ContinueEnabled.GetValue(); } }
      public bool Initialize(IProgressIndicator indicator) { return custom != null ? custom.Initialize(indicator) : refactoring.Initialize(indicator); }
      public bool ConfirmBeforeShow() { return custom != null ? custom.ConfirmBeforeShow() : refactoring.ConfirmBeforeShow(); }
      public void RefreshContents(IProgressIndicator indicator) { if (custom != null) custom.RefreshContents(indicator); else refactoring.RefreshContents(indicator); }

      public object Commit(IProgressIndicator indicator, CustomPageCommitFlags flags)
      {
        return custom != null ? (object) custom.Commit(indicator, flags) : refactoring.Commit(indicator, flags);
      }
    }

    private static bool ShowPages(object first, IProgressIndicator indicator)
    {
      for (var page = first == null ? null : new Page(first); page != null; )
      {
        // The page lives in a wizard window (shown only when there is a display), as the plug-in's pages expect.
        using (var form = new RefactoringWizardForm { Text = page.Title, Width = 560, Height = 480, StartPosition = FormStartPosition.CenterScreen })
        {
          page.UI.Dock = DockStyle.Fill;
          form.Controls.Add(page.UI);
          if (!page.Initialize(indicator)) return false;
          // A page that declines to be shown is skipped: the wizard finishes with what the pages before it committed.
          if (!page.ConfirmBeforeShow()) break;
          if (PageInitialized != null) PageInitialized(page.UI);
          page.RefreshContents(indicator);
          foreach (var value in Values)
            WindowUtil.SetValue(page.UI, value.Key, value.Value);
          if (!WindowUtil.BatchMode && !ShowInWizard(form, page)) return false;
          Console.WriteLine("[wizard page] {0}", page.Title);
          WindowUtil.PrintControls(page.UI, "  ");
          List<string> errors = Errors(page.Value).ToList();
          foreach (string error in errors) Console.WriteLine("[validation] {0}", error);
          if (errors.Count > 0 || !page.ContinueEnabled) return false;
          object next = page.Commit(indicator, WindowUtil.BatchMode ? CustomPageCommitFlags.Batch : CustomPageCommitFlags.None);
          form.Controls.Remove(page.UI);
          page = next == null ? null : new Page(next);
        }
      }
      return true;
    }

    /// <summary>The messages of the page's failing error validators: from [Validation] attributes on its fields, and its own.</summary>
    private static IEnumerable<string> Errors(object page)
    {
      var validators = new List<IValidator>();
      foreach (FieldInfo field in page.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        foreach (ValidationAttribute attribute in field.GetCustomAttributes(typeof (ValidationAttribute), true))
          validators.Add(attribute.BuildValidator((Control) field.GetValue(page), page));
      var provider = page as IValidatorProvider;
      if (provider != null) validators.AddRange(provider.Validators);
      return validators.Where(v => v.Severity == ValidatorSeverity.ERROR && !v.IsValid()).Select(v => v.Message.ToString());
    }

    /// <summary>Shows the page's wizard window; Next commits the page, Cancel stops the refactoring.</summary>
    private static bool ShowInWizard(Form form, Page page)
    {
      var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
      var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
      var next = new Button { Text = "Next >", DialogResult = DialogResult.OK, Enabled = page.ContinueEnabled };
      var custom = page.Value as ICustomPage;
      if (custom != null) custom.ContinueEnabledChanged += (sender, args) => next.Enabled = custom.ContinueEnabled;
      buttons.Controls.Add(cancel);
      buttons.Controls.Add(next);
      form.Controls.Add(buttons);
      form.AcceptButton = next;
      form.CancelButton = cancel;
      bool ok = form.ShowDialog() == DialogResult.OK;
      form.Controls.Remove(buttons);
      return ok;
    }
  }
}
