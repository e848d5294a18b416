/*
 * Lists the email addresses of directory users through an OAuth2 bearer token, as the Azure
 * variant of the user authenticator. Each call reloads the OAuth2 settings from the cluster
 * settings and checks that the required authenticator info is present. An expired token is
 * refreshed and the refreshed settings are saved back to the current server before use. Users are
 * then fetched page by page over HTTP, and only entries with a non-empty mail field are kept.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Selmerel.DataContracts;
using Selmerel.Localization;
using Newtonsoft.Json.Linq;

namespace Selmerel.Core;

public class AzureUserAuthentication : UserAuthenticationBase
{
    /// <summary>
    /// Taken from the cluster settings on every Initiate, so changes made elsewhere are picked up;
    /// written back to the cluster settings after a token refresh.
    /// </summary>
    private OAuth2Authentication _azureAuthentication;

    public AzureUserAuthentication(IServerComponentHost host) : base(host)
    {
    }

    protected override void Initiate()
    {
        _azureAuthentication = _clusterSettings?.OAuth2Authentication;
        InitializeOAuth2AuthenticatorInfo();
    }

    private void InitializeOAuth2AuthenticatorInfo()
    {
        if (_azureAuthentication?.OAuth2AuthenticatorInfo == null)
        {
            return;
        }

        // Replaces the stored info with its Users-type variant from the factory; when there is no
        // info this step is skipped and IsAzureAuthenticationConfigured reports it.
        _azureAuthentication.OAuth2AuthenticatorInfo = OAuth2AuthenticatorInfoFactory.GetOAuth2AuthenticatorInfoType(
            _azureAuthentication.OAuth2AuthenticatorInfo, OAuth2AuthenticatorInfoType.Users);
    }

    public override bool IsAuthentic()
    {
        Initiate();
        return IsAzureAuthenticationConfigured();
    }

    private bool IsAzureAuthenticationConfigured()
    {
        if (_azureAuthentication?.OAuth2AuthenticatorInfo == null)
        {
            // A missing configuration throws rather than returning false, so callers of
            // IsAuthentic and GetAllUsersInDomain receive this exception.
            throw new AzureAuthenticationNotConfigured(Localizable.Messages.AzureAuthenticationNotConfigured.Text);
        }

        return _azureAuthentication.OAuth2AuthenticatorInfo.RequiredInfoProvided();
    }

    private bool IsTokenValid()
    {
        return !IsTokenExpired(_azureAuthentication?.Authentication.TokenExpiryDateTime);
    }

    private bool IsAuthenticationValid()
    {
        if (!IsAuthentic())
        {
            return false;
        }

        // A refresh is attempted only when the stored token has expired.
        return IsTokenValid() || TryRefreshAccessToken();
    }

    private bool TryRefreshAccessToken()
    {
        if (_azureAuthentication == null)
        {
            return false;
        }

        var refreshTask = Task.Run(() => _azureAuthentication.RefreshAccessToken(
            OAuth2AuthenticatorProtocol.ReadUsers,
            _azureAuthentication.OAuth2AuthenticatorInfo,
            _azureAuthentication.Authentication));
        // Blocks until the refresh finishes, so the updated settings are saved only afterwards.
        refreshTask.Wait();
        return refreshTask.IsCompleted && UpdateAndSaveClusterSettings();
    }

    private bool UpdateAndSaveClusterSettings()
    {
        if (_clusterSettings == null)
        {
            return false;
        }

        _clusterSettings.OAuth2Authentication = _azureAuthentication;
        JaldaLinContext.Client.Servers.Current.SaveClusterSettings(_clusterSettings);
        return true;
    }

    private bool IsTokenExpired(DateTime? tokenExpiryDateTime)
    {
        // A null expiry makes the lifted comparison false, so a missing expiry counts as not
        // expired.
        return tokenExpiryDateTime <= DateTime.Now;
    }

    public override IEnumerable<string> GetAllUsersInDomain()
    {
        if (!IsAuthenticationValid())
        {
            // Null, not an empty list, tells the caller that no valid token was available.
            return null;
        }

        var accessToken = _azureAuthentication?.Authentication.AccessToken;
        var httpClient = new HttpClient();
        httpClient.DefaultRequestHeaders.Authorization =
            new AuthenticationHeaderValue(Localizable.Strings.Bearer1, accessToken);
        // The configured URL wins; otherwise the Microsoft Graph users endpoint is used, asking
        // for up to 500 users per page.
        var graphApi = _azureAuthentication?.OAuth2AuthenticatorInfo.Url ?? "https://graph.microsoft.com/v1.0/users?$top=500";
        return GetUsersList(httpClient, graphApi);
    }

    private static IEnumerable<string> GetUsersList(HttpClient httpClient, string graphApi)
    {
        var users = new List<string>();
        // Follows @odata.nextLink until a page has none or a request fails; a failure stops paging
        // but keeps the users already collected. Example: a page of 500 with a next link, then one
        // of 120 without, gives two requests and up to 620 addresses.
        while (!string.IsNullOrWhiteSpace(graphApi))
        {
            var userData = ParseResponse(GetResponse(httpClient, graphApi));
            if (userData != null)
            {
                users.AddRange(ExtractUserEmails(userData));
                graphApi = GetNextPageLink(userData);
            }
            else
            {
                graphApi = string.Empty;
            }
        }

        return users;
    }

    private static HttpResponseMessage GetResponse(HttpClient httpClient, string graphApi)
    {
        return httpClient.GetAsync(graphApi).Result;
    }

    private static JObject ParseResponse(HttpResponseMessage response)
    {
        if (response == null || !response.IsSuccessStatusCode)
        {
            return null;
        }

        return JObject.Parse(response.Content.ReadAsStringAsync().Result);
    }

    private static IEnumerable<string> ExtractUserEmails(JObject userData)
    {
        var emails = new List<string>();
        foreach (var user in userData[Localizable.Strings.value])
        {
            // Users with a missing or blank mail field are skipped.
            if (!string.IsNullOrWhiteSpace(user["mail"]?.ToString()))
            {
                emails.Add(user["mail"].ToString());
            }
        }

        return emails;
    }

    private static string GetNextPageLink(JObject userData)
    {
        return userData["@odata.nextLink"]?.ToString() ?? string.Empty;
    }
}
