/*
 * Obtains OAuth 1, OAuth 2 and bearer tokens for the WPF security controls, and turns token
 * endpoint replies into Core.RestApi.Token objects. Browser-based OAuth 2 flows build an
 * authorization URL with GetRedirectUri and pass it to a login form, whose Closed event goes to
 * the calling control. Password, auth-code, refresh and bearer requests instead build a parameter
 * dictionary and POST it through MakeRequest. ParseToken reads each reply as JSON or as
 * ampersand-separated pairs, shows any error it finds in a message box, and still returns the
 * token object. MakeCall catches failures and returns null, whereas AuthenticateByRefreshToken
 * lets them reach its caller.
 */
using Selmerel.BaseControls;  using System;  using System.Collections.Generic;  using System.Collections.Specialized;  using System.Linq;  using System.Net; using System.Net.Http; using System.Security.Cryptography.X509Certificates;  using System.Text;   using System.Web;  using System.Windows;  using Selmerel.Core; using Selmerel.Core.RestApi; using Selmerel.DataContracts;  using Selmerel.Localization;  using Selmerel.UserInterface;  using Newtonsoft.Json;  using RestSharp; using RestSharp.Authenticators; using RestSharp.Authenticators.OAuth; using OAuthToken = Selmerel.UserInterface.OAuthToken;
namespace Selmerel.WindowsControls;

public static class APITokenProviderWPF
{
    /// <summary>
    /// Browser flows open a login form and return null at once; the token arrives later through the
    /// sender's handler on the form's Closed event. Other flow types go straight to
    /// AuthenticateByPassword, and its result is returned. On any exception the form's browser
    /// cache is cleared if a form was created, and the inner exception is shown when there is one.
    /// </summary>
    public static Core.RestApi.Token GetOAuth2Token(ApiSecurityBaseControlWPF sender,
        OAuthTokenParam tokenParams, bool clearCache = false)
    {
        OAuth2LoginFormWPF form = null;
        try
        {
            if (CanUserBrowser(tokenParams))
            {
                form = new OAuth2LoginFormWPF(GetRedirectUri(tokenParams), tokenParams.CallbackUrl,
                    tokenParams.IgnoreCertificateErrors);

                // Clearing runs before Show, so the first page load already sees an emptied cache.
                if (clearCache) form.ClearBrowserCache();

                form.Show();
                form.Closed += sender.AuthFormClosed;
            }
            else
            {
               // Flows that CanUserBrowser rejects need no login form, so the token is requested
               // directly.
               return AuthenticateByPassword(tokenParams!);
            }
        }
        catch (Exception ex)
        {
            form?.ClearBrowserCache();
            InfoBoxWPF.ShowError(ex?.InnerException ?? ex);
        }

        return null;
    }

    /// <summary>
    /// True only for Implicit, authorization_code and None; every other flow type is handled
    /// without a login form.
    /// </summary>
    private static bool CanUserBrowser(OAuthTokenParam tokenParams)
    {
        return tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.Implicit ||
               tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.authorization_code ||
               tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.None;
    }

