using System.Windows.Forms;
using JetBrains.CommonControls.Validation;
using JetBrains.ReSharper.Feature.Services.Validators;
using SydeLor.RGreatEx.Validators;

namespace SydeLor.RGreatEx.UI.Refactoring.Resource.RenameEntry {
  partial class InitialPage : RefactoringPageBase, IValidatorProvider {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      cmbResourceName = new ComboBox();
      txtIdentifier = new TextBox();
      Label lblName = new Label();
      Label lblIdentifier = new Label();
      SuspendLayout();
      // 
      // lblName
      // 
      lblName.AutoSize = true;
      lblName.Location = new System.Drawing.Point(3, 21);
      lblName.Name = "lblName";
      lblName.Size = new System.Drawing.Size(87, 13);
      lblName.TabIndex = 0;
      lblName.Text = "Resource Name:";
      // 
      // lblIdentifier
      // 
      lblIdentifier.AutoSize = true;
      lblIdentifier.Location = new System.Drawing.Point(3, 48);
      lblIdentifier.Name = "lblIdentifier";
      lblIdentifier.Size = new System.Drawing.Size(81, 13);
      lblIdentifier.TabIndex = 2;
      lblIdentifier.Text = "Identifier Name:";
      // 
      // cmbResourceName
      // 
      cmbResourceName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      cmbResourceName.FormattingEnabled = true;
      cmbResourceName.Location = new System.Drawing.Point(96, 18);
      cmbResourceName.Name = "cmbResourceName";
      cmbResourceName.Size = new System.Drawing.Size(258, 21);
      cmbResourceName.TabIndex = 1;
      cmbResourceName.TextChanged += CmbResourceKeyTextChanged;
      // 
      // txtIdentifier
      // 
      txtIdentifier.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      txtIdentifier.Location = new System.Drawing.Point(96, 45);
      txtIdentifier.Name = "txtIdentifier";
      txtIdentifier.ReadOnly = true;
      txtIdentifier.Size = new System.Drawing.Size(258, 20);
      txtIdentifier.TabIndex = 3;
      // 
      // InitialPage
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      Controls.Add(txtIdentifier);
      Controls.Add(lblIdentifier);
      Controls.Add(cmbResourceName);
      Controls.Add(lblName);
      Name = "InitialPage";
      Size = new System.Drawing.Size(432, 99);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private TextBox txtIdentifier;

    [ValidResourceFile("Resource file is not valid", ValidatorSeverity.Error)]
    [IsValidResourceKey("This resource name is invalid", ValidatorSeverity.Error)]
    [ResourceCodeAccess("Resource file is not supported", ValidatorSeverity.Error)]
    [IsCodeAccessorUsed("This name conflicts with an other object", ValidatorSeverity.Error)]
    [TextNotEmpty("Name should not be empty", ValidatorSeverity.Error)]
    [TextIsValidName("Use valid name for resource name", ValidatorSeverity.Warning)]
    [IsResourceKeyUsed("This name used by an other object", ValidatorSeverity.Error)]
    private ComboBox cmbResourceName;
  }
}
