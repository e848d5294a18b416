using System.Threading.Tasks;
using Rebex.Net;

namespace Selmerel.Core
{
    /// <summary>
    /// Interface describing oauth2 connection functionality.
    /// </summary>
    public interface ISupportSmtpOAuth2Connection : ISupportOauth2Connection
    {
        /// <summary>
        /// Smtp client object.
        /// </summary>
        Smtp SmtpObject { get; set; }

        /// <summary>
        /// Create Smtp OAuth2 connection
        /// </summary>
        Task<Smtp> CreateSmtpOAuth2Connection();
    }
}
