using System.Security.Claims;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// Builds claims identities from user name, ID and email, with or without a tenant. It then
    /// encodes them as token strings for a user name, optionally with a numeric ID and an explicit
    /// expiry.
    /// </summary>
    public interface IJwtFactory
    {
        Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity);

        Task<string> GenerateEncodedToken(string userName, ClaimsIdentity identity, long id, System.DateTime expires);

        ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email, string tenant);
        ClaimsIdentity GenerateClaimsIdentity(string userName, string id, string email);
    }
}