    /// <summary>
    /// Walks the three-legged OAuth 1 exchange with RestSharp. It fetches a request token, calls
    /// the authorization URL with it, swaps it for an access token signed with the request token,
    /// then sends a request signed with the access token. Failures are shown in a message box. The
    /// return value is null on both the success and the failure path.
    /// </summary>
    public static Core.RestApi.Token GetOAuth1Token(ApiSecurityBaseControlWPF sender,
        OAuthTokenParam tokenParams)
    {
        try
        {
            // The request-token URL carries the client id, secret and callback. The RestClient
            // built on it serves all four requests.
            var requestTokenUrl = OAuth1Helper.GetUrl(tokenParams.RequestTokenUrl
                , tokenParams.ClientId
                , tokenParams.ClientSecret.ToString()
                , tokenParams.CallbackUrl);


            var clientOptions = new RestClientOptions(requestTokenUrl);
            // With IncludeSSLCertificate, a certificate fetched from the request-token server is
            // attached as a client certificate.
            if (tokenParams.IncludeSSLCertificate)
            {
                var certificate = FetchCertificateFromServer(requestTokenUrl);
                clientOptions.ClientCertificates = new X509CertificateCollection { certificate };
            }
            var client = new RestClient(clientOptions);
            var request = new RestRequest { Method = Method.Get };
            var response = client.Execute(request);
            var tokenReq = new OAuthToken();
            // The request-token reply is read as form-encoded text; for example,
            // oauth_token=abc&oauth_token_secret=xyz gives Token abc and Secret xyz.
            var q = System.Web.HttpUtility.ParseQueryString(response.Content);
            string token = q["oauth_token"];
            string tokenSecret = q["oauth_token_secret"];
            tokenReq.Token = token;
            tokenReq.Secret = tokenSecret;
            request = new RestRequest(tokenParams.AuthUrl);
            request.AddParameter("oauth_token", tokenReq.Token);
            request.AddParameter("oauth_callback", tokenParams.CallbackUrl);

            client.Execute(request);

            var oauth_verifier = "123456";

            request = new RestRequest(tokenParams.AccesTokenUrl, Method.Post);

          
          // The access-token request is signed with the consumer key and secret plus the request
          // token, its secret and the verifier.
          client.Authenticator =
              OAuth1Authenticator.ForAccessToken(tokenParams.ClientId, tokenParams.ClientSecret.ToString(),
                  tokenReq.Token, tokenReq.Secret, oauth_verifier);
            var accessTokenResponse = client.Execute(request);

            var token_authorized = new OAuthToken();
            // The access-token reply is parsed the same way as the request-token reply.
            var q_response = System.Web.HttpUtility.ParseQueryString(accessTokenResponse.Content);
            string tok = q_response["oauth_token"];
            string secre = q_response["oauth_token_secret"];
            token_authorized.Token = tok;
            token_authorized.Secret = secre;

            request = new RestRequest();
            // The final request is signed with HMAC-SHA1 using the access token pair.
            client.Authenticator =
                OAuth1Authenticator.ForProtectedResource(tokenParams.ClientId, tokenParams.ClientSecret.ToString(),
                    token_authorized.Token, token_authorized.Secret, OAuthSignatureMethod.HmacSha1);

            client.Execute(request);
        }
        catch (Exception ex)
        {
            InfoBoxWPF.ShowError(ex?.InnerException ?? ex);
        }
        return null;
    }

    /// <summary>
    /// Posts the payload as a form to tokenUrl without a client certificate; MakeCall shows any
    /// failure and returns null.
    /// </summary>
    public static Core.RestApi.Token GetBearerToken(Dictionary<string, string> payLoad, string tokenUrl)
    {
        return MakeCall(payLoad, tokenUrl);
    }

    /// <summary>
    /// Builds the authorization URL opened by the login form: AuthUrl followed by a query string
    /// that always starts with client_id. Each optional field is added only when it is not blank.
    /// Additional parameters go in last, so they cannot replace any of these keys.
    /// </summary>
    public static string GetRedirectUri(OAuthTokenParam tokenParams)
    {
        var parameters = new Dictionary<string, string>
        {
            { "client_id", tokenParams.ClientId }
        };

        // grant_type is added only when a code is present and the flow is password or
        // client_credentials. The enum member name becomes the value, for example password.
        if (!string.IsNullOrWhiteSpace(tokenParams.Code))
            if (tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.password ||
                tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.client_credentials)
                parameters.Add("grant_type", tokenParams.oAuthFlowObjectType.ToString());

        if (!string.IsNullOrWhiteSpace(tokenParams.Code))
            parameters.Add("code", tokenParams.Code);

        if (!string.IsNullOrWhiteSpace(tokenParams.Username))
            parameters.Add("username", tokenParams.Username);


        // The password is sent only for the password flow, and Password must be non-null whenever
        // the flow is password.
        if (tokenParams.oAuthFlowObjectType == OAuthFlowObjectType.password &&
            !string.IsNullOrWhiteSpace(tokenParams.Password.Value))
            parameters.Add("password", tokenParams.Password.Value);

        if (!string.IsNullOrWhiteSpace(tokenParams.CallbackUrl))
            parameters.Add("redirect_uri", tokenParams.CallbackUrl);

        if (!string.IsNullOrWhiteSpace(tokenParams.ResponseType))
            parameters.Add("response_type", tokenParams.ResponseType);

        if (!string.IsNullOrWhiteSpace(tokenParams.Scope))
            parameters.Add("scope", tokenParams.Scope);

        if (!string.IsNullOrWhiteSpace(tokenParams.Resource))
            parameters.Add("resource", tokenParams.Resource);

        if (!string.IsNullOrWhiteSpace(tokenParams.State))
            parameters.Add("state", tokenParams.State);

        // if use PKCE then add PKCE parameters
        if (!string.IsNullOrWhiteSpace(tokenParams.CodeChallenge))
        {
            // The challenge method is fixed to S256, so CodeChallenge must already be the S256
            // hash of the code_verifier that AuthenticateByAuthCode sends later.
            parameters.Add("code_challenge", tokenParams.CodeChallenge);
            parameters.Add("code_challenge_method", "S256");
        }
        
        AddAdditionalParameters(parameters, tokenParams);
        var queryString = CreateQueryString(parameters);
        return $"{tokenParams.AuthUrl}?{queryString}";
    }

