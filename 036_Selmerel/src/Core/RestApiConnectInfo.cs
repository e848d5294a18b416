/*
 * Holds one REST API connection, with its name, base URL, timeout, authentication and parameters,
 * and checks it. Validate tests the name and base URL and, only when they pass and the scheme is
 * not NoAuth, returns ValidateAuthInfo's result instead, which passes OAuth2 on to
 * ValidateOAuthInputs; Verify files a failure as one error in a VerificationContext. ToString
 * reduces the connection to its base URL and scheme type, which is all IsSameConnection compares,
 * and BuildRestApiConnectInfoParameterMetaObject describes the settings as a MetaObject tree.
 */
using System.Text;
using Selmerel.Core.RestApi;
using Localizable = Selmerel.Localization.Localizable;

namespace Selmerel.Core;

[Serializable]
public class RestApiConnectInfo : IVerifiable, INamed
{
    [Parameterize(30)]
    public int Timeout { get; set; } = 5000;

    public List<RestApiSecurity> RestApiSecurities { get; set; } = new List<RestApiSecurity>();

    /// <summary>
    /// Starts as NoAuth, so a new instance is validated on name and base URL alone.
    /// </summary>
    [ParameterContainer("AuthenticationInfo", 32)]
    public OAuthTokenParam AuthenticationInfo { get; set; } = new OAuthTokenParam
    { ApiSecuritySchemeType = ApiSecuritySchemeType.NoAuth };

    public RestParameterPropertiesList Parameters { get; set; } = new RestParameterPropertiesList();
    
    public string Name { get; set; } = string.Empty;

    public RestApiConnectInfo() { }
    
    /// <summary>
    /// RestApiSecurities ends up as the same List instance as in other, so adding or removing an
    /// entry through one object shows in the other. SharedConnectionName and AddClientCertificates
    /// are not copied and keep their defaults.
    /// </summary>
    public RestApiConnectInfo(RestApiConnectInfo other)
    {
        BaseUrl = other.BaseUrl;
        Timeout = other.Timeout;
        RestApiSecurities = other.RestApiSecurities;
        AuthenticationInfo = other.AuthenticationInfo;
        Parameters = other.Parameters;
        Name = other.Name;
        IsCustomApiSet = other.IsCustomApiSet;
        EnableLogging = other.EnableLogging;
    }

    [Parameterize(28)]
    public string BaseUrl { get; set; }
    public string SharedConnectionName { get; set; }
    public bool IsCustomApiSet { get; set; }
    public bool AddClientCertificates { get; set; }
    public bool EnableLogging { get; set; }

    /// <summary>
    /// Adds at most one error, which is Validate's first failing message, under the
    /// RestApiConnection heading.
    /// </summary>
    public void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
    {
        var result = Validate();
        if (!result.Item1)
        {
            context.Errors.Add(Localizable.Strings.RestApiConnection, result.Item2, MessageType.Error);
        }
    }

    public override string ToString()
    {
        if (string.IsNullOrEmpty(BaseUrl))
        {
            return Localizable.Strings.BaseUrlIsNotProvided;
        }

        var sb = new StringBuilder();
        sb.AppendFormat("BaseUrl:{0}; ", BaseUrl);
        sb.AppendFormat("ApiSecuritySchemeType:{0}; ", AuthenticationInfo.ApiSecuritySchemeType);

        return sb.ToString();
    }

    /// <summary>
    /// Gives (true, empty) or false with the first failing message, checking name, then base URL
    /// present, then base URL absolute. Name fails only on null or empty, BaseUrl also on
    /// whitespace. Example: Name "Orders" with BaseUrl "api/v1" is not an absolute URI, so
    /// BaseUrlIsNotValidUrl comes back and authentication is never checked.
    /// </summary>
    public (bool, string) Validate()
    {
        var result = true;
        var error = string.Empty;

        if (string.IsNullOrEmpty(Name))
        {
            result = false;
            error = Localizable.Strings.NameIsNotProvided;
        }
        else if (string.IsNullOrWhiteSpace(BaseUrl))
        {
            result = false;
            error = Localizable.Strings.BaseUrlIsNotProvided;
        }
        else if (!Uri.TryCreate(BaseUrl, UriKind.Absolute, out _))
        {
            result = false;
            error = Localizable.Strings.BaseUrlIsNotValidUrl;
        }

        // The authentication result replaces the basic one, which is known to be a success at this
        // point.
        if (AuthenticationInfo.ApiSecuritySchemeType != ApiSecuritySchemeType.NoAuth && result)
        {
            return ValidateAuthInfo(AuthenticationInfo);
        }

        return new ValueTuple<bool, string>(result, error);
    }

