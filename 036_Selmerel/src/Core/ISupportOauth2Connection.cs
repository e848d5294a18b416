using System.Threading.Tasks;
using Selmerel.DataContracts;

namespace Selmerel.Core
{
    /// <summary>
    /// Interface describing oauth2 connection functionality.
    /// </summary>
    public interface ISupportOauth2Connection
    {
        /// <summary>
        /// OAuth2Authenticator info (e.g., Client Id, Client Secret, tokens, etc)
        /// </summary>
        OAuth2AutheticatorInfoBase OAuth2AuthenticatorInfo { get; set; }

        /// <summary>
        /// Email Connection
        /// </summary>
        WebConnectInfo EmailConnection { get; set; }

        /// <summary>
        /// Refresh Token
        /// </summary>
        Task RefreshToken();
    }
}
