/*
 * Runs the first page of the move-string-to-resource refactoring started from the editor. It lists
 * the project's resource files that can produce code for the string, preselects one, shows that
 * file's strings and suggested key names, and on commit passes the chosen file, key and options to
 * the workflow. Initialize fills the file list, ConfirmBeforeShow picks the starting selection,
 * and the selection handler refreshes the grid and the key suggestions. Commit saves both check
 * box states and the chosen file, and a second page follows only when same strings in the project
 * are to be moved too.
 */
namespace SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using SydeLor.RGreatEx.Common;
  using SydeLor.RGreatEx.Common.Util.CSharp;
  using SydeLor.RGreatEx.Components;
  using SydeLor.RGreatEx.Options.Languages;
  using SydeLor.RGreatEx.Refactoring.MoveStringToResource;
  using SydeLor.RGreatEx.Resources;
  using SydeLor.RGreatEx.i18n;
  using SydeLor.RGreatEx.Services;
  using SR = SydeLor.RGreatEx.Resources.SR;
  using SydeLor.RGreatEx.Utils.Services;
  using JetBrains.CommonControls.Validation;
  using JetBrains.ReSharper.Psi.Tree;
  using JetBrains.ReSharper.Refactorings.Workflow;
  using JetBrains.Shell;
  using JetBrains.Shell.Progress;
  using JetBrains.UI.Shell;
  using JetBrains.Util;
  using SydeLor.RGreatEx.Validators;

  public partial class InitialPage : CustomPageBase, IResourceFileSelector
  {
    #region Settings

    /// <summary>
    /// Keys under which the two check box states are kept between runs in the global settings
    /// table.
    /// </summary>
    private const string SEARCH_SAME_STRINGS_SETTING = "SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor.MoveSameStrings";

    private const string OPTIMIZE_USINGS = "SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor.OptimizeUsings";

    #endregion

    private readonly MoveStringFromEditorWorkflow workflow_;

    #region ctor

    public InitialPage()
    {
      this.InitializeComponent();
      this.RestoreSavedSize();
    }

    public InitialPage(MoveStringFromEditorWorkflow workflow)
      : this()
    {
      if (workflow == null)
        throw new ArgumentNullException("workflow");

      workflow_ = workflow;
      // The designer texts hold a {0} placeholder: the description gets the literal's source text
      // here, and the check box gets the project name below.
      this.Description = string.Format(this.Description, this.Workflow.StringLiteral.GetText());

      // Both check boxes start checked when no setting has been saved yet.
      chkOptimizeUsings.Checked = GlobalSettingsTable.Instance.GetBoolean(OPTIMIZE_USINGS, true);
      chkMoveSameStrings.Checked = GlobalSettingsTable.Instance.GetBoolean(SEARCH_SAME_STRINGS_SETTING, true);
      chkMoveSameStrings.Text = string.Format(chkMoveSameStrings.Text, this.Workflow.StringLiteral.GetProject().Name);
    }
    #endregion

    #region public properties

    public MoveStringFromEditorWorkflow Workflow
    {
      get
      {
        return this.workflow_;
      }
    }

    public override Control UI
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
       
        // Null when nothing is selected, which ConfirmBeforeShow uses to decide whether to keep
        // looking for a selection.
        if (cmbResourceFile.SelectedItem != null)
          return ((ComboBoxItem<ResourceFile>)cmbResourceFile.SelectedItem).Value;

        return null;
       
      }
    }

    public string CurrentStringValue
    {
      get
      {
        return StringLiteralService.GetInstance(this.Workflow.StringLiteral).GetValueSafety(this.Workflow.StringLiteral);
      }
    }

    #endregion

    #region public methods

    /// <summary>
    /// The resource code checks take an array of literals, and this page only passes the one
    /// literal it was opened for.
    /// </summary>
    public IExpression[] GetLiterals()
    {
      return new[] { this.Workflow.StringLiteral };
    }

    #region from base

    #region initialize

    public override bool Initialize(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);
      try
      {
        var project = this.Workflow.StringLiteral.GetProject();

        var resourceFiles = ResourceManager.GetAvailableResources(project);
        // With no resources the user is told and the refactoring is cancelled by an exception, not
        // by returning false.
        if (resourceFiles.Count == 0)
        {
          WindowUtil.ShowMessageBox(SR.SupportedResourceNotFoundFormat(this.Workflow.StringLiteral.GetProject().Name), Workflow.Title, MessageBoxButtons.OK, MessageBoxIcon.Hand);
          throw new ProcessCancelledException();
        }
        foreach (var resFile in resourceFiles)
        {
          // Each file is checked by the manager of its own project, which can differ from the
          // literal's project.
          var manager = ResourceManager.GetInstance(resFile.ProjectFile.GetProject());
          if (manager.CanGetCode(resFile, this.GetLiterals()))
            this.cmbResourceFile.Items.Add(new ComboBoxItem<ResourceFile>(resFile.GetName(project), resFile));
        }

        // The page initializes only if the base succeeds and at least one file passed CanGetCode;
        // for example, three available files that cannot produce code give false.
        return base.Initialize(progressIndicator) && this.cmbResourceFile.Items.Count > 0;
      }
      finally
      {
        // Stop runs even when the cancel exception is thrown.
        progressIndicator.Stop();
      }
    }

    public override bool ConfirmBeforeShow()
    {
      var project = this.Workflow.StringLiteral.GetProject();

      var currentValue = StringLiteralService.GetInstance(this.Workflow.StringLiteral).GetValueSafety(this.Workflow.StringLiteral);
      // A selection is made only when the literal has a value and the list has files; otherwise
      // the combo is left as it is.
      if (currentValue != null && this.cmbResourceFile.Items.Count > 0)
      {
        // The file last chosen in this project is selected first, if it is still in the list.
        var lastResourceFile = ResourceManager.GetInstance(project).LastSelectedResourceFile;
        if (lastResourceFile != null)
        {
          var cbi = new ComboBoxItem<ResourceFile>(lastResourceFile.GetName(project), lastResourceFile);
          if (this.cmbResourceFile.Items.Contains(cbi))
            this.cmbResourceFile.SelectedItem = cbi;
        }

        if (this.SelectedResourceFile == null)
        {
          // If nothing is selected yet, the first file that can produce code and already has a key
          // for this exact value is preferred. If no file has such a key, the first file that can
          // produce code is used. Example: if A can produce code but lacks the value and B has it,
          // B is chosen; without B's match, A is chosen.
          ComboBoxItem<ResourceFile> weaklyCbi = null;
          foreach (ComboBoxItem<ResourceFile> resFile in this.cmbResourceFile.Items)
          {
            var manager = ResourceManager.GetInstance(resFile.Value.ProjectFile.GetProject());
            var provider = manager.GetResourceProvider(resFile.Value);
            var resCode = manager.GetCodeProvider(resFile.Value);
            // Keys are searched before the code check, so the search also runs for files that are
            // then skipped.
            var keys = provider.FindStringKeys(resFile.Value, currentValue);

            if (resCode.CanGetCodeForStrings(resFile.Value, this.GetLiterals()))
            {
              if (weaklyCbi == null)
                weaklyCbi = resFile;

              if (keys.Count > 0)
              {
                this.cmbResourceFile.SelectedItem = resFile;
                break;
              }
            }
          }

          if (this.SelectedResourceFile == null && weaklyCbi != null)
            this.cmbResourceFile.SelectedItem = weaklyCbi;
        }

        // Index 0 exists because the item count was checked above.
        if (this.SelectedResourceFile == null)
          this.cmbResourceFile.SelectedIndex = 0;
      }
      return base.ConfirmBeforeShow();
    }

    public override bool RefreshContents(IProgressIndicator progressIndicator)
    {
      progressIndicator.Start(1);

      try
      {
        if (this.Workflow.StringLiteral.IsValid())
        {
          ResourceFile resFile = this.SelectedResourceFile;
          // The grid is refilled only for a valid literal and an existing selected file that is
          // not yet initialized; the method returns false in every case.
          if (resFile != null && resFile.ProjectFile.IsValid && !resFile.ProjectFile.IsMissing)
          {
            if (!resFile.IsInitialized)
            {
              this.ShowsStringsForFile(resFile);
            }

          }
        }
        return false;
      }
      finally
      {
        progressIndicator.Stop();
      }
    }

    /// <summary>
    /// Rebuilds the grid from the file's key/value map, showing each value in the form
    /// EscapeToRegular gives it.
    /// </summary>
    private void ShowsStringsForFile(ResourceFile resourceFile_)
    {
      this.dgvResourceStrings.Rows.Clear();
      foreach (var kvp in resourceFile_.StringByKey)
        this.dgvResourceStrings.Rows.Add(kvp.Key, StringLiteralConverter.EscapeToRegular(kvp.Value));
    }

    #endregion

    public override ICustomPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
    {
      try
      {
        progressIndicator.Start(1);

        // The key is taken from the combo text, so a typed name that is not among the suggestions
        // is used as well.
        var resourceKey = this.cmbResourceKey.Text;
        var moveSameStrings = this.chkMoveSameStrings.Checked;
        var optimizeUsings = this.chkOptimizeUsings.Checked;

        // The options are saved before the parameters are set, so they are kept even if a later
        // step throws.
        GlobalSettingsTable.Instance.SetBoolean(OPTIMIZE_USINGS, optimizeUsings);
        GlobalSettingsTable.Instance.SetBoolean(SEARCH_SAME_STRINGS_SETTING, moveSameStrings);

        var manager = ResourceManager.GetInstance(this.Workflow.StringLiteral.GetProject());
        // ConfirmBeforeShow restores this file the next time the page opens for this project.
        manager.LastSelectedResourceFile = this.SelectedResourceFile;

        this.Workflow.SetParameters(new MoveStringToResourceParameters(resourceKey, null, this.SelectedResourceFile, moveSameStrings, new JetBrains.Util.HashSet<SydeLor.RGreatEx.Services.Visitors.StringLiteralDescriptor>()));
        this.Workflow.OptimizeUsings = optimizeUsings;
        this.Workflow.Changes.Clear();
        // Without the same-string search there is no next page, so the method falls through and
        // returns null.
        if (moveSameStrings)
          return new SecondPage(this.Workflow);

      }
      catch (Exception exc)
      {
        // Exceptions are logged and not rethrown, and the method then returns null, as when there
        // is no second page.
        Logger.LogException(exc);
      }
      finally
      {
        progressIndicator.Stop();
      }
      return null;
    }

    #endregion

    #endregion

    #region WinForms handlers

    private void OnCmbResourceFileSelectedIndexChanged(object sender, EventArgs e)
    {
      // A read lock is held while the grid and the suggestions read resource and code data.
      using (ReadLockCookie.Create())
      {
        this.ShowsStringsForFile(this.SelectedResourceFile);
        this.FillSuggestions(this.SelectedResourceFile);
        // Lets the wizard recheck whether it can continue after the selection changes.
        this.OnContinueEnabledChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Wired to both the key combo's selection change and its text edits.
    /// </summary>
    private void OnTxtResourceKeyTextChanged(object sender, EventArgs e)
    {
      OnContinueEnabledChanged(EventArgs.Empty);
    }

    #endregion

    #region private methods

    private void FillSuggestions(ResourceFile resourceFile)
    {
      this.cmbResourceKey.Items.Clear();

      var manager = ResourceManager.GetInstance(this.Workflow.StringLiteral.GetProject());
      var suggestionsCreator =
          SuggestionService.GetInstance(this.Workflow.InvocationLanguage)
              .CreateSuggestionCreator(manager.GetResourceProvider(resourceFile), resourceFile);
      var suggestions = suggestionsCreator.GetSuggestions(this.Workflow.StringLiteral);


      // Second holds the suggested names, which fill the list; First is the text the preset name
      // is built from.
      this.cmbResourceKey.Items.AddRange(suggestions.Second.ToArray());

      var allKeys = new JetBrains.Util.HashSet<string>(resourceFile.AllKeys.Keys);
      if (this.cmbResourceKey.Items.Count > 0)
      {
        string valueForResKeyCreation = suggestions.First;

        // The preset name is built from First by GetUniqueName, which is given the file's existing
        // keys and the suggestion list.
        valueForResKeyCreation = SmartSuggestionsCreator.GetUniqueName(allKeys, suggestions.Second,
          valueForResKeyCreation, resourceFile);
        this.cmbResourceKey.Text = valueForResKeyCreation;

        this.cmbResourceKey.SelectedItem = valueForResKeyCreation;
        return;
      }
      // With no suggestions, the file's own unique key is offered instead, if it returns one.
      var resourceKey = resourceFile.GetUniqueResourceKey();
      if (resourceKey != null)
      {
        this.cmbResourceKey.Items.Add(resourceKey);
        this.cmbResourceKey.SelectedIndex = 0;
      }
    }

    #endregion

    
  }
}