    /// <summary>
    /// Each case reports only the first missing field, and an empty message means success. Scheme
    /// types without a case pass. Http and NTLM share the username and password rule.
    /// </summary>
    private (bool, string) ValidateAuthInfo(OAuthTokenParam authInfo)
    {
        var output = string.Empty;
        switch (authInfo.ApiSecuritySchemeType)
        {
            case ApiSecuritySchemeType.ApiKey:
                if (string.IsNullOrWhiteSpace(authInfo.Key))
                {
                    output = Localizable.Strings.KeyIsNotProvided;
                }
                else if (string.IsNullOrWhiteSpace(authInfo.ApiKeyValue?.Value))
                {
                    output = Localizable.Strings.ValueIsNotProvided;
                }
                break;
            case ApiSecuritySchemeType.Http:
            case ApiSecuritySchemeType.NTLM:
                if (string.IsNullOrWhiteSpace(authInfo.Username))
                {
                    output = Localizable.Strings.UserNameIsNotProvided;
                }
                else if (string.IsNullOrWhiteSpace(authInfo.Password.Value))
                {
                    output = Localizable.Strings.PasswordIsNotProvided;
                }
                break;
            // With ProvideTokenManually only a non-blank access token is needed; without it,
            // username, password and token URL are checked in that order and the token is ignored.
            case ApiSecuritySchemeType.BearerToken:
                if (string.IsNullOrWhiteSpace(authInfo.Username) && !authInfo.ProvideTokenManually)
                {
                    output = Localizable.Strings.UserNameIsNotProvided;
                }
                else if (string.IsNullOrWhiteSpace(authInfo.Password.Value) && !authInfo.ProvideTokenManually)
                {
                    output = Localizable.Strings.PasswordIsNotProvided;
                }
                else if (string.IsNullOrWhiteSpace(authInfo.AccesTokenUrl) && !authInfo.ProvideTokenManually)
                {
                    output = Localizable.Strings.TokenUrlIsNotProvided;
                }
                else if (authInfo.ProvideTokenManually)
                {
                    if (string.IsNullOrWhiteSpace(authInfo.Token?.AccessToken?.Value))
                    {
                        output = Localizable.Strings.TokenIsNotProvided;
                    }
                }

                break;
            // OAuth1 and AwsSignature use IsNullOrEmpty, so whitespace-only values pass for these
            // two schemes.
            case ApiSecuritySchemeType.OAuth1:
                if (string.IsNullOrEmpty(authInfo.ClientId))
                {
                    output = Localizable.Strings.ClientIdIsNotProvided;
                }
                else if (string.IsNullOrEmpty(authInfo.ClientSecret.Value))
                {
                    output = Localizable.Strings.ClientSecretIsNotProvided;
                }
                break;
            case ApiSecuritySchemeType.OAuth2:
                return ValidateOAuthInputs(authInfo);
            case ApiSecuritySchemeType.AwsSignature:
                if (string.IsNullOrEmpty(authInfo.AwsSignature.AccessKey.Value))
                {
                    output = Localizable.Strings.AccessKeyCannotBeNull;
                }
                else if (string.IsNullOrEmpty(authInfo.AwsSignature.SecretKey.Value))
                {
                    output = Localizable.Strings.SecretKeyCannotBeNull;
                }
                break;
        }

        return (string.IsNullOrWhiteSpace(output), output);
    }