    /// <summary>
    /// Appends user-supplied extra pairs after the built-in ones. A key that is already present is
    /// skipped, so built-in values win and Add never meets a duplicate key. Nothing is added when
    /// there is no pairs list.
    /// </summary>
    private static void AddAdditionalParameters(Dictionary<string, string> parameters, OAuthTokenParam tokenParams)
    {
        // Runs before the null check, so raw text is validated before the pairs list is read.
        CheckForRawTextInAdditionalParams(tokenParams);
        if (tokenParams.OAuth2AdditionalParams == null ||
            tokenParams.OAuth2AdditionalParams?.AdditionalParmsPairs == null) return;

        tokenParams.OAuth2AdditionalParams.AdditionalParmsPairs.ForEach(pair =>
        {
            // do not overwrite any existing values
            if (parameters.ContainsKey(pair.Key))
                return;

            parameters.Add(pair.Key, pair.Value);
        });
    }
    
    /// <summary>
    /// Calls ValidateParameters only when the additional parameters have raw text but no pairs
    /// list.
    /// </summary>
    private static void CheckForRawTextInAdditionalParams(OAuthTokenParam tokenParams)
    {
        if (tokenParams.OAuth2AdditionalParams?.AdditionalParmsPairs == null)
            if (!string.IsNullOrEmpty(tokenParams.OAuth2AdditionalParams?.RawText))
                tokenParams.OAuth2AdditionalParams?.ValidateParameters();
    }
    
    /// <summary>
    /// Exchanges an authorization code for a token with grant_type authorization_code. The secret,
    /// redirect URI, resource, scope, state and PKCE code_verifier are sent only when they are not
    /// blank. Failures are handled by MakeCall, which returns null.
    /// </summary>
    public static Core.RestApi.Token? AuthenticateByAuthCode(OAuthTokenParam param, string code)
    {
        var parameters = new Dictionary<string, string>
        {
            { "client_id", param.ClientId },
            { "code", code },
            { "grant_type", "authorization_code" }
        };
        
        if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            parameters.Add("client_secret", param.ClientSecret.Value);

        if (!string.IsNullOrWhiteSpace(param.CallbackUrl))
            parameters.Add("redirect_uri", param.CallbackUrl);

        if (!string.IsNullOrWhiteSpace(param.Resource))
            parameters.Add("resource", param.Resource);

        if (!string.IsNullOrWhiteSpace(param.Scope))
            parameters.Add("scope", param.Scope);

        if (!string.IsNullOrWhiteSpace(param.State))
            parameters.Add("state", param.State);

        if (!string.IsNullOrWhiteSpace(param.CodeVerifier))
            parameters.Add("code_verifier", param.CodeVerifier);

        AddAdditionalParameters(parameters, param);
        return MakeCall(parameters, param.AccesTokenUrl);
    }

