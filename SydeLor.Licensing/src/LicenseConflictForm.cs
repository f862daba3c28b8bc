/*
 * Shows a dialog saying the same license is in use on another host, naming that host, the product
 * and the other user, and offering Purchase and Close buttons. The constructor builds the controls
 * first and then fills the placeholders in the description label's template; Purchase opens the
 * stored purchase page and Close shuts the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using SydeLor.Annotations;
using JetBrains.Util;

namespace SydeLor.Licensing
{
    public class LicenseConflictForm : Form
    {
        private Label lblDescription;

        private readonly string purchasePage;

        public LicenseConflictForm([NotNull] IPAddress anotherHostAddress, [NotNull] string userName, 
            [NotNull] string productName, [NotNull] string purchasePage)
        {
            // All four arguments are required, and a null one fails before any control is created.
            if (anotherHostAddress == null) throw new ArgumentNullException("anotherHostAddress");
            if (userName == null) throw new ArgumentNullException("userName");
            if (productName == null) throw new ArgumentNullException("productName");
            if (purchasePage == null) throw new ArgumentNullException("purchasePage");

            // This must run before lblDescription is used, because it creates the label and sets
            // its format template.
            InitializeComponent();
            this.purchasePage = purchasePage;
            Text = productName;

            string hostAddress = anotherHostAddress.ToString();
            try
            {
                IPHostEntry hostEntry = Dns.GetHostEntry(anotherHostAddress);
                if (hostEntry.HostName != null) hostAddress = string.Format("{0} ({1})", hostEntry.HostName, hostAddress);
            }
            catch (Exception e)
            {
                // A failed lookup is logged and not rethrown, so the message falls back to the
                // plain address.
                Logger.LogExceptionSilently(e);
            }

            // The template's {0} is the host, {1} the product taken from Text set above, and {2}
            // the user name.
            lblDescription.Text = string.Format(lblDescription.Text, hostAddress, Text, userName);

            this.purchasePage = purchasePage;
        }

        private void OnBtnCloseClick(object sender, EventArgs e)
        {
            Close();
        }

        private void OnBtnPurcasheClick(object sender, EventArgs e)
        {
            Process.Start(purchasePage);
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

        /// <summary>
        /// The buttons are locals kept alive through Controls and their Click handlers; only
        /// lblDescription is a field, because the constructor formats it.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblDescription = new Label();
            Button btnClose = new Button();
            Button btnPurcashe = new Button();
            SuspendLayout();
            // 
            // btnClose
            // 
            btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(399, 93);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 0;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += OnBtnCloseClick;
            // 
            // btnPurcashe
            // 
            btnPurcashe.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnPurcashe.Location = new Point(318, 93);
            btnPurcashe.Name = "btnPurcashe";
            btnPurcashe.Size = new Size(75, 23);
            btnPurcashe.TabIndex = 0;
            btnPurcashe.Text = "Purchase";
            btnPurcashe.UseVisualStyleBackColor = true;
            btnPurcashe.Click += OnBtnPurcasheClick;
            // 
            // lblDescription
            // 
            this.lblDescription.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
            this.lblDescription.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.lblDescription.Location = new Point(12, 9);
            this.lblDescription.Name = "lblDescription";
            this.lblDescription.Size = new Size(462, 76);
            this.lblDescription.TabIndex = 1;
            this.lblDescription.Text = "Another instance of {1} with the same license is running on {0} by {2}. \r\n\r\nPurc" +
    "ashe or enter another license.\r\nOtherway {1} at Your computer will be disabled." +
    "";
            // 
            // LicenseConflictForm
            // 
            this.AcceptButton = btnPurcashe;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = btnClose;
            this.ClientSize = new Size(486, 128);
            this.Controls.Add(this.lblDescription);
            this.Controls.Add(btnPurcashe);
            this.Controls.Add(btnClose);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(494, 162);
            this.Name = "LicenseConflictForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Show;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Product Name";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
