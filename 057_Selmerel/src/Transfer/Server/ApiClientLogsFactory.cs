/*
 * Hands out one process-wide in-memory log queue, created on first use, so the builders and
 * writers that obtain it share the same instance.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public class ApiClientLogsFactory 
    {
        private static ApiClientLogsQueue _InMemoryApiLogsQueue;
        private  static ApiClientLogsQueue InMemoryApiClientLogsQueue => _InMemoryApiLogsQueue ??= new();
        
        public static IApiClientLogsQueue CreateQueue(IServerComponentHost host)
        {
            return InMemoryApiClientLogsQueue;
        }

       
    }
}