    /// <summary>
    /// Requests a new token with grant_type refresh_token. Unlike the other token calls, it calls
    /// MakeRequest directly, so its exceptions, including the forbidden one, reach the caller. It
    /// adds no additional parameters and sends no client certificate.
    /// </summary>
    public static Core.RestApi.Token AuthenticateByRefreshToken(OAuthTokenParam param, string refreshToken)
    {
        var parameters = new Dictionary<string, string>
        {
            { "client_id", param.ClientId },
            { "refresh_token", refreshToken },
            {
                "grant_type", "refresh_token"
            }
        };
        if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            parameters.Add("client_secret", param.ClientSecret.Value);


        if (!string.IsNullOrWhiteSpace(param.Scope))
            parameters.Add("scope", param.Scope);

        if (!string.IsNullOrWhiteSpace(param.State))
            parameters.Add("state", param.State);

        var reply = MakeRequest(param.AccesTokenUrl, parameters);
        return ParseToken(reply);
    }

    /// <summary>
    /// Requests a token for non-browser flows. grant_type is the flow's enum name, so the same code
    /// serves password and client_credentials. The user name is sent under both the username and
    /// user keys. Password must not be null, because its Value is read without a null check.
    /// </summary>
    public static Core.RestApi.Token AuthenticateByPassword(OAuthTokenParam param)
    {
        var parameters = new Dictionary<string, string>
        {
            { "client_id", param.ClientId }
        };
        parameters.Add("grant_type", param.oAuthFlowObjectType.ToString());
        if (!string.IsNullOrWhiteSpace(param.ClientSecret?.Value))
            parameters.Add("client_secret", param.ClientSecret.Value);

        if (!string.IsNullOrWhiteSpace(param.Resource))
            parameters.Add("resource", param.Resource);

        if (!string.IsNullOrWhiteSpace(param.Username))
            parameters.Add("username", param.Username);

        if (!string.IsNullOrWhiteSpace(param.Username))
            parameters.Add("user", param.Username);

        if (!string.IsNullOrWhiteSpace(param.Password.Value))
            parameters.Add("password", param.Password.Value);

        if (!string.IsNullOrWhiteSpace(param.Scope))
            parameters.Add("scope", param.Scope);

        if (!string.IsNullOrWhiteSpace(param.State))
            parameters.Add("state", param.State);
        AddAdditionalParameters(parameters, param);
        // This is the only token call that forwards IncludeSSLCertificate; GetBearerToken and
        // AuthenticateByAuthCode post without a certificate.
        return MakeCall(parameters, param.AccesTokenUrl, param.IncludeSSLCertificate);
    }

    /// <summary>
    /// Posts the parameters and parses the reply. An ApiExceptionBase is shown with its rectifying
    /// message, and any other exception goes to RectifyException; both cases return null. A parsed
    /// token is returned even when ParseToken has reported an error.
    /// </summary>
    private static Core.RestApi.Token MakeCall(Dictionary<string, string> parameters,
        string tokenUrl, bool includeSSLCertificate = false)
    {
        try
        {
            var requestOptions = new RequestOptions
            {
                IncludeSSLCertificate = includeSSLCertificate
            };

            var reply = MakeRequest(tokenUrl, parameters, requestOptions);

            return ParseToken(reply);
        }
        catch (ApiExceptionBase ex)
        {
            InfoBoxWPF.ShowError(ex, ex.MessageToRectifyError);
        }
        catch (Exception ex)
        {
            RectifyException(ex);
        }

        return null;
    }

    private static string CreateQueryString(Dictionary<string, string> parameters)
    {
        // Each pair is prefixed with an ampersand, and [1..] cuts off the leading one; for
        // example, client_id=a b and scope=x give client_id=a+b&scope=x. Only values are
        // URL-encoded, and the dictionary needs at least one pair or the slice throws.
        return parameters.Aggregate(string.Empty,
            (c, p) =>
                c + "&" + p.Key + "=" +
                HttpUtility.UrlEncode(p.Value))[1..];
    }

