/*
 * Resolves a bot app ID to its stored ID and password pair.
 */
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Adapters
{
    public interface IBotAppCredentialsRepository
    {
        Task<(string, string)> GetCredentialsAsync(string appId);
    }
}
