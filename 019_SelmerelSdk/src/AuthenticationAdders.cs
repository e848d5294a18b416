/*
 * Puts credentials on an HttpClient's default headers according to the API security scheme.
 * AuthenticationAdderFactory picks an adder for the scheme; each concrete adder clears every
 * default header, so nothing set earlier on the same client is kept, and then adds its own, with
 * the Basic, Bearer and API key adders first checking a required field. The base class does
 * nothing, and the null adder only clears.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using static Selmerel.Localization.Localizable;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Selmerel.Sdk
{
    public abstract class BaseAuthenticationAdder : IAuthenticationAdder
    {
        /// <summary>
        /// Does nothing by default, leaving the client's headers as they are.
        /// </summary>
        public virtual void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client)
        {
            
        }
    }
    public class NullAuthenticationAdder : BaseAuthenticationAdder
    {
        public override void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client)
        {
            client.DefaultRequestHeaders.Clear();
        }
    }
    public class BasicAuthenticationAdder : BaseAuthenticationAdder
    {
        const string AuthTypeLabel = "Basic";
        const string ISO_8859_1 = "ISO-8859-1";

        public override void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client)
        {
            // Validation runs before the clear, so a rejected call leaves the existing headers in
            // place.
            Validate(authInfo);

            client.DefaultRequestHeaders.Clear();
            // Example: user "ab" and password "cd" give "ab:cd", encoded as YWI6Y2Q=.
            string authentication = GetEncodedUserNameAndPassword(authInfo.Username, authInfo.Password.Value);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AuthTypeLabel, authentication);
        }

        private void Validate(OAuthTokenParam authInfo)
        {
            // Only the user name is checked; the password is read as given.
            if (string.IsNullOrWhiteSpace(authInfo.Username))
            {
                throw new InvalidOperationException(
                    String.Format(Messages.PropertyCannotBeNullOrEmpty.Text, "Username"));
            }
        }

        private string GetEncodedUserNameAndPassword(string user, string password)
        {
            // ISO-8859-1 maps each character to one byte; characters outside that set are
            // replaced, so they do not keep their value.
            return Convert.ToBase64String(Encoding.GetEncoding(ISO_8859_1).GetBytes(user + ":" + password));
        }

    }

    public class BearerAuthenticationAdder : BaseAuthenticationAdder
    {
        const string AuthTypeLabel = "Bearer";

        public override void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client)
        {
            Validate(authInfo);

            client.DefaultRequestHeaders.Clear();
            // Validate has already made sure the access token is non-blank.
            client.DefaultRequestHeaders.Authorization =
                new AuthenticationHeaderValue(AuthTypeLabel, authInfo.Token.AccessToken?.Value);
        }

        private void Validate(OAuthTokenParam authInfo)
        {
            if (string.IsNullOrWhiteSpace(authInfo.Token?.AccessToken?.Value))
            {
                throw new InvalidOperationException(
                    String.Format(Messages.PropertyCannotBeNullOrEmpty.Text, "AccessToken"));
            }
        }
    }

    public class IntegratedAuthenticationAdder : BaseAuthenticationAdder
    {
        public override void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client)
        {
            client.DefaultRequestHeaders.Clear();
            // Takes the token from the shared context and ignores authInfo entirely.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", JaldaLinContext.AuthToken);

        }
    }

    public class ApiKeyAuthenticationAdder : BaseAuthenticationAdder
    {
        public override void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client)
        {
            Validate(authInfo);

            client.DefaultRequestHeaders.Clear();
            // Key is the header name and Value its content; only Value is checked.
            client.DefaultRequestHeaders.Add(authInfo.Key, authInfo.Value);
        }

        private void Validate(OAuthTokenParam authInfo)
        {
            if (string.IsNullOrWhiteSpace(authInfo.Value))
            {
                throw new InvalidOperationException(
                    String.Format(Messages.PropertyCannotBeNullOrEmpty.Text, "ApiKey"));
            }
        }
    }

    public class AuthenticationAdderFactory
    {
        public IAuthenticationAdder GetAuthenticationAdder(OAuthTokenParam param)
        {
            IAuthenticationAdder authenticationAdder;

            // All three OAuth flows send a bearer token; any scheme not listed gets the null
            // adder, which only clears headers.
            switch (param.ApiSecuritySchemeType)
            {
                case ApiSecuritySchemeType.OAuthClientCredentials:
                    authenticationAdder = new BearerAuthenticationAdder();
                    break;
                case ApiSecuritySchemeType.OAuthAuthorizationCode:
                    authenticationAdder = new BearerAuthenticationAdder();
                    break;
                case ApiSecuritySchemeType.Http:
                    authenticationAdder = new BasicAuthenticationAdder();
                    break;
                case ApiSecuritySchemeType.ApiKey:
                    authenticationAdder = new ApiKeyAuthenticationAdder();
                    break;
                case ApiSecuritySchemeType.OAuthImplicit:
                    authenticationAdder = new BearerAuthenticationAdder();
                    break;
                case ApiSecuritySchemeType.IntegratedAuth:
                    authenticationAdder = new IntegratedAuthenticationAdder();
                    break;
                default:
                    authenticationAdder = new NullAuthenticationAdder();
                    break;
            }

            return authenticationAdder;
        }

    }
}