    /// <summary>
    /// Fills a Token from a JSON object or an ampersand-separated reply. It then checks the error
    /// fields, then a numeric status, and finally whether any token came back. Problems are shown
    /// in a message box, and the token object is still returned, possibly empty.
    /// </summary>
    private static Core.RestApi.Token ParseToken(string reply)
    {
        reply = string.IsNullOrWhiteSpace(reply) ? reply : reply.Trim();
        var token = new Core.RestApi.Token();
        var status = string.Empty;
        var error = string.Empty;
        var errorDescription = string.Empty;
        var message = string.Empty;

        // Only a reply starting with a brace is read as JSON. A reply with neither a brace nor an
        // ampersand sets no fields, so even a single pair such as access_token=abc ends in the
        // malformed-reply message.
        if (reply.StartsWith("{"))
        {
            var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(reply);

            if (result.ContainsKey("access_token")) token.AccessToken.Value = result["access_token"].ToString();

            if (result.ContainsKey("refresh_token")) token.RefreshToken.Value = result["refresh_token"].ToString();

            if (result.ContainsKey("state")) token.State = result["state"]?.ToString();

            // expires_in is read after expires, so it wins when both are present. For example,
            // expires_in 3600 sets ExpiresIn to one hour from now in local time. A zero, negative
            // or unparsable value leaves ExpiresIn unset.
            var expiresIn = 0d;
            if (result.ContainsKey("expires")) double.TryParse(result["expires"].ToString(), out expiresIn);

            if (result.ContainsKey("expires_in")) double.TryParse(result["expires_in"].ToString(), out expiresIn);

            if (expiresIn > 0)
                token.ExpiresIn = DateTime.Now.AddSeconds(expiresIn);

            if (result.ContainsKey("status")) status = result["status"].ToString();

            if (result.ContainsKey("message")) message = result["message"].ToString();

            if (result.ContainsKey("error")) error = result["error"].ToString();

            if (result.ContainsKey("error_description")) errorDescription = result["error_description"].ToString();
        }
        else if (reply.Contains('&'))
        {
            foreach (var p in reply.Split('&'))
            {
                // Splitting at the first equals sign keeps any later ones in the value. Values are
                // used as they arrive, without URL decoding.
                var pos = p.IndexOf('=');

                if (pos == -1)
                    continue;

                var name = p.Substring(0, pos);
                var data = p.Substring(pos + 1);

                switch (name)
                {
                    case "access_token":
                        token.AccessToken.Value = data;

                        break;
                    case "refresh_token":

                        token.RefreshToken.Value = data;
                        break;
                    case "state":
                        token.State = data;
                        break;
                    // Both keys share this branch. Here any parsed number sets ExpiresIn,
                    // including zero or a negative value, and whichever key comes later in the
                    // reply wins.
                    case "expires":

                    case "expires_in":
                        if (double.TryParse(data, out var expiresIn))
                            token.ExpiresIn = DateTime.Now.AddSeconds(expiresIn);
                        break;
                    case "status":
                        status = data;
                        break;
                    case "message":
                        message = data;
                        break;
                    case "error":
                        error = data;
                        break;
                    case "error_description":
                        errorDescription = data;
                        break;
                }
            }
        }

        // Error fields take priority: when either is set, status and the token fields are not
        // checked.
        if (!string.IsNullOrWhiteSpace(error) || !string.IsNullOrWhiteSpace(errorDescription))
        {
            CheckandRaiseErrorWithDescription(error, errorDescription);
            return token;
        }

        // A status counts as an error only when CheckandRaiseError finds a number other than 200;
        // otherwise checking goes on to the token fields.
        if (!string.IsNullOrWhiteSpace(status) || !string.IsNullOrWhiteSpace(message))
        {
            if (CheckandRaiseError(status, message))
                return token;
        }

        // With neither token present, the malformed-reply message is shown, but the empty token is
        // still returned.
        if (string.IsNullOrWhiteSpace(token.RefreshToken?.Value) &&
            string.IsNullOrWhiteSpace(token.AccessToken?.Value))
            InfoBoxWPF.ShowError(Localizable.Messages.ApiReturnedMalformed.Text);

        return token;
    }

    /// <summary>
    /// For example, invalid_grant with the description bad code shows invalid_grant: bad code.
    /// </summary>
    private static void CheckandRaiseErrorWithDescription(string error, string error_description)
    {
        if (string.IsNullOrEmpty(error) && string.IsNullOrEmpty(error_description)) return;

        InfoBoxWPF.ShowError(error + ": " + error_description + ".");
    }

