using System.Net.Http;
using Selmerel.Core.RestApi;

namespace Selmerel.Sdk
{
    /// <summary>
    /// Specifies authentication method to be used by TransferService.
    /// </summary>
    public interface IAuthenticationAdder
    {
        /// <summary>
        /// Adds sign-in details from authInfo onto the given client before requests are sent.
        /// </summary>
        void AddAuthenticationItems(OAuthTokenParam authInfo, HttpClient client);
    }
}
