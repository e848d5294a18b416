/*
 * Describes the transfer servers a client knows and keeps the list of registered ones.
 * ServerConnection derives its URI and ServerName from Host and Port, caching the URI until either
 * changes. ServerRegistration stores registered connections and does lookups on a copy that also
 * holds a shared in-process entry when product and license allow an embedded server. AddConnection
 * updates a matching entry's Port and Timeout instead of adding a duplicate, and ServerConnections
 * adds case-insensitive lookups to the list.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
	[Serializable]
	public class ServerConnection : ICloneable
	{
		ApiService? _serviceType;

		/// <summary>
		/// Not serialized to XML; reading it before it is set throws InvalidOperationException.
		/// </summary>
		[XmlIgnore]
		public ApiService ServiceType
		{
			get
			{
				return _serviceType ?? throw new InvalidOperationException("ServiceType is not set.");
			}
			set
			{
				_serviceType = value;
			}
		}
		private int _Port = ServerConstants.ListenerServiceDefaultPortNumber;
		private string _Uri, _Host;
		public string URI
		{
			get
			{
				if (_Uri != null)
					return _Uri;
				// Port 0 means the URI is just Host, and the in-process name is also returned
				// without a port; otherwise the result is Host, a colon and Port, cached until
				// Host or Port is set.
				if (Port == 0)
					return Host;

				if (string.IsNullOrEmpty(Host))
					return string.Empty;
				if (JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(Host, ServerConstants.InprocServerName) == 0)
					return Host;
				_Uri = $"{Host}:{Port}";
				return _Uri;
			}
		}
		private string _serverName;
		public string Host
		{
			get => _Host;
			set
			{
				_Host = value;
				_Uri = null;
			}
		}
		public bool IsTest { get; set; }
		private string _ServerAlias;
		public string ServerAlias
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(_ServerAlias))
					return _ServerAlias;
				return Host;
			}
			set => _ServerAlias = value;
		}
		public int Port
		{
			get => _Port;
			set
			{
				_Port = value;
				_Uri = null;
			}
		}
		private int _Timeout = 100;
		public string ServerName
		{
			// Computed from Host and Port on first read and then kept; later changes to Host or
			// Port do not update it.
			get => _serverName ??= $"{Host}:{Port}";
			set => _serverName = value;
		}
		public ServerConnection() { }
		public ServerConnection(string hostName)
		{
			var parts = hostName.Split(':');
			if (parts.Length > 2 && int.TryParse(parts[2], out int port))
			{
				Port = port;
				Host = parts.Take(2).ToDelimitedString(":");
			}
			else
			{
			   Host = hostName;
			}
		}
		public string ClusterName
		{
			get
			{
				// Creates a transfer proxy on every read, so loops over connections create one per
				// connection.
				var srv = JaldaLinContext.Client.Servers.CreateTransfer(URI, Timeout);
				return srv?.ServerInfo?.ClusterDisplayName;
			}
		}
		public ServerConnectionStatus Status { get; set; }
		public bool IsConnected => Status == ServerConnectionStatus.Connected;
		public int Timeout
		{
			get => _Timeout;
			set => _Timeout = value;
		}
		public bool IsRestServer { get; set; }

		/// <summary>
		/// Copies only these five members; ServiceType, IsTest, ServerAlias and Status start fresh.
		/// </summary>
		public object Clone()
		{
			return new ServerConnection
			{
				Host = Host,
				Port = Port,
				Timeout = Timeout,
				ServerName = ServerName,
				IsRestServer = IsRestServer,
			};
		}
		public override string ToString()
		{
			// ServerName is computed when null, so URI is used only when it was set to an empty
			// string.
			if (!string.IsNullOrEmpty(ServerName))
				return ServerName;
			return URI;
		}

		public void Disconnect() { }

		public void Connect() { }
	}

	[Serializable]
	public class ServerRegistration
	{
		public const string STR_MruTag = "ServerLogon";
		public const string STR_URI = "URI";

		public ServerConnections Connections { get; } = new ServerConnections();

		private static readonly ServerConnection _InprocConnection = new ServerConnection(ServerConstants.InprocServerName);

		public ServerConnection this[string serverName]
		{
			get
			{
				var connections = GetConnections();
				// Exact, case-sensitive match on ServerName, including the in-process entry when
				// licensed.
				return connections.FirstOrDefault(connection => connection.ServerName == serverName);
			}
		}

		private ServerConnections GetConnections()
		{
			// Works on a copy so the in-process entry is never added to Connections itself.
			var connections = Connections.ToArray();
			var response = new ServerConnections();
			response.AddRange(connections);

			if (JaldaLinContext.ProductType == ProductType.ClientFull && JaldaLinContext.Client.LicenseManager.AllowEmbeddedServer)
			{
				response.Add(_InprocConnection);
			}

			return response;
		}

		private void RemoveConnection(ServerConnection serverConnection)
		{
			Connections.Remove(serverConnection);
		}

		public void RemoveConnection(string serverConnectionName)
		{
			var connection = this[serverConnectionName];
			if (connection == null)
				return;

			RemoveConnection(connection);
		}

		public void AddConnection(ServerConnection serverConnection)
		{
			bool found = false;
			// The ServerName getter fills in Host:Port, so this branch is skipped only when
			// ServerName was set to empty.
			if (!string.IsNullOrEmpty(serverConnection.ServerName))
			{
				// first try to find a matching reg entry to allow for custom port numbers
				if (this[serverConnection.ServerName] != null)
				{
					this[serverConnection.ServerName].Port = serverConnection.Port;
					this[serverConnection.ServerName].Timeout = serverConnection.Timeout;
					found = true;
				}
				else if (this[serverConnection.URI] != null)
				{
					this[serverConnection.URI].Port = serverConnection.Port;
					this[serverConnection.URI].Timeout = serverConnection.Timeout;
					found = true;
				}
			}
			else
			{
				var connections = GetConnections();
				if (connections.Contains(serverConnection.URI))
					found = true;
			}
			if (!found)
				Connections.Add(serverConnection);
		}

		public void AddConnectionAndRemoveAllPrevious(ServerConnection serverConnection)
		{
			Connections.Clear();
			Connections.Add(serverConnection);
		}

		public IEnumerable<ServerConnection> GetClusterConnectionServers(string cluster)
		{
			foreach (var connection in GetConnections())
			{
				if (connection.ClusterName == cluster)
					yield return connection;
			}
		}

		public List<string> GetClusters()
		{
			List<string> clusters = new List<string>();
			// The filter is deferred, so it sees names added earlier in the loop and each cluster
			// appears once; the in-process entry is not included.
			var connections = Connections.Where(connection => !clusters.Contains(connection.ClusterName));
			foreach (var connection in connections)
			{
				clusters.Add(connection.ClusterName);
			}
			return clusters;
		}
	}

	public class LandlordServerRegistration : ServerRegistration
	{
		/// <summary>
		/// Hides the base constant; code reading it through a ServerRegistration reference gets the
		/// base value.
		/// </summary>
		public new const string STR_MruTag = "LandlordServerLogon";
	}

	public class ServerConnections : List<ServerConnection>
	{
		public ServerConnections()
		{

		}
		public void Remove(string Uri)
		{
			if (string.IsNullOrEmpty(Uri))
				return;
			// Scans from the end and stops at the first hit, so at most one entry, the last match,
			// is removed.
			for (int i = Count - 1; i >= 0; i--)
			{
				if (JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(this[i].URI, Uri) == 0)
				{
					RemoveAt(i);
					break;
				}
			}
		}
		public bool Contains(string Uri)
		{
			return !string.IsNullOrEmpty(Uri) && this.Any(connection =>
				JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(connection.URI, Uri) == 0);
		}

		/// <summary>
		/// The bool only selects this overload; matching is on Host, ignoring case.
		/// </summary>
		public bool Contains(string hostName, bool checkHost)
		{
			return !string.IsNullOrEmpty(hostName) && this.Any(connection =>
				JaldaLinContext.Comparers.CaseInsensitiveComparer.Compare(connection.Host, hostName) == 0);
		}

		public ServerConnection Find(string serverName)
		{
			ServerConnection serverConnection = null;
			if (!string.IsNullOrEmpty(serverName))
				serverConnection =
					Find(x => x.ServerName.Equals(serverName, JaldaLinContext.Comparers.CaseInsensitiveStringComparison));

			return serverConnection;
		}
	}
}
