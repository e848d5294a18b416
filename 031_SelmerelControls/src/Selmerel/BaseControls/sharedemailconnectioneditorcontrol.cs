/*
 * Edits a shared email connection by moving settings between the inner web connection control and
 * the EmailConnectInfo of the current Action. This happens only when Action is a
 * DataflowItemDataSharedEmailConnection; other Action types are left unchanged. OnActionChanged
 * loads an item into the control and makes sure an OAuth2 info object exists. CanMoveNext
 * validates the proxy settings and then writes a newly built EmailConnectInfo back to the item.
 * For OAuth2, a stored refresh token leads to a token refresh; otherwise a login dialog obtains a
 * code that is exchanged for new authentication. Either way, an IMAP client then connects and logs
 * in with a bearer token.
 */
using System;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.BaseControls
{
    public class SharedEmailConnectionEditorControl : WebConnectionEditorControlWPF
    {
        public SharedEmailConnectionEditorControl()
        {

        }

        /// <summary>
        /// This getter has a side effect: when it passes, it replaces the item's connection info
        /// before returning true. An enabled proxy with no address fails it and shows an error.
        /// </summary>
        public override bool CanMoveNext
        {
            get
            {
                if (webConnectionControl.Connection.Proxy.UseProxy && String.IsNullOrEmpty(webConnectionControl.Connection.Proxy.ProxyAddress))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.ProxyURLNeedsToBeProvided.Text);
                    return false;
                }

                AssignEmailConnectInfo();
                return true;
            }
        }

        private void AssignEmailConnectInfo()
        {
            if (Action is DataflowItemDataSharedEmailConnection flowItem)
            {
                // A new EmailConnectInfo is built on every pass. The OAuth2 info is copied over
                // separately because the control holds it apart from Connection.
                flowItem.EmailConnectInfo = new EmailConnectInfo(webConnectionControl.Connection);
                flowItem.EmailConnectInfo.OAuth2AutheticatorInfoBase = webConnectionControl.OAuth2AuthenticatorInfo;
            }
        }

        protected override void InitiateOAuth2ProviderConnection()
        {
            var oAuthInfo = webConnectionControl.OAuth2AuthenticatorInfo;
            if (Action is DataflowItemDataSharedEmailConnection flowItem) 
            {
                // Copied to the item before the null check below, so a null OAuth2 info on the
                // control is stored on the item too.
                flowItem.EmailConnectInfo.OAuth2AutheticatorInfoBase = webConnectionControl.OAuth2AuthenticatorInfo;
            }
            if (oAuthInfo == null)
                return;

            var client = new Rebex.Net.Imap();
            // Task.Run moves the connect to a pool thread and Wait blocks the caller until it
            // finishes. A failure surfaces as an AggregateException.
            Task.Run(async () => await client.ConnectAsync(oAuthInfo.Url,Rebex.Net.SslMode.Implicit).ConfigureAwait(false)).Wait();
        }

        protected override async Task AuthorizeAndConnectImap0Auth2Client()
        {
            if (Action is DataflowItemDataSharedEmailConnection item)
            {
                // A null or empty refresh token means no earlier authorization, so the login
                // dialog runs. Otherwise the existing token is refreshed.
                if (String.IsNullOrEmpty(item.EmailConnectInfo.Authentication.RefreshToken))
                {
                    await GetImapOAuth2Authorization(item);
                }
                else
                {
                    await RefreshToken();
                }
               
                await CreateImapOAuth2Connection(item);
            }
        }

        protected override void AssignConnection()
        {
            if (Action is DataflowItemDataSharedEmailConnection item)
            {
                webConnectionControl.Connection = item.EmailConnectInfo;
            }
        }

        public static async Task GetImapOAuth2Authorization(DataflowItemDataSharedEmailConnection item)
        {
            // The authenticator is chosen from the item's email protocol and its OAuth2 info,
            // which also supply the login and redirect addresses.
            var authenticator =
                OAuth2AuthenticatorFactory.GetAuthenticator(item.EmailConnectInfo.EmailProtocol, item.EmailConnectInfo.OAuth2AutheticatorInfoBase);
            var loginForm = new OAuth2LoginFormWPF(authenticator.OAuth2AutheticatorInfo.AuthorizationUri,
                       authenticator.OAuth2AutheticatorInfo.RedirectUrl, true);
            loginForm.ShowDialog();

            // A null response, meaning the dialog closed without a code, is raised as an exception
            // before any token request is made.
            if (loginForm.Response == null)
                throw new Exception(Localizable.Strings.FailedToObtainAuthorizationCode);

            // Replaces the item's whole Authentication object with the result of exchanging the
            // code.
            item.EmailConnectInfo.Authentication = await authenticator.RequestAuthorization(loginForm.Response.Code);
        }

        private async Task<Rebex.Net.Imap> CreateImapOAuth2Connection(DataflowItemDataSharedEmailConnection item)
        {
            var authInfo = item.EmailConnectInfo.Authentication;
            var client = new Rebex.Net.Imap();
            await client.ConnectAsync(item.EmailConnectInfo.OAuth2AutheticatorInfoBase.Url,
                Rebex.Net.SslMode.Implicit).ConfigureAwait(false);

            await RefreshToken();
            // Builds the XOAUTH2 login string: fields separated by Ctrl-A, with two at the end,
            // ASCII-encoded and then Base64-encoded. For user "a" and token "t", the text before
            // encoding is "user=a", Ctrl-A, "auth=Bearer t", Ctrl-A, Ctrl-A.
            const string ctrlA = "\x01";
            string data = "user=" + authInfo.UserName.Value + ctrlA + "auth=Bearer " + authInfo.AccessToken + ctrlA + ctrlA;
            string authData = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(data));
            await client.LoginAsync(authData, Rebex.Net.ImapAuthentication.OAuth20).ConfigureAwait(false);

            return client;
        }



        public async Task RefreshToken()
        {
            // Does nothing unless Action is a shared email item. The refresh request receives the
            // item's existing Authentication object, and nothing here reassigns it.
            var flowItem = Action as DataflowItemDataSharedEmailConnection;
            if (flowItem != null)
            {
                var emailConnection = flowItem.EmailConnectInfo;
                var oAuth2AuthenticationBase = OAuth2AuthenticatorFactory.GetAuthenticator(emailConnection.EmailProtocol, flowItem.EmailConnectInfo.OAuth2AutheticatorInfoBase);
                await oAuth2AuthenticationBase.RequestRefreshTokenAsync(emailConnection.Authentication).ConfigureAwait(false);
            }
        }

        protected void AssignWebInfoToControl(EmailConnectInfo emailConnectInfo)
        {
            if (emailConnectInfo != null)
            {
                webConnectionControl.Connection = emailConnectInfo;
                webConnectionControl.OAuth2AuthenticatorInfo = emailConnectInfo.OAuth2AutheticatorInfoBase;
            }
        }

        public void OnActionChanged(DataflowItemDataSharedEmailConnection itemData)
        {
            Action = itemData;
            AssignWebInfoToControl(itemData.EmailConnectInfo);
            
            // Makes sure the control always has an OAuth2 info object after loading, including
            // when the item's EmailConnectInfo is null and the assignment above was skipped.
            if(webConnectionControl.OAuth2AuthenticatorInfo == null)
                webConnectionControl.OAuth2AuthenticatorInfo = new OAuth2AutheticatorInfoBase();
        }
    }
}
