/*
 * Builds the first page of the wizard that moves string literals from a scope into a resource
 * file. Initialize fills the combo with the project's non-culture-specific resource files and then
 * searches the workflow scope for literals. The search skips the generated code files of those
 * resources and filters expressions according to the hide-ignored checkbox. ConfirmBeforeShow
 * preselects a resource file. Commit stores the checkbox state and the chosen file, then hands the
 * selected literals to SecondPage. Toggling the checkbox reruns the search on the existing
 * descriptor, so it depends on Initialize having created the result panel.
 */
using System;
using System.Windows.Forms;

using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.Application;
using JetBrains.Application.Progress;
using JetBrains.Application.UI.Controls.ListView;
using JetBrains.CommonControls.Validation;
using JetBrains.UI.Application.Progress;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.ReSharper.Refactorings.Workflow.WinForms;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Tree;

using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Refactoring.Resources;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services.PSI;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Validators;

namespace SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromScope
{
  public class InitialPage : RefactoringPageBase, IResourceFileSelector
  {
    /// <summary>
    /// Key in the global settings table that persists the hide-ignored checkbox between
    /// invocations.
    /// </summary>
    private const string HIDE_IGNORED_STRINGS = "SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromScope.HideIgnoredStrings";

    private readonly PsiService psiService;
    private readonly MoveStringsFromScopeWorkflow workflow;

    /// <summary>
    /// Validation attributes on the combo reject an invalid resource file or one the code access
    /// does not support, both at error severity.
    /// </summary>
    [ValidResourceFile("Resource file is not valid", ValidatorSeverity.Error)]
    [ResourceCodeAccess("Resource file is not supported", ValidatorSeverity.Error)]
    private ComboBox cmbResourceFile;
    /// <summary>
    /// Null until Initialize runs the first search.
    /// </summary>
    private StringLiteralSearchResultPanel literalSearchResultPanel_;
    private Panel panel1;
    private Panel pnlSearchRequest;
    private CheckBox chkHideIgnoredStrigns;

    public InitialPage()
    {
      InitializeComponent();

      // Defaults to checked when nothing is stored. The handler is attached only after this
      // assignment, so loading the stored value does not start a search.
      chkHideIgnoredStrigns.Checked = GlobalSettingsTable.Instance.GetBoolean(HIDE_IGNORED_STRINGS, true);
      chkHideIgnoredStrigns.CheckedChanged += OnChkApplySearchSettingsCheckedChanged;
    }

    public InitialPage(MoveStringsFromScopeWorkflow workflow)
      : this()
    {
      if (workflow == null) throw new ArgumentNullException("workflow");
      this.workflow = workflow;
      // Placed after the workflow field is set because Workflow supplies the invocation language.
      psiService = SydeLor.RGreatEx.Services.PSI.PsiService.GetInstance(Workflow.InvocationLanguage);
    }

    public MoveStringsFromScopeWorkflow Workflow => this.workflow;

    public override JetBrains.UI.Interop.EitherControl View
    {
      get
      {
        return this;
      }
    }

    public ResourceFile SelectedResourceFile
    {
      get
      {
        if (this.cmbResourceFile.SelectedItem != null)
          return ((ComboBoxItem<ResourceFile>)this.cmbResourceFile.SelectedItem).Value;
        return null;
      }
    }

    public string CurrentStringValue => null;

    #region Implementation of IResourceFileSelector

    /// <summary>
    /// Maps the panel's selected descriptors to their expressions in enumeration order. Before
    /// Initialize it returns an empty array.
    /// </summary>
    public IExpression[] GetLiterals()
    {
      if (literalSearchResultPanel_ != null)
      {
        System.Collections.Generic.ICollection<Services.Visitors.StringLiteralDescriptor> list = this.literalSearchResultPanel_.GetSelectedStringLiterals();
        IExpression[] arr = new IExpression[list.Count];
        int i = 0;
        foreach (Services.Visitors.StringLiteralDescriptor des in list)
        {
          arr[i] = des.Expression;
          i++;
        }
        return arr;
      }
      return EmptyArray<IExpression>.Instance;
    }

    #endregion

    #region Overrides