    /// <summary>
    /// Shows the status as an error and returns true when it is a number other than 200.
    /// </summary>
    private static bool CheckandRaiseError(string status, string message)
    {
        // For example, status 401 with message Unauthorized shows (401): Unauthorized, while a
        // status of ok or 200 returns false without a message.
        var isNumber = int.TryParse(status, out var number);

        if (string.IsNullOrEmpty(status) || !isNumber || number == 200)
            return false;

        var fullMessage = "(" + status + "): ";

        if (!string.IsNullOrEmpty(message))
            fullMessage += message;

        InfoBoxWPF.ShowError(fullMessage);
        return true;
    }

    /// <summary>
    /// When CertificateAccessor yields no certificate, throws with the localized not-found message
    /// that includes the uri.
    /// </summary>
    private static X509Certificate2 FetchCertificateFromServer(string uri)
    {
        var certificateAccessor = new CertificateAccessor(uri);

        var certificate = certificateAccessor.MakeCertificate();

        if (certificate is null) throw new Exception(string.Format(Localizable.Messages.CertificateNotFound.Text, uri));

        return certificate;
    }

    /// <summary>
    /// Always sends a POST. A form body is tried first, and a 415 reply triggers one retry with a
    /// JSON body. The retry keeps IncludeSSLCertificate.
    /// </summary>
    public static string MakeRequest(
        string uri,
        Dictionary<string, string> payload = null,
        RequestOptions options = null)
    {
        options ??= new RequestOptions();

        // The handler and client are disposed when the method returns, so each call, the JSON
        // retry included, creates its own.
        using var httpClientHandler = new HttpClientHandler();

        if (options.IncludeSSLCertificate)
        {
            // The client certificate is fetched from the same uri the request is sent to.
            var certificate = FetchCertificateFromServer(uri);
            httpClientHandler.ClientCertificates.Add(certificate);
        }

        using var httpClient = new HttpClient(httpClientHandler);
        httpClient.DefaultRequestHeaders.Clear();
        httpClient.DefaultRequestHeaders.Add("cache-control", "no-cache");
        var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, uri);

        if (!options.IsJson)
        {
            httpRequestMessage.Content = new FormUrlEncodedContent(payload);
            httpRequestMessage.Content.Headers.ContentType =
                new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
        }
        else
        {
            httpRequestMessage.Content =
                new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            httpRequestMessage.Content.Headers.ContentType =
                new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
        }

        var requestExecuter = new ApiTokenRequestExecuter(httpClient, httpRequestMessage);

        var response = requestExecuter.GetResponse();

        // The retry passes IsJson true, so a second 415 is not retried and its body is returned.
        if (response.StatusCode == HttpStatusCode.UnsupportedMediaType && !options.IsJson)
        {
            options = new RequestOptions
            {
                IsJson = true,
                IncludeSSLCertificate = options.IncludeSSLCertificate
            };
            return MakeRequest(uri, payload, options);
        }

        // Only 403 throws. Every other status returns its body, so ParseToken can report the
        // server's error fields.
        if (response.StatusCode == HttpStatusCode.Forbidden)
            throw new SelmerelApiForbiddenException(Localizable.Messages.ApiIsForbidden.Text);

        // .Result blocks the calling thread until the body has been read.
        return response.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// Picks the message of the deepest known cause: a SocketException three levels in, then a
    /// WebException two levels in, and otherwise the exception's own message.
    /// </summary>
    private static void RectifyException(Exception ex)
    {
        if (ex?.InnerException?.InnerException?.InnerException is System.Net.Sockets.SocketException)
            InfoBoxWPF.ShowError(ex,
                ex?.InnerException?.InnerException?.InnerException?.Message ??
                ex?.Message);
        else if (ex?.InnerException?.InnerException is WebException)
            InfoBoxWPF.ShowError(ex, ex?.InnerException?.InnerException?.Message ?? ex?.Message);
        else
            InfoBoxWPF.ShowError(ex, ex?.Message);
    }
}
