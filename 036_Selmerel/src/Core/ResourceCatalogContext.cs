/*
 * Builds the file connections open to one creator: the resource catalog, local files when allowed,
 * the server's cloud connections, and its cloud storage connection. Results are cached in memory
 * per creator and per host or tenant name, for thirty seconds on a server and two minutes on a
 * client. On a server the connections come from the explicit proxy or else the host's proxy, and
 * on a client from the current server. Email connections are fetched again on every read.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core.Files;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using Selmerel.Events.ErrorEvents;
using Microsoft.Extensions.Caching.Memory;

namespace Selmerel.Core;

/// <summary>
/// Provides the resource context taken from the resource catalog.
/// </summary>
public class ResourceCatalogContext : IFileContext, IHasServerComponentHost
{
	private readonly string _createdBy;

	public IServerComponentHost Host { get; set; }
	public ITransferServerProxy Proxy { get; set; }

	private readonly MemoryCache _cache = new(new MemoryCacheOptions());
	private readonly TimeSpan _cacheExpiration = JaldaLinContext.IsServer
		? TimeSpan.FromSeconds(30)
		: TimeSpan.FromMinutes(2);

	public ResourceCatalogContext(string CreatedBy, ITransferServerProxy proxy = null)
	{
		_createdBy = CreatedBy;
		Proxy = proxy;
	}

	public ResourceCatalogContext() : this(JaldaLinContext.Client.UserContext.Name) { }

	public virtual FileConnectionInfos FileConnectionInfos
	{
		get
		{
			var hostName = Host?.Name ?? TenantContext.TenantName;
			var cacheKey = $"FileConnectionInfos_{_createdBy}_{hostName}";

			// The factory runs only when the key is absent or expired, so reads within the window
			// return the same collection instance.
			return _cache.GetOrCreate(cacheKey, entry =>
			{
				entry.AbsoluteExpirationRelativeToNow = _cacheExpiration;
				return GetFileConnections();
			});
		}
	}

	private FileConnectionInfos GetFileConnections()
	{
		// The catalog entry is added before anything can fail, so every return path includes it.
		var connections = new FileConnectionInfos()
		{
			{"ResourceCatalog", FtpConnectInfo.BuildCatalogConnectInfo()},
		};

		try
		{
			// Without a client server collection only the catalog entry is returned, even on a
			// server.
			if (JaldaLinContext.Client.Servers == null)
			{
				return connections;
			}

			if (JaldaLinContext.AllowLocalFiles)
			{
				connections.Add("Local", new FtpConnectInfo { ProviderType = FSProviderType.Local, sharedConnectionName = "Local" });
			}

			var server = JaldaLinContext.IsServer
				? Proxy ?? Host?.Proxy
				: JaldaLinContext.Client.Servers.Current;

			if (server == null)
			{
				return connections;
			}

			var cloudConnections = server.GetCloudConnections(_createdBy);

			foreach (var connectionInfo in cloudConnections)
			{
				connections.Add(connectionInfo.sharedConnectionName, connectionInfo);
			}

			var cloudStorageConnection = server.GetCloudStorageConnection();

			if (cloudStorageConnection is not NullFtpConnectInfo)
			{
				connections.Add("CloudStorage", cloudStorageConnection);
			}

			return connections;
		}
		catch (ActiveTenantRequiredException)
		{
			// We can fail to get a tenant-specific connection at login time. If we do, just return the connections found so far.
		}
		catch (ServiceException ex)
		{
			// Other service failures are raised as handled events, and the partly filled
			// collection is returned and cached like a full one.
			JaldaLinContext.EventManager.RaiseEvent(new HandledExceptionEvent(ex));
		}

		return connections;
	}

	public Dictionary<string, EmailConnectInfo> EmailConnections
	{
		get
		{
			var dictionary = new Dictionary<string, EmailConnectInfo>();

			var server = JaldaLinContext.IsServer
				? Host?.Proxy
				: JaldaLinContext.Client.Servers.Current;

			// The server branch here uses only the host's proxy, and a null server gives an empty
			// dictionary. Dictionary.Add throws if two connections share a name.
			var connections = server?.GetEmailConnections(_createdBy) ?? [];

			foreach (var emailConnectInfo in connections)
			{
				dictionary.Add(emailConnectInfo.sharedConnectionName, emailConnectInfo);
			}

			return dictionary;
		}
	}

	/// <summary>
	/// Writes the current user's cloud connections, then the given entry, into the collection that
	/// FileConnectionInfos returns. The indexer replaces existing keys instead of failing.
	/// Afterwards it removes the cache entry keyed by creator and server name.
	/// </summary>
	public virtual void AddFileConnectionInfo(string key, FtpConnectInfo info)
	{
		var server = JaldaLinContext.IsServer
			? Host?.Proxy
			: JaldaLinContext.Client.Servers.Current;
		
		var cloudConnections = server?.GetCloudConnections(JaldaLinContext.UserContext.Name) ?? [];

		foreach (var connectionInfo in cloudConnections)
		{
			FileConnectionInfos[connectionInfo.sharedConnectionName] = connectionInfo;
		}

		FileConnectionInfos[key] = info;

		var cacheKey = $"FileConnectionInfos_{_createdBy}_{server?.Name}";
		_cache.Remove(cacheKey);
	}
}
