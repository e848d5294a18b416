/*
 * Serves as the base for API security editor controls. It holds the shared OAuth parameters, a
 * name, the scheme type and a change event that derived controls raise through
 * RaiseAuthListChanged. Derived controls can override its virtual hooks. BtnAdditional_Click opens
 * the additional-parameters dialog on OAuthInfo and passes HTTPS checkbox changes to
 * CheckboxHttpsChanged.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;

namespace Selmerel.WindowsControls
{
    public class ApiSecurityBaseControlWPF : BaseUserControlWPF
    {
        public ApiSecurityBaseControlWPF()
        {
        }

        public delegate void AuthListChanged();
        public event AuthListChanged OnAuthListChanged;
        public OAuthTokenParam OAuthInfo { get; set; }
        public string SecurityName { get; set; }
        public ApiSecuritySchemeType SchemeType { get; set; }

        public static bool EnableLogging { get; set; }

        public virtual void AuthFormClosed(object sender, EventArgs eventArgs)
        {
        }

        protected void BtnAdditional_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Setting Parameter clones OAuthInfo, so OAuthInfo must be non-null here. It changes
            // only if the dialog's OK succeeds.
            var frm = new AdditionalParametersWPF
            {
                Parameter = OAuthInfo,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = System.Windows.Window.GetWindow(this),
            };

            InitializeEvents();

            void InitializeEvents()
            {
                frm.OnCheckBoxHttpsChanged += CheckboxHttpsChanged;  
            }

            frm.ShowDialog();
        }

        protected virtual void CheckboxHttpsChanged()
        {
        }

        public virtual string GetExpiryDate()
        {
            // Returns an empty string when there is no token or its expiry is DateTime.MinValue.
            if(OAuthInfo.Token != null && OAuthInfo.Token?.ExpiresIn != DateTime.MinValue)
            {
                return OAuthInfo.Token.ExpiresIn.ToLongDateString() + ", " + OAuthInfo.Token.ExpiresIn.ToLongTimeString();
            }

            return string.Empty;
        }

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
            string minimalToken = string.Empty;
            if (token?.Length > 5)
            {
                // For example, "abcdefghijkl" gives "abcde****************hijkl". Tokens of five
                // characters or fewer, and null, are returned unchanged.
                minimalToken = token.Substring(0, 5) + "****************" + token.Substring(token.Length - 5);
            }
            else 
            {
                minimalToken = token;
            }
            return minimalToken;
        }
    }
}
