/*
 * Second page of the move-string-to-resource wizard: it searches the solution for other
 * occurrences of the workflow's string literal, shows them in a result panel with every hit
 * checked, and on commit adds the ones still selected to the workflow's changes. The checkbox
 * value is passed to the search descriptor, and toggling it reruns the search under a read lock.
 * The checkbox state is saved only when the page commits. Initialize has to run before
 * ConfirmBeforeShow, Commit or a toggle, because each of them uses the panel that Initialize
 * creates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.ActionManagement;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ReSharper.Refactorings.Workflow.WinForms;
using JetBrains.Shell;
using JetBrains.Shell.Progress;

using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Refactoring.MoveStringToResource;

namespace SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor
{
  public class SecondPage : CustomPageBase
  {
    /// <summary>
    /// Settings key for the checkbox state; read in the constructor with true as the default and
    /// written only in Commit.
    /// </summary>
    private const string HIDE_IGNORED_STRINGS = "SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor.ApplySearchSetting";

    private readonly MoveStringFromEditorWorkflow workflow_;
    private StringLiteralSearchResultPanel literalSearchResultPanel_;

    private readonly ISolution solution_;

    /// <summary>
    /// Leaves workflow_ and solution_ null, so Initialize and Commit need the constructor that
    /// takes a workflow.
    /// </summary>
    public SecondPage()
    {
      InitializeComponent();

      RestoreSavedSize();
      chkHideIgnoredStrigns.Checked = GlobalSettingsTable.Instance.GetBoolean(HIDE_IGNORED_STRINGS, true);
      // The handler is attached after Checked is restored, so setting the saved value cannot start
      // a search before the panel and the wizard form exist.
      chkHideIgnoredStrigns.CheckedChanged += OnChkApplySearchSettingsCheckedChanged;
    }

    public SecondPage(MoveStringFromEditorWorkflow workflow) : this()
    {
      workflow_ = workflow;
      // The solution comes from the project item of the file that contains the literal.
      solution_ = workflow.StringLiteral.GetContainingFile().ProjectItem.GetSolution();
    }

    public override Control UI
    {
      get { return this; }
    }

    public override bool Initialize(IProgressIndicator progressIndicator)
    {
      // Predicate excludes the code file generated from the target resource, so literals in that
      // file are not listed.
      var request = new SameStringLiteralsSearchRequest(Predicate, workflow_.StringLiteral, solution_);
      var descriptor = new StringLiteralSerachDescriptor(chkHideIgnoredStrigns.Checked, request);

      descriptor.Search(true, progressIndicator);

      literalSearchResultPanel_ = new StringLiteralSearchResultPanel(descriptor)
                                  {
                                    Dock = DockStyle.Fill
                                  };

      // A new panel is built on each Initialize, so any previous one is removed first.
      pnlSearchRequest.Controls.Clear();
      pnlSearchRequest.Controls.Add(literalSearchResultPanel_);

      // The panel is created before CheckAll so its controls exist when every result is checked.
      literalSearchResultPanel_.CreateControl();
      literalSearchResultPanel_.CheckAll();

      return base.Initialize(progressIndicator);
    }

    private bool Predicate(IProjectFile projectFile)
    {
      return workflow_.ResourceFile.GetGeneratedCodeFile() != projectFile;
    }

    public override bool ConfirmBeforeShow()
    {
      // With the checkbox on, the base answer (true) decides alone; with it off, the page is shown
      // only when the request collected at least one change.
      return chkHideIgnoredStrigns.Checked ? base.ConfirmBeforeShow() : base.ConfirmBeforeShow() && literalSearchResultPanel_.Descriptor.Request.refactoringChanges.Count > 0;
    }

    public override ICustomPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
    {
      GlobalSettingsTable.Instance.SetBoolean(HIDE_IGNORED_STRINGS, chkHideIgnoredStrigns.Checked);

      // Only the results the user left checked are added to the workflow.
      workflow_.Changes.AddAll(literalSearchResultPanel_.GetSelectedStringLiterals());

      return null;
    }

    private void OnChkApplySearchSettingsCheckedChanged(object sender, EventArgs e)
    {
      FindStrings();
    }

    private void FindStrings()
    {
      // The read lock covers the whole task, and the executor comes from the hosting wizard form,
      // so this only works once the page sits in a RefactoringWizardForm.
      using (ReadLockCookie.Create())
      using (var executor = ((RefactoringWizardForm)TopLevelControl).CreateTaskExecutor())
      {
        TaskWithProgress task = progress =>
                                {
                                  // The descriptor the panel already shows is reused: UseSettings
                                  // is updated and the same descriptor searches again.
                                  literalSearchResultPanel_.Descriptor.UseSettings = chkHideIgnoredStrigns.Checked;
                                  literalSearchResultPanel_.Descriptor.Search(true, progress);
                                  
                                  return true;
                                };
        executor.ExecuteTaskNonCancelable(task, SR.SearchingStringLiteralsProgress);
      }
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    private System.Windows.Forms.Panel pnlSearchRequest;
    private System.Windows.Forms.CheckBox chkHideIgnoredStrigns;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.pnlSearchRequest = new System.Windows.Forms.Panel();
      this.chkHideIgnoredStrigns = new System.Windows.Forms.CheckBox();
      this.SuspendLayout();
      // 
      // pnlSearchRequest
      // 
      this.pnlSearchRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pnlSearchRequest.Location = new System.Drawing.Point(0, 27);
      this.pnlSearchRequest.Name = "pnlSearchRequest";
      this.pnlSearchRequest.Size = new System.Drawing.Size(420, 313);
      this.pnlSearchRequest.TabIndex = 0;
      // 
      // chkHideIgnoredStrigns
      // 
      this.chkHideIgnoredStrigns.AutoSize = true;
      this.chkHideIgnoredStrigns.Location = new System.Drawing.Point(4, 4);
      this.chkHideIgnoredStrigns.Name = "chkHideIgnoredStrigns";
      this.chkHideIgnoredStrigns.Size = new System.Drawing.Size(119, 17);
      this.chkHideIgnoredStrigns.TabIndex = 1;
      this.chkHideIgnoredStrigns.Text = "Hide ignored strings";
      this.chkHideIgnoredStrigns.UseVisualStyleBackColor = true;
      // 
      // SecondPage
      // 
      this.Controls.Add(this.chkHideIgnoredStrigns);
      this.Controls.Add(this.pnlSearchRequest);
      this.Description = "The selected strings will be replaced by typed accessor.";
      this.Name = "SecondPage";
      this.Title = "Process same strings";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
