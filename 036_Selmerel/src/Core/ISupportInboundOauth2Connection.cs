using ExtensionAttribute = System.Runtime.CompilerServices.ExtensionAttribute;
using Type = System.Type;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http.Headers;
using System.Security.Cryptography.X509Certificates;
using System.Security.Claims;
using System.Threading.Tasks;

namespace Selmerel.Core
{
    /// <summary>
    /// Interface describing inbound oauth2 email connection functionality.
    /// </summary>
    public interface ISupportInboundOauth2Connection: ISupportOauth2Connection
    {
        /// <summary>
        /// Email protocol (SMTP, IMAP, POP3)
        /// </summary>
        EmailProtocol Protocol { get; }

        /// <summary>
        /// Creates and authenticates IMAP server OAuth2 connection
        /// </summary>
        Task<Rebex.Net.Imap> CreateImapOAuth2Connection();
    }
}
