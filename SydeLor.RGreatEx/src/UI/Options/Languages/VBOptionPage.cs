/*
 * Options page for Visual Basic .NET, shown under the localization options parent, that edits the
 * suggestion kind and user template of VBOptions. The constructor fills the combo box with four
 * SuggestionsKind choices, InitializeUI loads the current values into the controls, and PressOk
 * writes them back to VBOptions.Instance before the base class finishes. The read-only multiline
 * textBox1 shows text loaded from the form's resources.
 */
namespace SydeLor.RGreatEx.UI.Options.Languages
{
    using System.Windows.Forms;

    using JetBrains.UI.Options;

    using SydeLor.RGreatEx.Common;
    using SydeLor.RGreatEx.Options;
    using SydeLor.RGreatEx.Options.Languages;
    using SydeLor.RGreatEx.Resources;
    using SR = SydeLor.RGreatEx.Resources.SR;

    [OptionsPage(
       VBOptions.ID, 
       TITLE, 
       IMG, 
       ParentId = "SydeLor.RGreatEx.Options.LocalizationOptions", 
       Sequence = 2.0,
       SupportedEditions = new[] { "Vbnet" })]
    public class VBOptionPage : OptionPageBase
    {
      #region Constants 

        private const string TITLE = "Visual Basic .NET";
        private const string IMG = "VisualBasic.png";
        #endregion 

      #region Fields 

        private ComboBox cmbSuggestions;
        private TextBox textBox1;
        private TextBox txtUserTemplate;
        #endregion 

      #region Constructors and Destructors 

        public VBOptionPage(IOptionsDialog dialog) : base(dialog, VBOptions.ID)
        {
            this.InitializeComponent();
            // InitializeUI picks an item by index from the enum's integer value, so this order
            // must match the numeric values of SuggestionsKind.
            this.cmbSuggestions.Items.Add(
                new ComboBoxItem<SuggestionsKind>(SR.Smart, SuggestionsKind.Smart));
            this.cmbSuggestions.Items.Add(
                new ComboBoxItem<SuggestionsKind>(SR.UserTemplate, SuggestionsKind.UserTemplate));
            this.cmbSuggestions.Items.Add(
                new ComboBoxItem<SuggestionsKind>(SR.Shortest, SuggestionsKind.Shortest));
            this.cmbSuggestions.Items.Add(
                new ComboBoxItem<SuggestionsKind>(SR.Longest, SuggestionsKind.Longest));
        }
        #endregion 

      #region Methods 

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void InitializeUI()
        {
            base.InitializeUI();
            // The enum's integer value is used directly as the list index.
            this.cmbSuggestions.SelectedIndex = (int)VBOptions.Instance.SuggestionsKind;
            this.txtUserTemplate.Text = VBOptions.Instance.SuggestionUserTemplate;
        }

        protected override bool PressOk()
        {
            // The selected item's Value is stored, not its index.
            VBOptions.Instance.SuggestionsKind = ((ComboBoxItem<SuggestionsKind>)this.cmbSuggestions.SelectedItem).Value;
            VBOptions.Instance.SuggestionUserTemplate = this.txtUserTemplate.Text;
            return base.PressOk();
        }

        // Designer layout: one group box holding two labels, the suggestion combo box, the
        // template text box and the read-only help text box.
        private void InitializeComponent()
        {
            this.cmbSuggestions = new System.Windows.Forms.ComboBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.txtUserTemplate = new System.Windows.Forms.TextBox();
            System.Windows.Forms.GroupBox gbSuggestions;
            System.Windows.Forms.Label label3;
            System.Windows.Forms.Label label2;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VBOptionPage));
            gbSuggestions = new System.Windows.Forms.GroupBox();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            gbSuggestions.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbSuggestions
            // 
            gbSuggestions.Controls.Add(label3);
            gbSuggestions.Controls.Add(label2);
            gbSuggestions.Controls.Add(this.cmbSuggestions);
            gbSuggestions.Controls.Add(this.textBox1);
            gbSuggestions.Controls.Add(this.txtUserTemplate);
            gbSuggestions.Location = new System.Drawing.Point(10, 10);
            gbSuggestions.Name = "gbSuggestions";
            gbSuggestions.Size = new System.Drawing.Size(486, 145);
            gbSuggestions.TabIndex = 2;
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
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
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
            // VBOptionPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(gbSuggestions);
            this.MinimumSize = new System.Drawing.Size(506, 169);
            this.Name = "VBOptionPage";
            this.Size = new System.Drawing.Size(506, 169);
            gbSuggestions.ResumeLayout(false);
            gbSuggestions.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion 

      #region Other Members 

        private System.ComponentModel.IContainer components = null;
        #endregion
    }
}
