namespace SydeLor.RGreatEx.UI.Refactoring.MoveStringToResource.FromEditor
{
  using SydeLor.RGreatEx.Validators;
  using System.Windows.Forms;
  using JetBrains.CommonControls.Validation;
  using JetBrains.ReSharper.CodeInsight.Services.Util;

  partial class InitialPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.cmbResourceFile = new System.Windows.Forms.ComboBox();
      this.chkMoveSameStrings = new System.Windows.Forms.CheckBox();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.dgvResourceStrings = new System.Windows.Forms.DataGridView();
      this.cmbResourceKey = new System.Windows.Forms.ComboBox();
      this.chkOptimizeUsings = new System.Windows.Forms.CheckBox();
      this.columnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.columnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
      System.Windows.Forms.Label lblResourceFile = new System.Windows.Forms.Label();
      System.Windows.Forms.Label lblResourceName = new System.Windows.Forms.Label();
      this.groupBox1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dgvResourceStrings)).BeginInit();
      this.SuspendLayout();
      // 
      // cmbResourceFile
      // 
      this.cmbResourceFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmbResourceFile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbResourceFile.FormattingEnabled = true;
      this.cmbResourceFile.Location = new System.Drawing.Point(86, 0);
      this.cmbResourceFile.Name = "cmbResourceFile";
      this.cmbResourceFile.Size = new System.Drawing.Size(286, 21);
      this.cmbResourceFile.TabIndex = 4;
      this.cmbResourceFile.SelectedIndexChanged += new System.EventHandler(this.OnCmbResourceFileSelectedIndexChanged);
      // 
      // chkMoveSameStrings
      // 
      this.chkMoveSameStrings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.chkMoveSameStrings.AutoSize = true;
      this.chkMoveSameStrings.Checked = true;
      this.chkMoveSameStrings.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkMoveSameStrings.Location = new System.Drawing.Point(0, 300);
      this.chkMoveSameStrings.Name = "chkMoveSameStrings";
      this.chkMoveSameStrings.Size = new System.Drawing.Size(209, 17);
      this.chkMoveSameStrings.TabIndex = 2;
      this.chkMoveSameStrings.Text = "Apply for same strings in the project {0}";
      // 
      // groupBox1
      // 
      this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.groupBox1.Controls.Add(this.dgvResourceStrings);
      this.groupBox1.Location = new System.Drawing.Point(3, 29);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(414, 237);
      this.groupBox1.TabIndex = 5;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Resource File Strings:";
      // 
      // dgvResourceStrings
      // 
      this.dgvResourceStrings.AllowUserToAddRows = false;
      this.dgvResourceStrings.AllowUserToDeleteRows = false;
      this.dgvResourceStrings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvResourceStrings.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.columnName,
            this.columnValue});
      this.dgvResourceStrings.Dock = System.Windows.Forms.DockStyle.Fill;
      this.dgvResourceStrings.Location = new System.Drawing.Point(3, 16);
      this.dgvResourceStrings.MultiSelect = false;
      this.dgvResourceStrings.Name = "dgvResourceStrings";
      this.dgvResourceStrings.ReadOnly = true;
      this.dgvResourceStrings.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dgvResourceStrings.Size = new System.Drawing.Size(408, 218);
      this.dgvResourceStrings.TabIndex = 0;
      // 
      // cmbResourceKey
      // 
      this.cmbResourceKey.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.cmbResourceKey.FormattingEnabled = true;
      this.cmbResourceKey.Location = new System.Drawing.Point(94, 272);
      this.cmbResourceKey.Name = "cmbResourceKey";
      this.cmbResourceKey.Size = new System.Drawing.Size(261, 21);
      this.cmbResourceKey.TabIndex = 1;
      this.cmbResourceKey.SelectedIndexChanged += new System.EventHandler(this.OnTxtResourceKeyTextChanged);
      this.cmbResourceKey.TextUpdate += new System.EventHandler(this.OnTxtResourceKeyTextChanged);
      // 
      // chkOptimizeUsings
      // 
      this.chkOptimizeUsings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      this.chkOptimizeUsings.AutoSize = true;
      this.chkOptimizeUsings.Checked = true;
      this.chkOptimizeUsings.CheckState = System.Windows.Forms.CheckState.Checked;
      this.chkOptimizeUsings.Location = new System.Drawing.Point(0, 323);
      this.chkOptimizeUsings.Name = "chkOptimizeUsings";
      this.chkOptimizeUsings.Size = new System.Drawing.Size(142, 17);
      this.chkOptimizeUsings.TabIndex = 2;
      this.chkOptimizeUsings.Text = "Optimize using directives";
      // 
      // columnName
      // 
      this.columnName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.columnName.FillWeight = 20F;
      this.columnName.HeaderText = "Name";
      this.columnName.MinimumWidth = 100;
      this.columnName.Name = "columnName";
      this.columnName.ReadOnly = true;
      // 
      // columnValue
      // 
      this.columnValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.columnValue.FillWeight = 80F;
      this.columnValue.HeaderText = "Value";
      this.columnValue.MinimumWidth = 200;
      this.columnValue.Name = "columnValue";
      this.columnValue.ReadOnly = true;
      // 
      // lblResourceFile
      // 
      lblResourceFile.Location = new System.Drawing.Point(0, 3);
      lblResourceFile.Name = "lblResourceFile";
      lblResourceFile.Size = new System.Drawing.Size(80, 16);
      lblResourceFile.TabIndex = 3;
      lblResourceFile.Text = "Resource File:";
      // 
      // lblResourceKey
      // 
      lblResourceName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
      lblResourceName.Location = new System.Drawing.Point(-3, 275);
      lblResourceName.Name = "lblResourceKey";
      lblResourceName.Size = new System.Drawing.Size(91, 16);
      lblResourceName.TabIndex = 0;
      lblResourceName.Text = "Resource Name:";
      // 
      // InitialPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cmbResourceKey);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.chkOptimizeUsings);
      this.Controls.Add(this.chkMoveSameStrings);
      this.Controls.Add(lblResourceName);
      this.Controls.Add(lblResourceFile);
      this.Controls.Add(this.cmbResourceFile);
      this.Description = "Selected resource file and name will be used for string {0}.";
      this.Name = "InitialPage";
      this.Title = "Choose resource file and name";
      this.groupBox1.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dgvResourceStrings)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private GroupBox groupBox1;
    private DataGridView dgvResourceStrings;
    private CheckBox chkMoveSameStrings;
    private CheckBox chkOptimizeUsings;
    private DataGridViewTextBoxColumn columnName;
    private DataGridViewTextBoxColumn columnValue;

    [ValidResourceFile("Resource file is not valid", ValidatorSeverity.ERROR)]
    [ResourceCodeAccess("Resource file is not supported", ValidatorSeverity.ERROR)]
    private ComboBox cmbResourceFile;

    [IsValidResourceKey("This resource name is invalid", ValidatorSeverity.ERROR)]
    [IsResourceKeyUsed("This name used by an other object", ValidatorSeverity.ERROR)]
    [TextNotEmpty("Name should not be empty", ValidatorSeverity.ERROR)]
    [IsCodeAccessorUsed("This name conflicts with an other object", ValidatorSeverity.ERROR)]
    [UsePresentResourceKey("String already exists with name '{0}'", ValidatorSeverity.WARNING)]
    [TextIsValidName("Use valid name for resource name", ValidatorSeverity.WARNING)]
    private ComboBox cmbResourceKey;
  }
}
