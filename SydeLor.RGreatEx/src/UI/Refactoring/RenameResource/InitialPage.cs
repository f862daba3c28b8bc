/*
 * A Windows Forms page for renaming a resource key: the user picks or types a new resource name,
 * and a read-only box shows the identifier the code provider derives from it. The constructor
 * fills a name suggestion collection from the expression of the invoking reference, from the types
 * and declared elements behind the element pointers, and from the words of the current resource
 * value. Initialize moves those suggestions into the combo box. Validation comes from the
 * attributes on the combo box field plus one validator that rejects the unchanged name. Commit
 * returns no further page.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SydeLor.RGreatEx.Common;
using SydeLor.RGreatEx.Components;
using SydeLor.RGreatEx.Resources;
using SydeLor.RGreatEx.i18n;
using SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource;

using JetBrains.ReSharper.Psi.Resolve;
using JetBrains.ReSharper.Psi.Tree;
using JetBrains.ReSharper.Refactorings.Workflow;
using JetBrains.Shell.Progress;
using JetBrains.Util;
using SydeLor.RGreatEx.Validators;
using JetBrains.CommonControls.Validation;
using JetBrains.ReSharper.CodeInsight.Services.Util;
using JetBrains.ReSharper.Psi.Naming;
using JetBrains.ReSharper.Psi;


namespace SydeLor.RGreatEx.UI.Refactoring.RenameResource
{
    public class InitialPage : CustomPageBase, IValidatorProvider, IResourceFileSelector
    {
        private readonly ICollection<IElementPointer<IDeclaredElement>> elementPointers;
        private readonly INamesCollection namesCollection;
        private readonly string resourceName;
        private readonly SydeLor.RGreatEx.Refactoring.RenameResourceKeyWorkflow workflow;
        private readonly ResourceManager resourceManager;
        private IContainer components = null;

        /// <summary>
        /// Builds the controls and restores the saved size; the main constructor runs this first
        /// through this().
        /// </summary>
        public InitialPage()
        {
            InitializeComponent();
            RestoreSavedSize();
        }

        public InitialPage(string resourceName,
                           ICollection<IElementPointer<IDeclaredElement>> elementPointers,
                           IReference reference,
                           SydeLor.RGreatEx.Refactoring.RenameResourceKeyWorkflow workflow)
            : this()
        {
            // reference is not asserted, and a null reference only skips the expression context.
            Assertion.IsNotNull(resourceName, "resourceName");
            Assertion.IsNotNull(elementPointers, "elementPointers");
            Assertion.IsNotNull(workflow, "workflow");

            this.workflow = workflow;
            this.elementPointers = elementPointers;


            // The resource manager of the project that owns the workflow's resource file; the text
            // change handler uses it to derive identifiers.
            resourceManager = ResourceManager.GetInstance(workflow.ResourceFile.ProjectFile.GetProject());
            this.resourceName = resourceName;

            // Workflow reads the workflow field, so that field must be assigned above before this
            // line runs.
            namesCollection = new Names(workflow.ResourceFile.ProjectFile.GetSolution(), Workflow.InvocationLanguage);

            if (reference != null)
            {
                var expr = reference.GetElement() as IExpression;
                if (expr != null) namesCollection.AddContext(expr);
            }

            foreach (var pointer in elementPointers)
            {
                // Only elements that own a type add their type; every element found is added as a
                // declared element.
                var element = pointer.FindDeclaredElement();
                var owner = element as ITypeOwner;
                if (owner != null) namesCollection.AddType(owner.Type);
                namesCollection.AddDeclaredElement(element);
            }

            /* Also, add new name suggestions from the other resource value as well.
            * It is useful when users just already finished refactoring so a modification
            * on a resource value can re-suggest new names.
            */
            string[] valueSuggestions = SuggestionsCreatorBase.GetNames(
                    SydeLor.RGreatEx.Utils.StringUtil.Capitalize(SydeLor.RGreatEx.Utils.StringUtil.GetWords(this.Workflow.ResourceStringValue)));
            // Each name built from the capitalized words of the current resource value becomes
            // another suggestion.
            foreach (string key in valueSuggestions)
            {
                namesCollection.AddName(key);
            }

            this.Title = SR.RenameResourceTitle;
            this.Description = SR.RenameResourceDescriptionFormatFormat(this.resourceName);

        }


        public SydeLor.RGreatEx.Refactoring.RenameResourceKeyWorkflow Workflow
        {
            get { return workflow; }
        }

        public ICollection<IElementPointer<IDeclaredElement>> ElementPointers
        {
            get
            {
                return elementPointers;
            }
        }

        public string NewIdentifierName
        {
            get { return txtIdentifier.Text; }
        }


        public string NewResourceName
        {
            get
            {
                return cmbResourceName.Text;
            }
        }


        /// <summary>
        /// Each attribute attaches a check and its message to the combo box; TextIsValidName only
        /// warns, all the others are errors.
        /// </summary>
        [IsCodeAccessorUsed("This name conflicts with an other object", ValidatorSeverity.Error)]
        [ValidResourceFile("Resource file is not valid", ValidatorSeverity.Error)]
        [ResourceCodeAccess("Resource file is not supported", ValidatorSeverity.Error)]
        [TextIsValidName("Use valid name for resource name", ValidatorSeverity.Warning)]
        [TextNotEmpty("Name should not be empty", ValidatorSeverity.Error)]
        [IsValidResourceKey("This resource name is invalid", ValidatorSeverity.Error)]
        [IsResourceKeyUsed("This name used by an other object", ValidatorSeverity.Error)]
        private System.Windows.Forms.ComboBox cmbResourceName;
        private TextBox txtIdentifier;

        /// <summary>
        /// The file comes from the workflow, so this page offers no choice of resource file.
        /// </summary>
        public ResourceFile SelectedResourceFile
        {
            get { return workflow.ResourceFile; }
        }


        #region IResourceFileSelector Members

        public string CurrentStringValue
        {
            get { return workflow.ResourceStringValue; }
        }

        /// <summary>
        /// No literals are offered, since a rename works on the existing key rather than on string
        /// literals.
        /// </summary>
        public IExpression[] GetLiterals()
        {
            return EmptyArray<IExpression>.Instance;
        }

        #endregion

        #region IValidatorProvider Members

        public IEnumerable<IValidator> Validators
        {
            get
            {
                // Adds a single error when the text equals the original name; the comparison is
                // case-sensitive, so "Title" renamed to "title" passes.
                return new IValidator[]{
                    new TextValidator(
                        this.cmbResourceName,
                        ValidatorSeverity.Error,
                        new JetBrains.UI.RichText.RichText(SR.TheNewNameIsSameAsOriginal),
                        delegate(string s) { return s != resourceName; }),
                    };

            }
        }

        #endregion

        #region CustomPageBase Members

        public override bool Initialize(IProgressIndicator progressIndicator)
        {
            cmbResourceName.Items.Clear();
            // Names follow the variable or parameter naming style; the first one is selected,
            // which changes the text and so runs CmbResourceKeyTextChanged.
            foreach (string s in namesCollection.GetNames(DefaultNamingStyle.NamingEntityKind.VariableOrParameter))
            {
                cmbResourceName.Items.Add(s);
            }
            if (cmbResourceName.Items.Count > 0)
                cmbResourceName.SelectedIndex = 0;
            else
                cmbResourceName.Text = string.Empty;
            // Moves focus forward in tab order from the combo box, counting only tab stops and not
            // wrapping.
            SelectNextControl(cmbResourceName, true, true, false, false);
            return true;
        }

        public override bool ConfirmBeforeShow()
        {
            return true;
        }

        /// <summary>
        /// The page is stale as soon as any pointer fails to resolve to a valid element.
        /// </summary>
        public override bool RefreshContents(IProgressIndicator progressIndicator)
        {
            foreach (IElementPointer<IDeclaredElement> pointer in elementPointers)
            {
                IDeclaredElement element = pointer.FindDeclaredElement();
                if ((element == null) || (!element.IsValid()))
                    return false;
            }
            return true;
        }

        public override ICustomPage Commit(IProgressIndicator progressIndicator, CustomPageCommitFlags flags)
        {
            // Null means no page follows this one.
            return null;
        }

        #endregion

        /// <summary>
        /// Raises the continue-enabled change on every edit, then shows the identifier the code
        /// provider derives from the typed name.
        /// </summary>
        private void CmbResourceKeyTextChanged(object sender, EventArgs e)
        {
            OnContinueEnabledChanged(e);
            var manager = resourceManager.GetCodeProvider(SelectedResourceFile);
            string name = manager.VerifyResourceName(cmbResourceName.Text);
            txtIdentifier.Text = name;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two labels, the combo box and the read-only identifier box; only the combo box's
        /// TextChanged event is wired to a handler.
        /// </summary>
        private void InitializeComponent()
        {
            cmbResourceName = new ComboBox();
            txtIdentifier = new TextBox();
            Label lblName = new Label();
            Label lblIdentifier = new Label();
            SuspendLayout();

            lblName.AutoSize = true;
            lblName.Location = new Point(3, 21);
            lblName.Name = "lblName";
            lblName.Size = new Size(87, 13);
            lblName.TabIndex = 0;
            lblName.Text = "Resource Name:";

            lblIdentifier.AutoSize = true;
            lblIdentifier.Location = new Point(3, 48);
            lblIdentifier.Name = "lblIdentifier";
            lblIdentifier.Size = new Size(81, 13);
            lblIdentifier.TabIndex = 2;
            lblIdentifier.Text = "Identifier Name:";

            cmbResourceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cmbResourceName.FormattingEnabled = true;
            cmbResourceName.Location = new Point(96, 18);
            cmbResourceName.Name = "cmbResourceName";
            cmbResourceName.Size = new Size(258, 21);
            cmbResourceName.TabIndex = 1;
            cmbResourceName.TextChanged += new EventHandler(CmbResourceKeyTextChanged);

            txtIdentifier.Location = new Point(96, 45);
            txtIdentifier.Name = "txtIdentifier";
            txtIdentifier.ReadOnly = true;
            txtIdentifier.Size = new Size(258, 20);
            txtIdentifier.TabIndex = 3;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(txtIdentifier);
            Controls.Add(lblIdentifier);
            Controls.Add(cmbResourceName);
            Controls.Add(lblName);
            Name = "InitialPage";
            Size = new Size(432, 99);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
