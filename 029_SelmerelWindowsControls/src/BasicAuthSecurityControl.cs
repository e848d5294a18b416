/*
 * Shows a username and password entry panel and copies each edit into an OAuthTokenParam, raising
 * the base class's change notification every time. SetSecurity loads an existing Http-scheme
 * parameter object into the boxes. ApplyValidtion marks empty fields through the error provider.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Selmerel.Core;
using Selmerel.Core.RestApi;

namespace Selmerel.WindowsControls
{
    public class BasicAuthSecurityControl : ApiSecurityBaseControl
    {
        private IContainer components;
        private TextBox textBoxUserName;
        private Label labelPassword;
        private Label labelUserName;
        private TextBox textBoxPassword;
        private ErrorProvider errorProvider1;
       
        /// <summary>
        /// Chains to the parameterless constructor first, so the boxes and their handlers exist
        /// before a new parameter object tagged with the scheme is created.
        /// </summary>
        public BasicAuthSecurityControl(RestApiSecurity restApiSecurity):this()
        {
            SchemeType = restApiSecurity.Type;
            BasicAuthParams = new OAuthTokenParam { ApiSecuritySchemeType = SchemeType };
        }

        /// <summary>
        /// Leaves BasicAuthParams null, so it must be assigned before any text changes, because
        /// both handlers write into it.
        /// </summary>
        public BasicAuthSecurityControl()
        {
            InitializeComponent();
            
            textBoxPassword.TextChanged += TextBoxPassword_TextChanged;
            textBoxUserName.TextChanged += TextBoxUserName_TextChanged;
        }

        public OAuthTokenParam BasicAuthParams
        {
            get;
            set;
        }

        private void TextBoxUserName_TextChanged(object sender, EventArgs e)
        {
            BasicAuthParams.Username = textBoxUserName.Text;
            if (!string.IsNullOrEmpty(textBoxUserName.Text))
            {
                errorProvider1.SetError(textBoxUserName,string.Empty);
            }

            RaiseAuthListChanged();
        }

        private void TextBoxPassword_TextChanged(object sender, EventArgs e)
        {
            // The password is stored trimmed, so " pw " becomes "pw". The username is stored
            // exactly as typed.
            BasicAuthParams.Password.Value = textBoxPassword.Text.Trim();
            if (!string.IsNullOrEmpty(textBoxPassword.Text))
            {
                errorProvider1.SetError(textBoxPassword, string.Empty);
            }

            RaiseAuthListChanged();
        }
        public void SetSecurity(OAuthTokenParam basicAuthParams)
        {
            if (basicAuthParams != null &&
                basicAuthParams != null &&
                basicAuthParams.ApiSecuritySchemeType == ApiSecuritySchemeType.Http)
            {
                // Assigning Text below fires the TextChanged handlers, which write the values back
                // into this same object and can raise the change notification twice.
                BasicAuthParams = basicAuthParams;
                textBoxUserName.Text = BasicAuthParams.Username;
                textBoxPassword.Text = BasicAuthParams.Password.Value;
            }

        }

        public bool ApplyValidtion()
        {
            bool isValid = true;
            // Both fields are checked without returning early, so both error icons can show at
            // once. The handlers clear them once text is entered.
            if (string.IsNullOrEmpty(textBoxUserName.Text))
            {
                errorProvider1.SetError(textBoxUserName, "Please enter Username.");
                isValid = false;
            }
            
            if (string.IsNullOrEmpty(textBoxPassword.Text))
            {
                errorProvider1.SetError(textBoxPassword, "Please enter Password.");
                isValid = false;
            }

            return isValid;
        }

        protected override void Dispose(bool disposing)
        {
            // components owns the error provider, so disposing it releases the provider too.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this.textBoxUserName = new TextBox();
            this.labelPassword = new Label();
            this.labelUserName = new Label();
            this.textBoxPassword = new TextBox();
            this.errorProvider1 = new ErrorProvider(this.components);
            ((ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxUserName
            // 
            this.textBoxUserName.Location = new Point(88, 22);
            this.textBoxUserName.Name = "textBoxUserName";
            this.textBoxUserName.Size = new Size(287, 20);
            this.textBoxUserName.TabIndex = 6;
            // 
            // labelPassword
            // 
            this.labelPassword.AutoSize = true;
            this.labelPassword.Location = new Point(20, 59);
            this.labelPassword.Name = "labelPassword";
            this.labelPassword.Size = new Size(56, 13);
            this.labelPassword.TabIndex = 5;
            this.labelPassword.Text = "Password:";
            // 
            // labelUserName
            // 
            this.labelUserName.AutoSize = true;
            this.labelUserName.Location = new Point(20, 24);
            this.labelUserName.Name = "labelUserName";
            this.labelUserName.Size = new Size(60, 13);
            this.labelUserName.TabIndex = 4;
            this.labelUserName.Text = "Username:";
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new Point(88, 56);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new Size(287, 20);
            this.textBoxPassword.TabIndex = 7;
            // 
            // errorProvider1
            // 
            this.errorProvider1.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            this.errorProvider1.ContainerControl = this;
            // 
            // BasicAuthSecurityControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.textBoxUserName);
            this.Controls.Add(this.labelPassword);
            this.Controls.Add(this.labelUserName);
            this.Name = "BasicAuthSecurityControl";
            this.Size = new Size(423, 106);
            ((ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