    public override bool Initialize(IProgressIndicator progressIndicator)
    {
      progressIndicator.TaskName = SR.MoveAllStringsToResource;
      progressIndicator.Start(1);
      try
      {
        // An empty scope returns false before the combo or search is set up.
        if (this.Workflow.Scope.Count == 0)
          return false;

        System.Collections.Generic.ICollection<ResourceFile> resources = Components.ResourceManager.GetAvailableResources(this.Workflow.Project);
        if (resources.Count == 0)
        {
          // With no supported resource file, the user is informed and the cancellation exception
          // aborts the refactoring.
          JetBrains.Util.MessageBox.ShowInfo(SR.SupportedResourceNotFoundFormat(this.Workflow.Project.Name), this.Workflow.Title);
          throw new ProcessCancelledException();
        }

        // Culture-specific files are never offered, so strings are only added to neutral
        // resources.
        foreach (ResourceFile file in resources)
          if (!file.IsCultureSpecific)
            this.cmbResourceFile.Items.Add(new ComboBoxItem<ResourceFile>(file.GetName(this.Workflow.Project), file));

        using (var subProgress = new SubProgressIndicator(progressIndicator, 1.0))
        {
          // The combo is filled above this point on purpose: FileFilter reads its items, and only
          // then can the generated code files of those resources be excluded from the search.
          var searchDescriptor = new StringSearchDescriptor(
            new StringSearchRequest(this.FileFilter, this.ExpressionFilter, this.Workflow.Scope, this.Workflow.Solution)
             {UseSearchSettings = this.chkHideIgnoredStrigns.Checked}

            );

          searchDescriptor.Search(subProgress);
          literalSearchResultPanel_ = new StringLiteralSearchResultPanel(searchDescriptor);
          this.literalSearchResultPanel_.Dock = DockStyle.Fill;
          this.pnlSearchRequest.Controls.Clear();
          this.pnlSearchRequest.Controls.Add(this.literalSearchResultPanel_);
        }

        return base.Initialize(progressIndicator) && resources.Count > 0;
      }
      finally
      {
        progressIndicator.Stop();
      }
    }

    /// <summary>
    /// When hiding ignored strings, only expressions the PSI service treats as localizable pass.
    /// Otherwise any expression it can localize passes.
    /// </summary>
    private bool ExpressionFilter(IExpression expression)
    {
      if (this.chkHideIgnoredStrigns.Checked)
        return psiService.IsLocalizebleString(expression);

      return psiService.CanLocalizeString(expression);
    }

    public override bool ConfirmBeforeShow()
    {
      // Select last used resource file
      if (this.cmbResourceFile.Items.Count > 0)
      {
        // The last resource file saved by Commit for this project is restored when an equal combo
        // item exists.
        var lastSelectedResourceFile =
          SydeLor.RGreatEx.Components.ResourceManager.GetInstance(this.Workflow.Project).LastSelectedResourceFile;

        if (lastSelectedResourceFile != null)
        {
          var item = new ComboBoxItem<ResourceFile>(lastSelectedResourceFile.GetName(this.Workflow.Project), lastSelectedResourceFile);
          if (this.cmbResourceFile.Items.Contains(item))
            this.cmbResourceFile.SelectedItem = item;
        }
        if (this.SelectedResourceFile == null)
        {
          // Failing that, the first resource file whose provider can produce code for all
          // currently selected literals is chosen.
          var array = GetLiterals();
          foreach (ComboBoxItem<ResourceFile> item in this.cmbResourceFile.Items)
          {
            var mgr = SydeLor.RGreatEx.Components.ResourceManager.GetInstance(item.Value.ProjectFile.GetProject());
            ResourceProvider provider = mgr.GetResourceProvider(item.Value);
            if (provider.CanGetCodeForStrings(item.Value, array))
            {
              this.cmbResourceFile.SelectedItem = item;
              break;
            }
          }
        }

        // As a final fallback the first item is selected, so a non-empty combo never leaves the
        // page without a file.
        if (this.SelectedResourceFile == null)
          this.cmbResourceFile.SelectedIndex = 0;
      }

      return base.ConfirmBeforeShow();
    }

    private void FindStrings()
    {
      ITaskExecutor taskExecutor = GetTaskExecuter();

      taskExecutor.ExecuteTask(SR.SearchingStringLiteralsProgress, TaskCancelable.Yes, delegate(IProgressIndicator progress)
        {
          // Reuses the existing descriptor and only changes its search-settings flag, so scope and
          // filters stay as Initialize built them.
          literalSearchResultPanel_.Descriptor.Request.UseSearchSettings = this.chkHideIgnoredStrigns.Checked;
          this.literalSearchResultPanel_.Descriptor.Search(progress);
        }
        );
    }

    private ITaskExecutor GetTaskExecuter()
    {
      // The wizard form's executor is used when the page is hosted in one. Otherwise a standalone
      // UI executor runs the task on the main thread.
      var form = base.TopLevelControl as RefactoringWizardForm;
      if (form != null)
        return form.CreateTaskExecutor(TaskThreadAffinity.MainThreadOnly);
      return new UITaskExecutor(TaskThreadAffinity.MainThreadOnly);
    }

    #region Search filters

    /// <summary>
    /// Returns false for any file that is the generated code file of a listed resource. For
    /// example, with resources A and B, the generated code files of A and B are skipped and all
    /// other files are searched.
    /// </summary>
    private bool FileFilter(IProjectFile projectFile)
    {
      foreach (ComboBoxItem<ResourceFile> item in this.cmbResourceFile.Items)
        if (projectFile == item.Value.GetGeneratedCodeFile())
          return false;
      return true;
    }

