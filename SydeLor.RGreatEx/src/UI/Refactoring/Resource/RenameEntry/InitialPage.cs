/*
 * The first page of the resource-entry rename wizard, where the user picks a new resource name and
 * sees the identifier derived from it. The constructor builds a case-insensitive set of candidate
 * names. Some come from naming suggestions for the referenced expression and others from
 * SuggestionService suggestions for the entry's current string value. Initialize copies the
 * candidates into the combo box and selects the first one. Each text change re-derives the
 * identifier through the resource provider's VerifyResourceName. RefreshContents keeps the page
 * usable only while every element pointer still resolves to a valid element.
 */
using System;
using System.Collections.Generic;
using JetBrains.Application.Progress;
using JetBrains.CommonControls.Validation;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.Psi;
using JetBrains.ReSharper.Psi.Naming;
using JetBrains.ReSharper.Psi.Naming.Settings;
using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Util;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.Refactoring.Resources;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.Services;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;

namespace SydeLor.RGreatEx.UI.Refactoring.Resource.RenameEntry {
  public partial class InitialPage : RefactoringPageBase, IResourceFileSelector {
    /// <summary>
    /// Each pointer is resolved again in RefreshContents.
    /// </summary>
    private readonly ICollection<IElementPointer<IDeclaredElement>> elementPointers;
    /// <summary>
    /// Case-insensitive, so "Title" and "title" are kept as one candidate. HashSet order is
    /// unspecified, so which candidate ends up first in the combo box is not fixed.
    /// </summary>
    private readonly HashSet<string> namesCollection;
    private readonly ResourceManager resourceManager;
    private readonly string resourceName;
    private readonly string resourceStringValue;
    private readonly RenameResourceEntryWorkflow workflow;

    #region Init
    /// <summary>
    /// Builds the controls only. The full constructor chains here before setting any fields.
    /// </summary>
    public InitialPage() {
      InitializeComponent();
    }

    public InitialPage(string resourceName, 
      ICollection<IElementPointer<IDeclaredElement>> elementPointers,
      IReference reference,
      RenameResourceEntryWorkflow workflow) : this() {

      if(resourceName == null) throw new ArgumentNullException("resourceName");
      if(elementPointers == null) throw new ArgumentNullException("elementPointers");
      if(workflow == null) throw new ArgumentNullException("workflow");

      // Workflow must be assigned first, because SelectedResourceFile and Workflow, used below,
      // both read it.
      this.workflow = workflow;
      this.elementPointers = elementPointers;
      resourceManager = ResourceManager.GetInstance(workflow.DefaultCultureResource.ProjectFile.GetProject());
      this.resourceName = resourceName;

      namesCollection = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
      // The reference is optional. When it is null, or its element is not an expression, only the
      // value-based suggestions below are added.
      if(reference != null) {
        var expression = reference.GetElement() as IExpression;
        if(expression != null) {
          namesCollection.UnionWith(NamingManager.SuggestShortNames(
            NamingManager.SuggestRoots(expression),
            NamedElementKinds.Variables | NamedElementKinds.Constants,
            expression.GetPsiModule().PsiLanguage,
            expression.GetSolution())
            );
        }
      }

      // If the key is missing, TryGetValue leaves resourceStringValue null, and that null is what
      // GetSuggestions receives.
      Workflow.DefaultCultureResource.StringByKey.TryGetValue(Workflow.ResourceKeyToRename, out resourceStringValue);

      var suggestion = SuggestionService.GetInstance(Workflow.InvocationLanguage);
      var s = suggestion.CreateSuggestionCreator(resourceManager.GetResourceProvider(SelectedResourceFile), SelectedResourceFile);
      foreach(string suggestionResource in s.GetSuggestions(resourceStringValue)) {
        namesCollection.Add(suggestionResource);
      }

      Title = SR.RenameResourceTitle;
      // The description names the old resource name.
      Description = SR.RenameResourceDescriptionFormatFormat(this.resourceName);
    }
    #endregion
    #region Properties
    public RenameResourceEntryWorkflow Workflow {
      get { return workflow; }
    }

    public ICollection<IElementPointer<IDeclaredElement>> ElementPointers {
      get { return elementPointers; }
    }

    public string NewIdentifierName {
      // The text box is read-only and is filled only by CmbResourceKeyTextChanged.
      get { return txtIdentifier.Text; }
    }

    public string NewResourceName {
      get { return cmbResourceName.Text; }
    }

    public ResourceFile SelectedResourceFile {
      get { return workflow.DefaultCultureResource; }
    }

    public string CurrentStringValue {
      get { return resourceStringValue; }
    }

    public IExpression[] GetLiterals() {
      // This page supplies no literals, so it always returns an empty array.
      return EmptyArray<IExpression>.Instance;
    }

    public IEnumerable<IValidator> Validators {
      get {
        // The != comparison is ordinal, so a change in case alone, such as "Title" to "title",
        // passes this check.
        return new IValidator[] { 
          new TextValidator(cmbResourceName, ValidatorSeverity.Error, SR.TheNewNameIsSameAsOriginal,
          s => s != resourceName) };
      }
    }
    #endregion
    #region Methods
    public override bool Initialize(IProgressIndicator progressIndicator) {
      // Clearing first keeps repeated Initialize calls from adding the candidates twice.
      cmbResourceName.Items.Clear();
      foreach(string s in namesCollection) {
        cmbResourceName.Items.Add(s);
      }
      // Selecting an item sets the combo text, which runs the text-changed handler and fills the
      // identifier box. With no candidates, the text is set to empty instead.
      if(cmbResourceName.Items.Count > 0) cmbResourceName.SelectedIndex = 0;
      else cmbResourceName.Text = string.Empty;
      // Moves focus forward from the combo box to the next tab stop without wrapping.
      SelectNextControl(cmbResourceName, true, true, false, false);
      return true;
    }

    public override bool ConfirmBeforeShow() {
      return true;
    }

    public override bool RefreshContents(IProgressIndicator progressIndicator) {
      // One unresolved or invalid element makes the page stale. An empty collection passes.
      foreach(IElementPointer<IDeclaredElement> pointer in elementPointers) {
        IDeclaredElement declaredElement = pointer.FindDeclaredElement();
        if(declaredElement == null || !declaredElement.IsValid()) return false;
      }
      return true;
    }

    public override IRefactoringPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags) {
      // Returns null instead of another page.
      return null;
    }

    private void CmbResourceKeyTextChanged(object sender, EventArgs e) {
      // Continue-state listeners are notified before the identifier is recomputed.
      OnContinueEnabledChanged(e);
      // The identifier is derived from the typed name by the default-culture file's resource
      // provider and exposed through NewIdentifierName.
      string identifier = resourceManager.GetResourceProvider(SelectedResourceFile).VerifyResourceName(SelectedResourceFile, cmbResourceName.Text);
      txtIdentifier.Text = identifier;
    }
    #endregion
  }
}
