namespace Selmerel.Core
{
    /// <summary>
    /// Interface for Server data contract.
    /// </summary>
    public interface IServer:INamed
    {
        /// <summary>
        /// Indicates whether the component uses repository.
        /// </summary>
        bool UsesRepository { get; }

        /// <summary>
        /// Gets the server info.
        /// </summary>
        /// <returns></returns>
        Response<ServerMonitoringInfo> GetServerInfo(); 
    }
}