    #endregion

    public override IRefactoringPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
    {
      progressIndicator.TaskName = SR.MoveAllStringsToResource;
      progressIndicator.Start(1);
      try
      {
        // Persists the checkbox so the next invocation starts with the same choice.
        GlobalSettingsTable.Instance.SetBoolean(HIDE_IGNORED_STRINGS, this.chkHideIgnoredStrigns.Checked);

        Components.ResourceManager.GetInstance(this.Workflow.Project).LastSelectedResourceFile = SelectedResourceFile;
        return new SecondPage(Workflow, literalSearchResultPanel_.GetSelectedStringLiterals(), SelectedResourceFile);
      }
      finally
      {
        progressIndicator.Stop();
      }
    }

    #endregion

    #region Events

    private void OnCmbResourceFileSelectedIndexChanged(object sender, EventArgs e)
    {
      // Notifies the wizard to re-evaluate the Continue button for the new selection.
      OnContinueEnabledChanged(EventArgs.Empty);
    }

    private void OnChkApplySearchSettingsCheckedChanged(object sender, EventArgs e)
    {
      // The search is queued under a read lock instead of running directly inside the checkbox
      // event.
      Shell.Instance.Invocator.ExecuteOrQueueReadLock("MoveStringToResource.FromScope.FindStrings", FindStrings);

      OnContinueEnabledChanged(EventArgs.Empty);
    }

    #endregion

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.panel1 = new System.Windows.Forms.Panel();
      this.chkHideIgnoredStrigns = new System.Windows.Forms.CheckBox();
      System.Windows.Forms.Label lblResourceFile = new System.Windows.Forms.Label();
      this.cmbResourceFile = new System.Windows.Forms.ComboBox();
      this.pnlSearchRequest = new System.Windows.Forms.Panel();
      this.panel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // lblResourceFile
      // 
      lblResourceFile.Location = new System.Drawing.Point(3, 9);
      lblResourceFile.Name = "lblResourceFile";
      lblResourceFile.Size = new System.Drawing.Size(80, 16);
      lblResourceFile.TabIndex = 5;
      lblResourceFile.Text = "Resource File:";
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.chkHideIgnoredStrigns);
      this.panel1.Controls.Add(lblResourceFile);
      this.panel1.Controls.Add(this.cmbResourceFile);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
      this.panel1.Location = new System.Drawing.Point(0, 0);
      this.panel1.Margin = new System.Windows.Forms.Padding(0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(420, 50);
      this.panel1.TabIndex = 0;
      // 
      // chkHideIgnoredStrigns
      // 
      this.chkHideIgnoredStrigns.AutoSize = true;
      this.chkHideIgnoredStrigns.Location = new System.Drawing.Point(3, 30);
      this.chkHideIgnoredStrigns.Name = "chkHideIgnoredStrigns";
      this.chkHideIgnoredStrigns.Size = new System.Drawing.Size(119, 17);
      this.chkHideIgnoredStrigns.TabIndex = 7;
      this.chkHideIgnoredStrigns.Text = "Hide ignored strings";
      this.chkHideIgnoredStrigns.UseVisualStyleBackColor = true;
      // 
      // cmbResourceFile
      // 
      this.cmbResourceFile.Anchor = (System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right));
      this.cmbResourceFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbResourceFile.FormattingEnabled = true;
      this.cmbResourceFile.Location = new System.Drawing.Point(89, 6);
      this.cmbResourceFile.Name = "cmbResourceFile";
      this.cmbResourceFile.Size = new System.Drawing.Size(266, 21);
      this.cmbResourceFile.TabIndex = 6;
      this.cmbResourceFile.SelectedIndexChanged += new System.EventHandler(this.OnCmbResourceFileSelectedIndexChanged);
      // 
      // pnlSearchRequest
      // 
      this.pnlSearchRequest.Dock = System.Windows.Forms.DockStyle.Fill;
      this.pnlSearchRequest.Location = new System.Drawing.Point(0, 50);
      this.pnlSearchRequest.Name = "pnlSearchRequest";
      this.pnlSearchRequest.Size = new System.Drawing.Size(420, 290);
      this.pnlSearchRequest.TabIndex = 1;
      // 
      // InitialPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.pnlSearchRequest);
      this.Controls.Add(this.panel1);
      this.Description = "Strings will be moved to the resource file.";
      this.MinimumSize = new System.Drawing.Size(400, 300);
      this.Name = "InitialPage";
      this.Title = "Choose strings and specify resource file";
      this.panel1.ResumeLayout(false);
      this.panel1.PerformLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
