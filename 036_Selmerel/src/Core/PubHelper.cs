/*
 * Builds an async result URL from the host's base URL, for example id 42 gives
 * "{base}/api/Async/Result/42".
 */
namespace Selmerel.Core;
public class PubHelper
{
    public static string GetAsyncResponseLocation(IServerComponentHost host, long id)
    {
        var baseUrl = EndpointBaseUrl.GetServerBaseUrl(host.Name);
        var response = $"Result/{id}";
        return $@"{baseUrl}/api/Async/{response}";
    }
    
}
