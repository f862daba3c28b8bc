using JetBrains.UI.Options;

namespace SydeLor.RGreatEx.UI.Options.Languages
{
  partial class CSharpOptionPage
  {

    /// <summary> 
    /// Освободить все используемые ресурсы.
    /// </summary>
    /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Код, автоматически созданный конструктором компонентов

    /// <summary> 
    /// Требуемый метод для поддержки конструктора — не изменяйте 
    /// содержимое этого метода с помощью редактора кода.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CSharpOptionPage));
      this.chkSuppressUseResourceWarning = new System.Windows.Forms.CheckBox();
      this.cmbSuppressMoveStringWarning = new System.Windows.Forms.ComboBox();
      this.chkSuppressMoveStringWarning = new System.Windows.Forms.CheckBox();
      this.cmbSuppressUseResourceWarning = new System.Windows.Forms.ComboBox();
      this.cmbSuggestions = new System.Windows.Forms.ComboBox();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.txtUserTemplate = new System.Windows.Forms.TextBox();
      var gbHighlightings = new System.Windows.Forms.GroupBox();
      var gbSuggestions = new System.Windows.Forms.GroupBox();
      var label3 = new System.Windows.Forms.Label();
      var label2 = new System.Windows.Forms.Label();
      gbHighlightings.SuspendLayout();
      gbSuggestions.SuspendLayout();
      this.SuspendLayout();
      // 
      // gbHighlightings
      // 
      gbHighlightings.Controls.Add(this.chkSuppressUseResourceWarning);
      gbHighlightings.Controls.Add(this.cmbSuppressMoveStringWarning);
      gbHighlightings.Controls.Add(this.chkSuppressMoveStringWarning);
      gbHighlightings.Controls.Add(this.cmbSuppressUseResourceWarning);
      gbHighlightings.Location = new System.Drawing.Point(10, 10);
      gbHighlightings.Name = "gbHighlightings";
      gbHighlightings.Size = new System.Drawing.Size(486, 75);
      gbHighlightings.TabIndex = 2;
      gbHighlightings.TabStop = false;
      gbHighlightings.Text = "Warnings";
      // 
      // chkSuppressUseResourceWarning
      // 
      this.chkSuppressUseResourceWarning.AutoSize = true;
      this.chkSuppressUseResourceWarning.Location = new System.Drawing.Point(6, 17);
      this.chkSuppressUseResourceWarning.Name = "chkSuppressUseResourceWarning";
      this.chkSuppressUseResourceWarning.Size = new System.Drawing.Size(252, 17);
      this.chkSuppressUseResourceWarning.TabIndex = 1;
      this.chkSuppressUseResourceWarning.Text = "Suppress \"Use Resource Instead of String\" for :";
      this.chkSuppressUseResourceWarning.UseVisualStyleBackColor = true;
      // 
      // cmbSuppressMoveStringWarning
      // 
      this.cmbSuppressMoveStringWarning.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbSuppressMoveStringWarning.FormattingEnabled = true;
      this.cmbSuppressMoveStringWarning.Location = new System.Drawing.Point(264, 38);
      this.cmbSuppressMoveStringWarning.Name = "cmbSuppressMoveStringWarning";
      this.cmbSuppressMoveStringWarning.Size = new System.Drawing.Size(142, 21);
      this.cmbSuppressMoveStringWarning.TabIndex = 4;
      // 
      // chkSuppressMoveStringWarning
      // 
      this.chkSuppressMoveStringWarning.AutoSize = true;
      this.chkSuppressMoveStringWarning.Location = new System.Drawing.Point(6, 40);
      this.chkSuppressMoveStringWarning.Name = "chkSuppressMoveStringWarning";
      this.chkSuppressMoveStringWarning.Size = new System.Drawing.Size(226, 17);
      this.chkSuppressMoveStringWarning.TabIndex = 3;
      this.chkSuppressMoveStringWarning.Text = "Suppress \"Move String To Resource\" for :";
      this.chkSuppressMoveStringWarning.UseVisualStyleBackColor = true;
      // 
      // cmbSuppressUseResourceWarning
      // 
      this.cmbSuppressUseResourceWarning.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbSuppressUseResourceWarning.FormattingEnabled = true;
      this.cmbSuppressUseResourceWarning.Location = new System.Drawing.Point(264, 15);
      this.cmbSuppressUseResourceWarning.Name = "cmbSuppressUseResourceWarning";
      this.cmbSuppressUseResourceWarning.Size = new System.Drawing.Size(142, 21);
      this.cmbSuppressUseResourceWarning.TabIndex = 2;
      // 
      // gbSuggestions
      // 
      gbSuggestions.Controls.Add(label3);
      gbSuggestions.Controls.Add(label2);
      gbSuggestions.Controls.Add(this.cmbSuggestions);
      gbSuggestions.Controls.Add(this.textBox1);
      gbSuggestions.Controls.Add(this.txtUserTemplate);
      gbSuggestions.Location = new System.Drawing.Point(10, 98);
      gbSuggestions.Name = "gbSuggestions";
      gbSuggestions.Size = new System.Drawing.Size(486, 145);
      gbSuggestions.TabIndex = 1;
      gbSuggestions.TabStop = false;
      gbSuggestions.Text = "Resource name";
      // 
      // label3
      // 
      label3.AutoSize = true;
      label3.Location = new System.Drawing.Point(6, 43);
      label3.Name = "label3";
      label3.Size = new System.Drawing.Size(78, 13);
      label3.TabIndex = 2;
      label3.Text = "User template :";
      // 
      // label2
      // 
      label2.AutoSize = true;
      label2.Location = new System.Drawing.Point(6, 16);
      label2.Name = "label2";
      label2.Size = new System.Drawing.Size(78, 13);
      label2.TabIndex = 0;
      label2.Text = "Use by default:";
      // 
      // cmbSuggestions
      // 
      this.cmbSuggestions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cmbSuggestions.FormattingEnabled = true;
      this.cmbSuggestions.Location = new System.Drawing.Point(90, 13);
      this.cmbSuggestions.Name = "cmbSuggestions";
      this.cmbSuggestions.Size = new System.Drawing.Size(142, 21);
      this.cmbSuggestions.TabIndex = 1;
      // 
      // textBox1
      // 
      this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
      this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.textBox1.Location = new System.Drawing.Point(90, 66);
      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.ReadOnly = true;
      this.textBox1.Size = new System.Drawing.Size(308, 65);
      this.textBox1.TabIndex = 3;
      this.textBox1.Text = resources.GetString("textBox1.Text");
      // 
      // txtUserTemplate
      // 
      this.txtUserTemplate.Location = new System.Drawing.Point(90, 40);
      this.txtUserTemplate.Name = "txtUserTemplate";
      this.txtUserTemplate.Size = new System.Drawing.Size(390, 20);
      this.txtUserTemplate.TabIndex = 3;
      // 
      // CSharpOptionPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(gbSuggestions);
      this.Controls.Add(gbHighlightings);
      this.MinimumSize = new System.Drawing.Size(508, 252);
      this.Name = "CSharpOptionPage";
      this.Size = new System.Drawing.Size(508, 252);
      gbHighlightings.ResumeLayout(false);
      gbHighlightings.PerformLayout();
      gbSuggestions.ResumeLayout(false);
      gbSuggestions.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

  }
}
