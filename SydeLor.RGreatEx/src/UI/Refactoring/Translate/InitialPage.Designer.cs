namespace SydeLor.RGreatEx.UI.Refactoring.Translate
{
    partial class InitialPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        private void InitializeComponent() {
            this.btnTranslate = new System.Windows.Forms.Button();
            this.cmbLanguageTo = new System.Windows.Forms.ComboBox();
            this.cmbTranslationService = new System.Windows.Forms.ComboBox();
            this.cmbLanguageFrom = new System.Windows.Forms.ComboBox();
            this.txtTranslatedText = new System.Windows.Forms.RichTextBox();
            this.lnkProxySettings = new System.Windows.Forms.LinkLabel();
            System.Windows.Forms.Label lblTranslationSrevice;
            System.Windows.Forms.Label lblFrom;
            System.Windows.Forms.Label lblTo;
            System.Windows.Forms.GroupBox grbTranslate;
            System.Windows.Forms.GroupBox grbTranslatedValue;
            lblTranslationSrevice = new System.Windows.Forms.Label();
            lblFrom = new System.Windows.Forms.Label();
            lblTo = new System.Windows.Forms.Label();
            grbTranslate = new System.Windows.Forms.GroupBox();
            grbTranslatedValue = new System.Windows.Forms.GroupBox();
            grbTranslate.SuspendLayout();
            grbTranslatedValue.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTranslationSrevice
            // 
            lblTranslationSrevice.AutoSize = true;
            lblTranslationSrevice.Location = new System.Drawing.Point(10, 20);
            lblTranslationSrevice.Name = "lblTranslationSrevice";
            lblTranslationSrevice.Size = new System.Drawing.Size(46, 13);
            lblTranslationSrevice.TabIndex = 0;
            lblTranslationSrevice.Text = "Service:";
            // 
            // lblFrom
            // 
            lblFrom.AutoSize = true;
            lblFrom.Location = new System.Drawing.Point(10, 47);
            lblFrom.Name = "lblFrom";
            lblFrom.Size = new System.Drawing.Size(81, 13);
            lblFrom.TabIndex = 2;
            lblFrom.Text = "Language from:";
            // 
            // lblTo
            // 
            lblTo.AutoSize = true;
            lblTo.Location = new System.Drawing.Point(10, 74);
            lblTo.Name = "lblTo";
            lblTo.Size = new System.Drawing.Size(70, 13);
            lblTo.TabIndex = 4;
            lblTo.Text = "Language to:";
            // 
            // grbTranslate
            // 
            grbTranslate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            grbTranslate.Controls.Add(this.lnkProxySettings);
            grbTranslate.Controls.Add(this.btnTranslate);
            grbTranslate.Controls.Add(lblFrom);
            grbTranslate.Controls.Add(this.cmbLanguageTo);
            grbTranslate.Controls.Add(this.cmbTranslationService);
            grbTranslate.Controls.Add(lblTranslationSrevice);
            grbTranslate.Controls.Add(this.cmbLanguageFrom);
            grbTranslate.Controls.Add(lblTo);
            grbTranslate.Location = new System.Drawing.Point(6, 3);
            grbTranslate.Name = "grbTranslate";
            grbTranslate.Size = new System.Drawing.Size(352, 131);
            grbTranslate.TabIndex = 0;
            grbTranslate.TabStop = false;
            grbTranslate.Text = "Settings:";
            // 
            // btnTranslate
            // 
            this.btnTranslate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTranslate.AutoSize = true;
            this.btnTranslate.Location = new System.Drawing.Point(261, 102);
            this.btnTranslate.Name = "btnTranslate";
            this.btnTranslate.Size = new System.Drawing.Size(61, 23);
            this.btnTranslate.TabIndex = 6;
            this.btnTranslate.Text = "Translate";
            this.btnTranslate.UseVisualStyleBackColor = true;
            this.btnTranslate.Click += new System.EventHandler(this.OnBtnTranslateClick);
            // 
            // cmbLanguageTo
            // 
            this.cmbLanguageTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLanguageTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguageTo.FormattingEnabled = true;
            this.cmbLanguageTo.Location = new System.Drawing.Point(97, 71);
            this.cmbLanguageTo.Name = "cmbLanguageTo";
            this.cmbLanguageTo.Size = new System.Drawing.Size(225, 21);
            this.cmbLanguageTo.TabIndex = 5;
            // 
            // cmbTranslationService
            // 
            this.cmbTranslationService.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbTranslationService.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTranslationService.FormattingEnabled = true;
            this.cmbTranslationService.Location = new System.Drawing.Point(97, 17);
            this.cmbTranslationService.Name = "cmbTranslationService";
            this.cmbTranslationService.Size = new System.Drawing.Size(225, 21);
            this.cmbTranslationService.TabIndex = 1;
            this.cmbTranslationService.SelectedIndexChanged += new System.EventHandler(this.OnTranslationServiceChanged);
            // 
            // cmbLanguageFrom
            // 
            this.cmbLanguageFrom.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cmbLanguageFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbLanguageFrom.FormattingEnabled = true;
            this.cmbLanguageFrom.Location = new System.Drawing.Point(97, 44);
            this.cmbLanguageFrom.Name = "cmbLanguageFrom";
            this.cmbLanguageFrom.Size = new System.Drawing.Size(225, 21);
            this.cmbLanguageFrom.TabIndex = 3;
            this.cmbLanguageFrom.SelectedIndexChanged += new System.EventHandler(this.OnLanguageFromChanged);
            // 
            // grbTranslatedValue
            // 
            grbTranslatedValue.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            grbTranslatedValue.Controls.Add(this.txtTranslatedText);
            grbTranslatedValue.Location = new System.Drawing.Point(6, 140);
            grbTranslatedValue.Name = "grbTranslatedValue";
            grbTranslatedValue.Size = new System.Drawing.Size(355, 165);
            grbTranslatedValue.TabIndex = 1;
            grbTranslatedValue.TabStop = false;
            grbTranslatedValue.Text = "Translated value:";
            // 
            // txtTranslatedText
            // 
            this.txtTranslatedText.AcceptsTab = true;
            this.txtTranslatedText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTranslatedText.Location = new System.Drawing.Point(3, 16);
            this.txtTranslatedText.Name = "txtTranslatedText";
            this.txtTranslatedText.Size = new System.Drawing.Size(349, 146);
            this.txtTranslatedText.TabIndex = 0;
            this.txtTranslatedText.Text = "";
            this.txtTranslatedText.WordWrap = false;
            this.txtTranslatedText.TextChanged += new System.EventHandler(this.OnTranslatedTextChanged);
            // 
            // lnkProxySettings
            // 
            this.lnkProxySettings.AutoSize = true;
            this.lnkProxySettings.Location = new System.Drawing.Point(10, 107);
            this.lnkProxySettings.Name = "lnkProxySettings";
            this.lnkProxySettings.Size = new System.Drawing.Size(72, 13);
            this.lnkProxySettings.TabIndex = 7;
            this.lnkProxySettings.TabStop = true;
            this.lnkProxySettings.Text = "Proxy settings";
            this.lnkProxySettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnLnkProxySettingsLinkClicked);
            // 
            // InitialPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(grbTranslatedValue);
            this.Controls.Add(grbTranslate);
            this.Description = "Select translation service and languages. Click the button \"Translate\" to transla" +
                "te resource value.";
            this.Name = "InitialPage";
            this.Size = new System.Drawing.Size(364, 310);
            this.Title = "Translate resource value";
            grbTranslate.ResumeLayout(false);
            grbTranslate.PerformLayout();
            grbTranslatedValue.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox cmbLanguageFrom;
        private System.Windows.Forms.ComboBox cmbLanguageTo;
        private System.Windows.Forms.RichTextBox txtTranslatedText;
        private System.Windows.Forms.ComboBox cmbTranslationService;
        private System.Windows.Forms.Button btnTranslate;
        private System.Windows.Forms.LinkLabel lnkProxySettings;
    }
}
