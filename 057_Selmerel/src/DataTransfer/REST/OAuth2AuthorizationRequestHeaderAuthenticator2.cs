/*
 * Builds the Authorization value "tokenType accessToken" once, in the constructor, and adds it to
 * each request as a header unless the request already has an Authorization parameter.
 */
using Selmerel.Core;
using RestSharp;
using RestSharp.Authenticators;
using System.Linq;

namespace Selmerel.DataTransfer.REST
{
    public class OAuth2AuthorizationRequestHeaderAuthenticator2 : IAuthenticator
    {
        private readonly string authorizationValue;

        /// <summary>
        /// The default token type is "OAuth", so the token "abc" gives "OAuth abc".
        /// </summary>
        public OAuth2AuthorizationRequestHeaderAuthenticator2(string accessToken)
            : this(accessToken, "OAuth")
        {
        }

        public OAuth2AuthorizationRequestHeaderAuthenticator2(string accessToken, string tokenType)
        {
            authorizationValue = tokenType + " " + accessToken;
        }

        public ValueTask Authenticate(RestClient client, RestRequest request)
        {
            // A caller-supplied Authorization parameter of any type, matched by name without
            // regard to case, takes precedence.
            if (!request.Parameters.Any(p =>
				p.Name.Equals("Authorization", JaldaLinContext.Comparers.CaseInsensitiveStringComparison)))
                request.AddParameter("Authorization", authorizationValue, ParameterType.HttpHeader);
            return ValueTask.CompletedTask;
        }
    }
}
