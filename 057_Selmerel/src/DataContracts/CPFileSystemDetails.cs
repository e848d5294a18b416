using Selmerel.Core;
using Selmerel.Core.Files;

namespace Selmerel.DataContracts
{
	public class CPFileSystemDetails
	{
		FtpConnectInfo _Connection;

		public CPFileSystemDetails()
		{
			_Connection = new FtpConnectInfo();
		}

		/// <summary>
		/// Mutates the shared connection info, so a later GetConnection call reuses this provider
		/// type.
		/// </summary>
		public FileSystemProviderLocal GetProvider()
		{
			_Connection.ProviderType = FSProviderType.Local;
			// The cast throws if the provider returned for the Local type is not a
			// FileSystemProviderLocal.
			var provider = (FileSystemProviderLocal)_Connection.GetProvider();
			return provider;
		}

		/// <summary>
		/// Points the connection at this host on the listener's default port, overwriting any
		/// earlier Url and Port.
		/// </summary>
		public FSConnectionCPServer GetConnection()
        {
			_Connection.Url = "HTTPS://LOCALHOST";
			_Connection.Port = ServerConstants.ListenerServiceDefaultPortNumber;
			var cpFileSystemConnection = new FSConnectionCPServer(_Connection);
			return cpFileSystemConnection;
        }

		/// <summary>
		/// Each call builds a new FSConnectionCPServer over the same shared FtpConnectInfo.
		/// </summary>
		public FSConnectionCPServer GetFileItemConnection(string sharedConnectionName, string rootPath)
		{
			var cpFileSystemConnection = GetConnection();
			cpFileSystemConnection.SharedConnectionName = sharedConnectionName;
			cpFileSystemConnection.ServerConnectionProperties.Root = rootPath;
			return cpFileSystemConnection;
        }
	}
}
