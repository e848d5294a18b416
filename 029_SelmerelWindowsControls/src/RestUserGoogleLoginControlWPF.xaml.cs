/*
 * Login control that starts a Google sign-in against the current server and reports the outcome
 * through OnLoginComplete, plus the base class whose factory picks a login control by LoginType.
 */
using System;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.WPF;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls
{
    public partial class RestUserGoogleLoginControlWPF : RestUserLoginControlBaseWPF
    {
        public RestUserGoogleLoginControlWPF()
        {
            InitializeComponent();
        }

        private void buttonLoginWithGoogle_Click(object sender, EventArgs e)
        {
            try
            {
                // The endpoint is the current server's ServerUri followed by
                // /api/account/GoogleLogin.
                var apiUrl = $"{JaldaLinContext.Client.Servers.Current.ServerUri}/api/account/GoogleLogin";
                FormRestUserExternalLoginWPF.ExecuteAuthorization(apiUrl);

                // OK is reported once ExecuteAuthorization returns without throwing; any exception
                // is shown and reported as Cancel.
                OnLoginComplete?.Invoke(System.Windows.MessageBoxResult.OK);
            }
            catch (Exception ex)
            {
                InfoBoxWPF.ShowError(ex);
                OnLoginComplete?.Invoke(System.Windows.MessageBoxResult.Cancel);
            }
        }
    }

    public class RestUserLoginControlBaseWPF : BaseUserControlWPF
    {
        public delegate void LoginComplete(System.Windows.MessageBoxResult success);
        public LoginComplete OnLoginComplete;

        /// <summary>
        /// Empty by default; subclasses with input fields can override it.
        /// </summary>
        public virtual void FocusFirstField()
        {

        }

        public static RestUserLoginControlBaseWPF GetInstance(LoginType loginType)
        {
            RestUserLoginControlBaseWPF retVal;
            // Only LoginType.Google gets the Google control; every other value falls back to the
            // transfer-server simple login control.
            if (loginType == LoginType.Google)
            {
                retVal = new RestUserGoogleLoginControlWPF();
            }
            else
            {
                retVal = new RestUserSimpleLoginControlForTransferServerWPF();
            }
            return retVal;
        }
    }
}
