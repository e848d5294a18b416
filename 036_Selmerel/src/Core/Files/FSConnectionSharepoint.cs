/*
 * Wraps a SharePoint client context that sends the stored OAuth access token as a bearer header on
 * each request. The constructor and RefreshToken both go through SetContext, which works out the
 * site's server-relative path and builds a new context, so a context taken earlier keeps the old
 * token. TestConnection runs a small list query. On a 401 it gets new tokens from the token
 * endpoint and replaces the context; any other web error propagates.
 */
using System;
using System.Linq;
using System.Net;
using Selmerel.RestApi;
using Microsoft.SharePoint.Client;
using Selmerel.Core.RestApi;

namespace Selmerel.Core.Files
{
    using ClientContext = Microsoft.SharePoint.Client.ClientContext;

    public class FSConnectionSharepoint : FSConnectionBase
    {
        public ClientContext ClientContext;
        public string SiteResourceUrl;

        public FSConnectionSharepoint(FtpConnectInfo info) : base(info)
        {
            SetContext(info);

        }

        public override void TestConnection()
        {
            try
            {
                ClientContext.Load(ClientContext.Web, a => a.Lists);
                ClientContext.ExecuteQuery();
            }
            catch (WebException ex)
            {
                if (ex.Response is HttpWebResponse response && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // The failed query is not run again; callers go on with the new ClientContext
                    // that SetContext installs.
                    RefreshToken();
                }
                else
                {
                    throw;
                }

            }
        }
        public void RefreshToken()
        {
            var responseToken = APITokenProvider.AuthenticateByRefreshToken(new OAuthTokenParam
            {
                ClientId = ConnectInfo.Authentication.ConsumerKey.Value,
                ClientSecret = ConnectInfo.Authentication.ConsumerSecret,
                AccesTokenUrl = ConnectInfo.Authentication.TokenUrl,
                AuthUrl = ConnectInfo.Authentication.AuthenticationUrl,

            }, ConnectInfo.Authentication.RefreshToken);
            // The new tokens are written back into the shared ConnectInfo, so code that reads the
            // token from there later, such as the raw REST download, sees the refreshed value.
            ConnectInfo.Authentication.RefreshToken = responseToken.RefreshToken.Value;
            ConnectInfo.Authentication.AccessToken = responseToken.AccessToken.Value;
            ConnectInfo.Authentication.ExpiresAt = responseToken.ExpiresIn.ToString();
            SetContext(ConnectInfo);
        }
        public void SetContext(FtpConnectInfo info)
        {
            var uri = new Uri(info.Authentication.SiteUrl);
            SiteResourceUrl = uri.LocalPath;
            if (! SiteResourceUrl.Last().Equals('/'))
                SiteResourceUrl += "/";
            ClientContext = GetContext(uri, info.Authentication.AccessToken);
        }

        public ClientContext GetContext(Uri web, string accessToken)
        {
            ClientContext context = new ClientContext(web);
            // A value of -1 makes these timeouts infinite, so long transfers are never cut off by
            // the client.
            context.RequestTimeout = -1;
            context.PendingRequest.RequestExecutor.WebRequest.Timeout = -1;
            context.ExecutingWebRequest +=
                (object _, WebRequestEventArgs e) =>
                {
                    // The lambda captures accessToken when the context is built, which is why a
                    // refresh has to create a new context instead of changing this one.
                    e.WebRequestExecutor.RequestHeaders["Authorization"] = "Bearer " + accessToken;
                };
            return context;
        }
    }
}
