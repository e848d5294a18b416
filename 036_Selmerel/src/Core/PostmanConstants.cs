/*
 * String constants for the Postman conversion. They hold lowercase auth names compared against
 * lowercased input, URL markers for path parameters, query strings and {{variable}} placeholders,
 * and OAuth2 grant_type values.
 */
namespace Selmerel.Core
{
    public class PostmanConstants
    {
        public const string BaseUrl = "baseUrl";
        /// <summary>
        /// Lowercase, because GetSecurityType lowercases the auth type before it switches on these
        /// values.
        /// </summary>
        public const string Bearer = "bearer";
        public const string basic = "basic";
        public const string OAuth2 = "oauth2";
        public const string ApiKey = "apikey";
        public const string Post = "post";
        public const string Get = "get";
        public const string Put = "put";
        public const string Delete = "delete";
        public const string Patch = "patch";
        /// <summary>
        /// Marks a path segment such as ":id" that PostmanVariablesResolver turns into a URL
        /// parameter.
        /// </summary>
        public const string PostmanUrlParamPrefix = ":";
        public const string PostmanQueryParamPrefix = "?";
        public const string PostmanVariablePrefix = "{{";
        public const string PostmanVariablePostfix = "}}";
        /// <summary>
        /// The values below are compared with the lowercased grant_type value.
        /// </summary>
        public const string PostmanGrantType = "grant_type";
        public const string AuthCode = "authorization_code";
        public const string AuthCodePkce = "authorization_code_with_pkce";
        public const string AuthPassword = "password_credentials";
        public const string AuthClientCred = "client_credentials";
        public const string AuthImplicit = "implicit";
    }
}
