using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using SydeLor.Annotations;

namespace SydeLor.Licensing
{
    /// <summary>
    /// Asks for a licence key and signature, shows what they parse to and applies them only when valid.
    /// </summary>
    public class RegisterForm : Form
    {
        private TextBox txtKey;
        private TextBox txtSignature;
        private Label lblLicenseInfo;

        private readonly IProductLicense product;

        public RegisterForm([NotNull] IProductLicense product)
        {
            // Checked before InitializeComponent so that a null product fails before any control
            // is created.
            if (product == null) throw new ArgumentNullException("product");

            InitializeComponent();
            this.product = product;
            Text = string.Format("{0} {1}", product.Name, product.Version.ToString(3));
            PrintLicenseInfo(product.License, lblLicenseInfo);
        }

        public static void PrintLicenseInfo([NotNull] LicenseInfo info, [NotNull] Label label)
        {
            if (info == null) throw new ArgumentNullException("info");
            if (label == null) throw new ArgumentNullException("label");
            // No key at all reads as the designer's "not registered"; a key that does not parse, as the invalid-key text.
            label.Text = string.IsNullOrEmpty(info.Key) ? "not registered" : info.ToString();
        }

        private LicenseInfo ParseLicense()
        {
            // Trimmed, so whitespace around a pasted key or signature does not change the parse.
            return product.ParseLicense(txtKey.Text.Trim(), txtSignature.Text.Trim());
        }

        private void ShowParsed(LicenseInfo info)
        {
            lblLicenseInfo.Text = info.ToString();
            // Red marks any licence that is not valid, including one that parses but has expired.
            lblLicenseInfo.ForeColor = info.IsValid ? SystemColors.ControlText : Color.Red;
        }

        private void OnLicenseTextChanged(object sender, EventArgs e)
        {
            ShowParsed(ParseLicense());
        }

        private void OnBtnOkClick(object sender, EventArgs e)
        {
            // Parses again rather than reusing what the label shows, so the text present at click
            // time is what gets applied.
            LicenseInfo info = ParseLicense();
            ShowParsed(info);
            if (!info.IsValid)
                return;

            // Applies the parsed key and signature, not the raw text boxes.
            product.ApplyLicense(info.Key, info.Signature);
            // Setting DialogResult closes a modal form; Close also covers the form being shown
            // modeless.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void OnPurchaseLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(product.PurchasePage);
        }

        private void OnEvalLicenseLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(product.GetEvalLicensePage);
        }

        #region Designer
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.txtKey = new TextBox();
            this.txtSignature = new TextBox();
            this.lblLicenseInfo = new Label();
            Label lblKey = new Label();
            Label lblSignature = new Label();
            LinkLabel lnkPurchase = new LinkLabel();
            LinkLabel lnkEvalLicense = new LinkLabel();
            Button btnOk = new Button();
            Button btnCancel = new Button();
            SuspendLayout();
            // 
            // lblKey
            // 
            lblKey.AutoSize = true;
            lblKey.Location = new Point(12, 15);
            lblKey.Name = "lblKey";
            lblKey.Text = "License key:";
            // 
            // txtKey
            // 
            this.txtKey.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtKey.Location = new Point(90, 12);
            this.txtKey.Name = "txtKey";
            this.txtKey.Size = new Size(384, 20);
            this.txtKey.TabIndex = 0;
            this.txtKey.TextChanged += OnLicenseTextChanged;
            // 
            // lblSignature
            // 
            lblSignature.AutoSize = true;
            lblSignature.Location = new Point(12, 41);
            lblSignature.Name = "lblSignature";
            lblSignature.Text = "Signature:";
            // 
            // txtSignature
            // 
            this.txtSignature.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtSignature.Location = new Point(90, 38);
            this.txtSignature.Multiline = true;
            this.txtSignature.Name = "txtSignature";
            this.txtSignature.ScrollBars = ScrollBars.Vertical;
            this.txtSignature.Size = new Size(384, 90);
            this.txtSignature.TabIndex = 1;
            this.txtSignature.TextChanged += OnLicenseTextChanged;
            // 
            // lblLicenseInfo
            // 
            this.lblLicenseInfo.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lblLicenseInfo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.lblLicenseInfo.Location = new Point(12, 136);
            this.lblLicenseInfo.Name = "lblLicenseInfo";
            this.lblLicenseInfo.Size = new Size(462, 13);
            this.lblLicenseInfo.Text = "not registered";
            // 
            // lnkPurchase
            // 
            lnkPurchase.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lnkPurchase.AutoSize = true;
            lnkPurchase.Location = new Point(12, 165);
            lnkPurchase.Name = "lnkPurchase";
            lnkPurchase.TabIndex = 4;
            lnkPurchase.Text = "Purchase";
            lnkPurchase.LinkClicked += OnPurchaseLinkClicked;
            // 
            // lnkEvalLicense
            // 
            lnkEvalLicense.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lnkEvalLicense.AutoSize = true;
            lnkEvalLicense.Location = new Point(80, 165);
            lnkEvalLicense.Name = "lnkEvalLicense";
            lnkEvalLicense.TabIndex = 5;
            lnkEvalLicense.Text = "Get an evaluation license";
            lnkEvalLicense.LinkClicked += OnEvalLicenseLinkClicked;
            // 
            // btnOk
            // 
            btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOk.Location = new Point(318, 160);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(75, 23);
            btnOk.TabIndex = 2;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += OnBtnOkClick;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(399, 160);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // RegisterForm
            // 
            this.AcceptButton = btnOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(486, 195);
            this.Controls.Add(lblKey);
            this.Controls.Add(this.txtKey);
            this.Controls.Add(lblSignature);
            this.Controls.Add(this.txtSignature);
            this.Controls.Add(this.lblLicenseInfo);
            this.Controls.Add(lnkPurchase);
            this.Controls.Add(lnkEvalLicense);
            this.Controls.Add(btnOk);
            this.Controls.Add(btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(494, 229);
            this.Name = "RegisterForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Register";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
