using System.IO;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Authenticators.OAuth;

namespace Selmerel.Transfer.Dataflow
{
    /// <summary>
    /// Base of providers that run file commands against a web service over REST, using the
    /// address and authentication of a WebConnectInfo.
    /// </summary>
    public class RestCommandProcessorBase
    {
        protected WebConnectInfo Info { get; }

        public RestCommandProcessorBase(WebConnectInfo info)
        {
            Info = info;
        }

        protected virtual RestClient CreateRestClient()
        {
            return new RestClient(Info.Url) { Authenticator = GetAuthenticator() };
        }

        protected IAuthenticator GetAuthenticator()
        {
            var auth = Info.Authentication;

            return auth.AuthenticationMethod switch
            {
                AuthenticationMethod.Basic => new HttpBasicAuthenticator(auth.UserName.Value, auth.Password.Value),
                AuthenticationMethod.OAuthV1 => OAuth1Authenticator.ForProtectedResource(auth.ConsumerKey.Value,
                    auth.ConsumerSecret.Value, auth.AccessToken, auth.AccessSecret, OAuthSignatureMethod.HmacSha1),
                AuthenticationMethod.OauthV2 => new OAuth2AuthorizationRequestHeaderAuthenticator2(auth.AccessToken, "Bearer"),
                _ => null
            };
        }

        protected RestRequest BuildRequest(string resource, RestMethod method)
        {
            return new RestRequest(resource, method.GetMethod());
        }

        /// <summary>
        /// Runs the request; with throwOnError set, a failed call throws with the service's error.
        /// </summary>
        protected RestSharp.RestResponse GetResponseContent(RestRequest request, RestClient client, bool throwOnError)
        {
            var response = client.Execute(request);

            if (throwOnError && !response.IsSuccessful)
            {
                throw new TransferException(response.ErrorMessage ?? $"{(int)response.StatusCode} {response.StatusDescription} {response.Content}");
            }

            return response;
        }

        /// <summary>
        /// Downloads a resource to a local file; a local folder gets the file under the resource's
        /// name.
        /// </summary>
        protected void GetFile(string resource, string localFilePath)
        {
            var client = CreateRestClient();
            var response = GetResponseContent(BuildRequest(resource, RestMethod.Get), client, true);

            if (FilePath.DirectoryExists(localFilePath, null))
            {
                localFilePath = FilePath.Combine(localFilePath, FilePath.GetFileName(resource));
            }

            File.WriteAllBytes(localFilePath, response.RawBytes ?? []);
        }

        public virtual void UploadFile(string localFilePath, string remoteFolder) { }
    }
}