    /// <summary>
    /// Reports the first failure for the flow: Implicit needs an auth URL and client id;
    /// authorization_code needs auth URL, access token URL, client id and secret; password needs
    /// access token URL, username and password; client_credentials needs access token URL and
    /// client id; authorization_code_PKCE needs auth URL, access token URL and client id. URL
    /// messages come from authInfo itself, and flows without a case pass.
    /// </summary>
    private (bool, string) ValidateOAuthInputs(OAuthTokenParam authInfo)
    {
        var output = string.Empty;
        switch (authInfo.oAuthFlowObjectType)
        {
            case OAuthFlowObjectType.Implicit:
                if (authInfo.HasInvalidAuthUrl())
                {
                    output = authInfo.GetAuthUrlErrorMessage();
                }
                else if (string.IsNullOrWhiteSpace(authInfo.ClientId))
                {
                    output = Localizable.Strings.ClientIdIsNotProvided;
                }
                break;
            case OAuthFlowObjectType.authorization_code:
                if (authInfo.HasInvalidAuthUrl())
                {
                    output = authInfo.GetAuthUrlErrorMessage();
                }
                else if (authInfo.HasInvalidAccessTokenUrl())
                {
                    output = authInfo.GetAccessTokenUrlErrorMessage();
                }
                else if (string.IsNullOrWhiteSpace(authInfo.ClientId))
                {
                    output = Localizable.Strings.ClientIdIsNotProvided;
                }
                else if (string.IsNullOrWhiteSpace(authInfo.ClientSecret.Value))
                {
                    output = Localizable.Strings.ClientSecretIsNotProvided;
                }
                break;
            case OAuthFlowObjectType.password:
                if (authInfo.HasInvalidAccessTokenUrl())
                {
                    output = authInfo.GetAccessTokenUrlErrorMessage();
                }
                else if (string.IsNullOrWhiteSpace(authInfo.Username))
                {
                    output = Localizable.Strings.UserNameIsNotProvided;
                }
                else if (string.IsNullOrWhiteSpace(authInfo.Password.Value))
                {
                    output = Localizable.Strings.PasswordIsNotProvided;
                }
                break;
            case OAuthFlowObjectType.client_credentials:
                if (authInfo.HasInvalidAccessTokenUrl())
                {
                    output = authInfo.GetAccessTokenUrlErrorMessage();
                }
                else if (string.IsNullOrWhiteSpace(authInfo.ClientId))
                {
                    output = Localizable.Strings.ClientIdIsNotProvided;
                }
                break;
            case OAuthFlowObjectType.authorization_code_PKCE:
                if (authInfo.HasInvalidAuthUrl())
                {
                    output = authInfo.GetAuthUrlErrorMessage();
                }
                else if (authInfo.HasInvalidAccessTokenUrl())
                {
                    output = authInfo.GetAccessTokenUrlErrorMessage();
                }
                else if (string.IsNullOrWhiteSpace(authInfo.ClientId))
                {
                    output = Localizable.Strings.ClientIdIsNotProvided;
                }
                break;
        }

        return (string.IsNullOrWhiteSpace(output), output);
    }

    /// <summary>
    /// Produces a MetaObject named name with a String BaseUrl element, an Integer Timeout element
    /// and, when AuthenticationInfo builds one, a referenced child for the authentication data.
    /// </summary>
    public MetaObject BuildRestApiConnectInfoParameterMetaObject(string name)
    {
        MetaObject metaObject = new MetaObject(name);
        metaObject.AddElement(nameof(BaseUrl), DataType.String);
        metaObject.AddElement(nameof(Timeout), DataType.Integer);
        
        BuildAuthInfoToken(ref metaObject);

        return metaObject;
    }

    /// <summary>
    /// A null result adds nothing; otherwise the child's Tag holds the PropertyInfo for
    /// AuthenticationInfo, looked up on the runtime type.
    /// </summary>
    private void BuildAuthInfoToken(ref MetaObject meta)
    {
        MetaObject authToken = AuthenticationInfo.BuildAuthenticationInfo(nameof(AuthenticationInfo));
        if (authToken != null)
        {
            authToken.Tag = GetType().GetProperty("AuthenticationInfo");
            meta.Referenced.Add(authToken);
        }
    }

    /// <summary>
    /// Connections count as the same when their ToString texts match, so only BaseUrl and scheme
    /// type matter; name, timeout, credentials and parameters are ignored. Any two with an empty
    /// BaseUrl match, since both yield the same localized text.
    /// </summary>
    public bool IsSameConnection(RestApiConnectInfo other)
    {
        return ToString().Equals(other.ToString());
    }
}
