/*
 * Asks the user to confirm that error details will be emailed. A checkbox controls whether the
 * prompt appears again. The checkbox state is stored, inverted, as a string in the user context
 * defaults. That key has the same name FormShowExceptionDetail reads to decide whether to show the
 * prompt.
 */
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.WindowsControls
{
    public class FormShowSendEmailInfo : OKCancelDialogForm
    {
        /// <summary>
        /// Key shared with the reader in FormShowExceptionDetail, which uses the same literal.
        /// </summary>
        public const string SEND_EMAIL_INFO = "ShowSendEmailInfoDialog";
        private System.ComponentModel.IContainer components;
        private Label labelSendEmail;
        private CheckBox checkBoxShowEmailDialog;

        public FormShowSendEmailInfo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stores the negation of the checkbox: ticking "do not show" saves "False", and clearing
        /// it saves "True".
        /// </summary>
        private void checkBoxShowEmailDialog_CheckedChanged(object sender, System.EventArgs e)
        {
            // The first change creates the default. Later changes overwrite its Value.
            if (JaldaLinContext.UserContext.IndexOfDefault(SEND_EMAIL_INFO) == -1)
            {
                JaldaLinContext.UserContext.DepositDefault(
                    SEND_EMAIL_INFO,
                    (!checkBoxShowEmailDialog.Checked).ToString());
            }
            else
            {
                JaldaLinContext.UserContext[SEND_EMAIL_INFO].Value = (!checkBoxShowEmailDialog.Checked).ToString();
            }
        }

        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            labelSendEmail.Text = Localizable.Controls.FormShowSendEmailInfo_labelSendEmail_Text;
            checkBoxShowEmailDialog.Text = Localizable.Controls.FormShowSendEmailInfo_checkBoxShowEmailDialog_Text;
            Text = Localizable.Controls.FormShowSendEmailInfo_Text;
        }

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

        #region [Windows Form Designer generated code]

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelSendEmail = new System.Windows.Forms.Label();
            checkBoxShowEmailDialog = new System.Windows.Forms.CheckBox();
            panelBody.SuspendLayout();
            SuspendLayout();
            // 
            // panelBody
            // 
            panelBody.Controls.Add(checkBoxShowEmailDialog);
            panelBody.Controls.Add(labelSendEmail);
            panelBody.Margin = new System.Windows.Forms.Padding(5);
            panelBody.Size = new System.Drawing.Size(609, 138);
            // 
            // labelSendEmail
            // 
            labelSendEmail.AutoEllipsis = true;
            labelSendEmail.Location = new System.Drawing.Point(37, 18);
            labelSendEmail.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelSendEmail.Name = "labelSendEmail";
            labelSendEmail.Size = new System.Drawing.Size(531, 60);
            labelSendEmail.TabIndex = 0;
            labelSendEmail.Text = "Email will be sent to support team about the error. Application will use the default\r\nemail client to send the details, Do you wish to continue ?\r\n";
            // 
            // checkBoxShowEmailDialog
            // 
            checkBoxShowEmailDialog.AutoEllipsis = true;
            checkBoxShowEmailDialog.AutoSize = true;
            checkBoxShowEmailDialog.Location = new System.Drawing.Point(41, 82);
            checkBoxShowEmailDialog.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            checkBoxShowEmailDialog.Name = "checkBoxShowEmailDialog";
            checkBoxShowEmailDialog.Size = new System.Drawing.Size(365, 21);
            checkBoxShowEmailDialog.TabIndex = 1;
            checkBoxShowEmailDialog.Text = "Do not show this prompt next time when email is sent.";
            checkBoxShowEmailDialog.UseVisualStyleBackColor = true;
            checkBoxShowEmailDialog.CheckedChanged += checkBoxShowEmailDialog_CheckedChanged;
            // 
            // FormShowSendEmailInfo
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(609, 166);
            helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            Margin = new System.Windows.Forms.Padding(7, 6, 7, 6);
            Name = "FormShowSendEmailInfo";
            ShowCancel = true;
            helpProvider.SetShowHelp(this, true);
            Text = "Send Email";
            panelBody.ResumeLayout(false);
            panelBody.PerformLayout();
            ResumeLayout(false);
        }

        #endregion
    }
}
