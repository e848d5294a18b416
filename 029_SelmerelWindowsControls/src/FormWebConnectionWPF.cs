using System;
using System.ComponentModel;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.BaseControls
{
    /// <summary>
    /// OK/Cancel dialog around a WebConnectionControlWPF that edits a WebConnectInfo; opened with a
    /// send-mail action it also signs in and out through the action's OAuth2 authenticator.
    /// </summary>
    public class FormWebConnectionWPF : OKCancelDialogFormWPF
    {
        private readonly WebConnectionControlWPF webConnectionControl = new WebConnectionControlWPF();
        private readonly IFlowItemDataSendEmail _Action;

        public FormWebConnectionWPF()
        {
            Content = webConnectionControl;
            webConnectionControl.SignInRequested += WebConnectionControl_SignInRequested;
            webConnectionControl.SignOutRequested += WebConnectionControl_SignOutRequested;
        }

        public FormWebConnectionWPF(IFlowItemDataSendEmail action)
            : this()
        {
            _Action = action;
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WebConnectInfo CurrentInstance
        {
            get => webConnectionControl.Connection;
            set => webConnectionControl.Connection = value;
        }

        public string RecentMruTag
        {
            get => webConnectionControl.MruTagName;
            set => webConnectionControl.MruTagName = value;
        }

        /// <summary>
        /// True centres the dialog on the screen instead of its default place.
        /// </summary>
        public bool IsNeedsRepositioning
        {
            get => WindowStartupLocation == WindowStartupLocation.CenterScreen;
            set => WindowStartupLocation = value ? WindowStartupLocation.CenterScreen : WindowStartupLocation.Manual;
        }

        /// <summary>
        /// Gives the control the action's OAuth2 authenticator and shows its account, or the
        /// sign-in prompt when no tokens are held.
        /// </summary>
        public void CheckUserSignedIn()
        {
            if (_Action?.OAuth2AuthenticatorInfo == null)
            {
                return;
            }

            webConnectionControl.OAuth2AuthenticatorInfo = _Action.OAuth2AuthenticatorInfo;
            if (_Action.OAuth2AuthenticatorInfo.UseOAuth2Authentication && CurrentInstance != null)
            {
                webConnectionControl.PopulateOAuth2Tab();
            }
        }

        private async void WebConnectionControl_SignInRequested()
        {
            try
            {
                if (!webConnectionControl.OAuth2InfoProvided)
                {
                    throw new Exception(Localization.Localizable.Strings.AuthInfoNotProvidedForSignIn);
                }

                webConnectionControl.OAuth2InfoValid();
                CurrentInstance.Authentication = await EmailConnectionMethods.GetSmtpOAuth2Authorization(webConnectionControl.OAuth2AuthenticatorInfo);
                webConnectionControl.PopulateOAuth2Tab();
            }
            catch (Exception e)
            {
                InfoBoxWPF.ShowError(e);
            }
        }

        private void WebConnectionControl_SignOutRequested()
        {
            var auth = CurrentInstance?.Authentication;
            if (auth != null) auth.RefreshToken = auth.AccessToken = null;
        }

        protected override void bitmapButtonOK_Click(object sender, EventArgs e)
        {
            base.bitmapButtonOK_Click(sender, e);
            JaldaLinContext.Client.UserContext.AddMruInstance(webConnectionControl.MruTagName, XmlConverter.ClassObjectToXml(webConnectionControl.Connection), string.Empty);
        }
    }
}
