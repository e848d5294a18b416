using System;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    /// <summary>
    /// Start is synchronous while StopAsync is awaited; Dispose releases the server.
    /// </summary>
    public interface IGrpcServerManager : IDisposable
    {
        /// <summary>
        /// Start the grpc server
        /// </summary>
        void Start();
        
        /// <summary>
        /// Stop the grpc server
        /// </summary>
        /// <returns></returns>
        Task StopAsync();
    }
}
