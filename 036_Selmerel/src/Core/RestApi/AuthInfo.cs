/*
 * Data holders for an API's security settings: AWS signing details, extra OAuth parameters, a
 * flow's URLs, the scheme description and the token. OAuthTokenParam is the hub: it embeds a
 * Token, an AwsSignatureAuthInfo and an OAuth2AdditionalParams, and it holds secrets in
 * EncryptedString objects. OAuth2AdditionalParams turns its comma-separated RawText into a
 * dictionary only when ValidateParameters is called, so the dictionary is filled only after that
 * call. BuildAuthenticationInfo and Token.BuildTokenParamInfo describe the credential fields as
 * MetaObject elements, with the token description linked under the parameter one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MassTransit;

namespace Selmerel.Core.RestApi
{
    /// <summary>
    /// AWS signing settings; the three EncryptedString values start as new empty objects rather
    /// than null.
    /// </summary>
    [Serializable]
    public class AwsSignatureAuthInfo
    {
        public string AwsRegion { get; set; }

        public string ServiceName { get; set; }

        public EncryptedString AccessKey { get; set; } = new EncryptedString();

        public EncryptedString SecretKey { get; set; } = new EncryptedString();

        public AwsSignatureAuthType AuthType { get; set; }

        public EncryptedString ExecutionRole { get; set; } = new EncryptedString();

        /// <summary>
        /// A blank or whitespace region falls back to "us-east-1", so callers always get a
        /// non-empty region string.
        /// </summary>
        public string GetRegionOrDefault()
        {
            return string.IsNullOrWhiteSpace(AwsRegion) ? "us-east-1" : AwsRegion;
        }
    }

    public class OAuth2AdditionalParams
    {
        /// <summary>
        /// Comma-separated name=value pairs, e.g. "a=1,b=2"; ValidateParameters parses them.
        /// </summary>
        public string RawText { get; set; }


        /// <summary>
        /// Not written to XML; rebuilt from RawText on each ValidateParameters call with non-blank
        /// text, and null until the first such call.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> AdditionalParmsPairs { get; private set; }

        /// <summary>
        /// Any exception thrown while parsing is reported as invalid (false) rather than
        /// propagated.
        /// </summary>
        public bool ValidateParameters()
        {
            try
            {
                return  TryParse();
            }
            catch(Exception)
            {
                return false;;
            }
        }

        private bool TryParse()
        {
            // Blank text counts as valid and leaves AdditionalParmsPairs as it was.
            if (string.IsNullOrWhiteSpace(RawText))
            {
                return true;
            }

            // Only the ends are trimmed, so in "a=1, b=2" the second name is " b" with its leading
            // space.
            var keyValues = RawText.Trim().Split(',').ToList();
            return BuildQueryString(keyValues);
        }

        private bool BuildQueryString(List<string> keyValues)
        {
            // A fresh dictionary on each call; when an entry fails, the pairs added before it stay
            // in it.
            AdditionalParmsPairs = new Dictionary<string, string>();

            for (var index = 0; index < keyValues.Count; index++)
            {
              
                // "k=v" gives two parts, while "k" gives one and "a=b=c" gives three, and both
                // fail, so a value cannot contain '='.
                var parts = keyValues[index].Split('=');
                if (parts.Length != 2)
                {
                    return false; ;
                }
                var name = parts[0];
                var value = parts[1];
                // Both sides must be non-blank, so an entry like "k=" or "=v" makes the whole text
                // invalid.
                if (string.IsNullOrWhiteSpace(name) || string.IsNullOrWhiteSpace(value))
                {
                    return false;
                }
                // Repeated names keep the first value: "a=1,a=2" yields a=1 and still returns
                // true.
                if (!AdditionalParmsPairs.ContainsKey(name))
                {
                    AdditionalParmsPairs.Add(name, value);

                }
            }

            return true;
        }
    }

    /// <summary>
    /// URL set for one OAuth flow; the enum and its string form are set independently.
    /// </summary>
    public class OAuthFlowObject
    {
        public string AuthorizationUrl { get; set; }

        public string TokenUrl { get; set; }

        public string RefreshUrl { get; set; }

        public OAuthFlowObjectType OAuthFlowObjectType { get; set; }

        public string OAuthFlowObjectTypeString { get; set; }
    }

    /// <summary>
    /// Every EncryptedString property starts as its own new object, so the Value setter and the
    /// copy constructor can assign .Value without a null check.
    /// </summary>
    [Serializable]
    public class OAuthTokenParam : ICloneable
    {
        public string Name { get; set; }

        [Parameterize(Label: "ApiSecuritySchemeParameterKeyLabel",
           Description: "ApiSecuritySchemeParameterKeyDescription",
           ParameterEntryKind: NodeEntryKind.KeyDropDown,
           TargetKeyProperty: nameof(Name))]      
        public string Key { get; set; }
        
        [Parameterize(Label: "ApiSecuritySchemeApikeyValueLabel",
           Description: "ApiSecuritySchemeApikeyValueDescription",
           ParameterEntryKind: NodeEntryKind.Value,
           TargetKeyProperty: nameof(Name))]
        public EncryptedString ApiKeyValue { get; set; } = new EncryptedString();
       
        /// <summary>
        /// Reading always yields null. Setting a non-empty string stores it in ApiKeyValue, while
        /// null or empty leaves ApiKeyValue unchanged.
        /// </summary>
        public string Value
        {
            get => null;
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    ApiKeyValue.Value = value;
                }
            }
        }

        public ApiKeyLocationType ApiKeyLocation { get; set; }
        
        [Parameterize(Label: "ApiSecuritySchemeOrgIdLabel",
           Description: "ApiSecuritySchemeOrgIdDescription",
           ParameterEntryKind: NodeEntryKind.Value,
           TargetKeyProperty: nameof(OrganizationId))]
        public EncryptedString OrganizationId { get; set; } = new EncryptedString();

        [Parameterize(Label: "ApiSecuritySchemeUsernameLabel",
           Description: "ApiSecuritySchemeUsernameDescription",
           ParameterEntryKind: NodeEntryKind.Value,
           TargetKeyProperty: nameof(Username))]
        public string Username { get; set; }

        [Parameterize(Label: "ApiSecuritySchemePasswordLabel",
           Description: "ApiSecuritySchemePasswordDescription",
           ParameterEntryKind: NodeEntryKind.Password,
           TargetKeyProperty: nameof(Password))]
        public EncryptedString Password { get; set; } = new EncryptedString();

        public OAuthFlowObjectType oAuthFlowObjectType { get; set; }

        public string AuthUrl { get; set; }

        public string CallbackUrl { get; set; }

        public string AccesTokenUrl { get; set; }

        public string RequestTokenUrl { get; set; }

        [Parameterize(Label: "ApiSecuritySchemeClientIdLabel",
          Description: "ApiSecuritySchemeClientIdDescription",
          ParameterEntryKind: NodeEntryKind.Value,
          TargetKeyProperty: nameof(ClientId))]
        public string ClientId { get; set; }

        [Parameterize(Label: "ApiSecuritySchemeClientSecretLabel",
          Description: "ApiSecuritySchemeClientSecretDescription",
          ParameterEntryKind: NodeEntryKind.Password,
          TargetKeyProperty: nameof(ClientSecret))]
        public EncryptedString ClientSecret { get; set; } = new EncryptedString();

        public EncryptedString TokenSecret { get; set; } = new EncryptedString();

        public string Code { get; set; }

        public string Scope { get; set; }

        public string Resource { get; set; }

        public string State { get; set; }

        public bool IncludeSSLCertificate { get; set; }

        public bool IgnoreCertificateErrors { get; set; }

        public string ResponseType { get; set; }

        public ApiSecuritySchemeType ApiSecuritySchemeType { get; set; }
        
        [ParameterContainer("Token", Label: "ApiSecuritySchemeAccessTokenLabel",
          Description: "ApiSecuritySchemeAccessTokenDescription")]
        public Token Token { get; set; }

        public EncryptedString HFToken { get; set; } = new EncryptedString();

        public bool ProvideTokenManually { get; set; }

        public OAuth2AdditionalParams OAuth2AdditionalParams { get; set; }

        public AwsSignatureAuthInfo AwsSignature { get; set; } = new AwsSignatureAuthInfo();

        /// <summary>
        /// CodeVerifier and CodeChallenge are excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public string CodeVerifier { get; set; }

        [XmlIgnore]
        public string CodeChallenge { get; set; }

        public OAuthTokenParam()
        {
            
        }
        
        /// <summary>
        /// Password gets a new EncryptedString built from the source one, and ClientSecret and
        /// TokenSecret copy their Value into this instance's own objects. ApiKeyValue,
        /// OrganizationId, Token, OAuth2AdditionalParams and AwsSignature are assigned by
        /// reference, so changing their contents through the copy also changes the source.
        /// </summary>
        public OAuthTokenParam(OAuthTokenParam param)
        { 
            Name = param.Name;
            Key = param.Key;
            ApiKeyValue = param.ApiKeyValue;
            OrganizationId = param.OrganizationId;
            ApiKeyLocation = param.ApiKeyLocation;
            Username = param.Username;
            Password = new EncryptedString(param.Password);
            oAuthFlowObjectType = param.oAuthFlowObjectType;
            AuthUrl = param.AuthUrl;
            CallbackUrl = param.CallbackUrl;
            AccesTokenUrl = param.AccesTokenUrl;
            ClientId = param.ClientId;
            ClientSecret.Value = param.ClientSecret.Value;
            TokenSecret.Value = param.TokenSecret.Value;
            Code = param.Code;
            IncludeSSLCertificate = param.IncludeSSLCertificate;
            Scope = param.Scope;
            Resource = param.Resource;
            State = param.State;
            IgnoreCertificateErrors = param.IgnoreCertificateErrors;
            ResponseType = param.ResponseType;
            ApiSecuritySchemeType = param.ApiSecuritySchemeType;
            Token = param.Token;
            ProvideTokenManually = param.ProvideTokenManually;
            OAuth2AdditionalParams = param.OAuth2AdditionalParams;
            AwsSignature = param.AwsSignature;
        }
        
        /// <summary>
        /// Only partly deep; the copy constructor shows which members stay shared with this
        /// instance.
        /// </summary>
        public object Clone()
        {
            return new OAuthTokenParam(this);
        }

        /// <summary>
        /// Describes six credential fields as string elements of a MetaObject called name. It then
        /// adds the token description as a referenced child whose Tag is the PropertyInfo of the
        /// Token property, which links the child to this member.
        /// </summary>
        public MetaObject BuildAuthenticationInfo(string name)
        {
            var metaObj = new MetaObject(name);
            metaObj.AddElement("Key", DataType.String, null);
            metaObj.AddElement("ApiKeyValue", DataType.String, null);
            metaObj.AddElement("Username", DataType.String, null);
            metaObj.AddElement("Password", DataType.String, null);
            metaObj.AddElement("ClientId", DataType.String, null);
            metaObj.AddElement("ClientSecret", DataType.String, null);

            // Calls the static Token.BuildTokenParamInfo through the type name, so it does not
            // read the Token property and works even when that property is null.
            var tokenInfo = Token.BuildTokenParamInfo("Token");
            if(tokenInfo is null)
            {
                return metaObj;
            }

            var tokenMemberinfo = this.GetType().GetProperty("Token");
            tokenInfo.Tag = tokenMemberinfo;
            metaObj.Referenced.Add(tokenInfo);

            return metaObj;
        }
    }

    /// <summary>
    /// Description of an API security scheme; Type and ApiSecuritySchemeTypeString are set
    /// independently, and nothing here keeps them in step.
    /// </summary>
    public class RestApiSecurity : INamed
    {
        public string ApiSecuritySchemeTypeString { get; set; }

        public ApiSecuritySchemeType Type { get; set; }

        public string In { get; set; }

        public string Scheme { get; set; }

        public string OpenIdConnectUrl { get; set; }

        public string BearerFormat { get; set; }

        public List<OAuthFlowObject> Flows { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// Holds the token strings as EncryptedString objects plus expiry moments; IsExpired compares
    /// against local DateTime.Now.
    /// </summary>
    [Serializable]
    public class Token
    {
        public string TokenType { get; set; }

        public DateTime ExpiresIn { get; set; }  
        
        public string State { get; set; }
        
        public DateTime RefreshExpiresIn { get; set; }

        /// <summary>
        /// Whether the expiry moment has passed. A token whose expiry is unknown (the minimum
        /// value) does not count as expired.
        /// </summary>
        public bool IsExpired()
        {
            return ExpiresIn != DateTime.MinValue && ExpiresIn <= DateTime.Now;
        }

        /// <summary>
        /// The element names match the AccessToken and RefreshToken properties below, and each call
        /// returns a new MetaObject.
        /// </summary>
        public static MetaObject BuildTokenParamInfo(string name)
        {
            var metaObj = new MetaObject(name);
            metaObj.AddElement("AccessToken", DataType.String, null);
            metaObj.AddElement("RefreshToken", DataType.String, null);

            return metaObj;
        }
        
        [Parameterize(Label: "ApiSecuritySchemeAccessTokenParamLabel",
          Description: "ApiSecuritySchemeAccessTokenDescription",
          ParameterEntryKind: NodeEntryKind.Value,
          TargetKeyProperty: nameof(AccessToken))]
        public EncryptedString AccessToken { get; set; } = new EncryptedString();

        [Parameterize(Label: "ApiSecuritySchemeRefreshTokenParamLabel",
        Description: "ApiSecuritySchemeRefreshTokenDescription",
        ParameterEntryKind: NodeEntryKind.Value,
        TargetKeyProperty: nameof(RefreshToken))]
        public EncryptedString RefreshToken { get; set; } = new EncryptedString();
    }
}
