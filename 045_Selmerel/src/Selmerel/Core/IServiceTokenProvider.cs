/*
 * Produces a service token string asynchronously, as a Task.
 */
using System.Threading.Tasks;

namespace Selmerel.Core;

public interface IServiceTokenProvider
{
    Task<string> GenerateServiceTokenAsync();
}
