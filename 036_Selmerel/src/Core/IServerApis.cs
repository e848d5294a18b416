using System;
using Selmerel.Core;
using Type = System.Type;

namespace Selmerel.Core
{
    /// <summary>
    /// Interface to handle server apis.
    /// </summary>
    public interface IServerApis
    {
        /// <summary>
        /// Gets or sets the current transfer server.
        /// </summary>
        ITransferServerProxy Current { get; set; }

        /// <summary>
        /// Gets or sets the preview server.
        /// </summary>
        ITransferServerProxy Preview { get; set; }

        /// <summary>
        /// Gets the async instance of current transfer server.
        /// </summary>
        ITransferServerProxyAsync CurrentAsync { get; }

        /// <summary>
        /// Gets the instance of current Db agent.
        /// </summary>
        IDbAgentProxy CurrentDb { get; }

        /// <summary>
        /// Gets or sets the current server URI.
        /// </summary>
        string CurrentServerUri { get; set; }

        /// <summary>
        /// Indicates whether the server is compressed.
        /// </summary>
        bool Compressed { get; set; }

        /// <summary>
        /// Gets or sets the timeout of the server connection.
        /// </summary>
        int ConnectionTimeout { get; set; }

        /// <summary>
        /// In-process transfer server, registered through AddEmbedded. It is get-only here, so the
        /// only way to set it through this contract is AddEmbedded.
        /// </summary>
        ITransferServerProxy Embedded { get; }

        /// <summary>
        /// Creates instance of Transfer server from the specified parameters.
        /// </summary>
        /// <param name="url">Url for transfer server.</param>
        /// <param name="timeout">Timeout for transfer server.</param>
        /// <returns></returns>
        ITransferServerProxy CreateTransfer(string url, int timeout);

        /// <summary>
        /// Creates instance of ADM server from the specified parameters.
        /// </summary>
        /// <param name="url">Url for ADM server.</param>
        /// <param name="timeout">Timeout for ADM server.</param>
        /// <returns></returns>
        IAdmServerProxy CreateAdm(string url, int timeout);
        
        /// <summary>
        /// Creates a proxy for a multitenant transfer server at the given url. The timeout means
        /// the same as it does for CreateTransfer and CreateAdm.
        /// </summary>
        ITransferServerMultitenantProxy CreateMultiTenantServer(string url, int timeout);

        /// <summary>
        /// Creates instance of Db server from the specified parameters.
        /// </summary>
        /// <param name="url">Url for Db server.</param>
        /// <param name="timeout">Timeout for Db server.</param>
        /// <returns></returns>
        IDbAgentProxy CreateDbAgent(string url, int timeout);

        /// <summary>
        /// Registers an in-process transfer server. The Embedded property then exposes it.
        /// </summary>
        void AddEmbedded(ITransferServerProxy server);

        /// <summary>
        /// Starts the server.
        /// </summary>
        void Start();

        /// <summary>
        /// Resets the server.
        /// </summary>
        void Reset();
        
        /// <summary>
        /// Checks whether the current server can be reached. Passing true for forceUpdateProxy asks
        /// for the proxy to be refreshed even if one already exists. Changes in state are reported
        /// through ServerConnectivityStateChanged.
        /// </summary>
        void CheckConnectivity(bool forceUpdateProxy = false);

        /// <summary>
        /// Whether a server known here (the current one, by its connection) matches.
        /// </summary>
        bool Exists(Predicate<Selmerel.Transfer.ServerConnection> match);

        /// <summary>
        /// Occurs when change is made to the current server.
        /// </summary>
        event EventHandler<EventArgs> CurrentServerChanged;
        
        /// <summary>
        /// Raised for errors that no caller handled during server API work.
        /// </summary>
        event EventHandler<UnhandledErrorEventArgs> UnhandledException;
        
        /// <summary>
        /// Raised when the reachability of a server changes, for example after CheckConnectivity
        /// runs.
        /// </summary>
        event EventHandler<ServerConnectivityEventArgs> ServerConnectivityStateChanged;
    }
}
