/*
 * Provides a base WinForms user control for per-scheme authentication editors. It holds the token
 * parameters (OAuthInfo), a scheme name and a scheme type. Subclasses call RaiseAuthListChanged so
 * that a hosting control can read the current settings again. It also offers helpers to format a
 * token's expiry and mask a token, a dialog for additional parameters, and overridable hooks for
 * validation and for the closing of an auth form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using System.Windows.Forms;

namespace Selmerel.WindowsControls
{
    public class ApiSecurityBaseControl : BaseUserControl
    {
        private IContainer components;

        public delegate void AuthListChanged();
        /// <summary>
        /// The event carries no arguments, so listeners must read the editor's current state
        /// themselves after it fires.
        /// </summary>
        public event AuthListChanged OnAuthListChanged;

        public ApiSecurityBaseControl()
        {
            InitializeComponent();
        }
        public virtual void AuthFormClosed(object sender, FormClosedEventArgs e) { }
        public OAuthTokenParam OAuthInfo { get; set; }
        
        protected void BtnAdditional_Click(object sender, EventArgs e)
        {
            AdditionalParametersWPF additionalParameters = new AdditionalParametersWPF();
            additionalParameters.Parameter = OAuthInfo;
            additionalParameters.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            // Making this control's window handle the WPF dialog's owner is what lets CenterOwner
            // position the dialog over this control and keep it modal to it.
            new System.Windows.Interop.WindowInteropHelper(additionalParameters).Owner = Handle;
            additionalParameters.ShowDialog();
        }

        protected virtual string GetExpiryDate()
        {
            // A missing token or a MinValue expiry both mean no expiry is known and produce an
            // empty string; OAuthInfo itself is dereferenced unchecked, so it must be set first.
            if (OAuthInfo.Token == null || OAuthInfo.Token?.ExpiresIn == DateTime.MinValue)
            {
                return string.Empty;
            }
            
            return OAuthInfo.Token.ExpiresIn.ToLongDateString() + ", " + OAuthInfo.Token.ExpiresIn.ToLongTimeString();
        }

        /// <summary>
        /// The default accepts everything; subclasses override it to check their own fields.
        /// </summary>
        public virtual bool ApplyValidation()
        {
            return true;
        }

        public void RaiseAuthListChanged()
        {
            OnAuthListChanged?.Invoke();
        }

        public virtual string MinimizeTokenDisplay(string token)
        {
            string minimizedToken = string.Empty;
            // Longer tokens keep the first five and last five characters around a fixed mask, so
            // "abcdefghijkl" becomes "abcde****************hijkl"; null or tokens of five
            // characters or fewer come back unchanged.
            if (token?.Length > 5)
            {
                minimizedToken = token.Substring(0, 5) + "****************" + token.Substring(token.Length - 5);
            }
            else
            {
                minimizedToken = token;
            }

            return minimizedToken;
        }

        public string SecurityName { get; set; }

        public ApiSecuritySchemeType SchemeType { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "ApiSecurityBaseControl";
            this.ResumeLayout(false);
        }
    }
}
