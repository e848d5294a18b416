/*
 * Manages named shared cloud file system connections. Callers can look one up, list them by type,
 * add, remove or test one, and list the providers.
 */
using System.Collections.Generic;
using Selmerel.Core.Files;

namespace Selmerel.Core
{
	public interface IFileSystemProxy
	{
		Selmerel.Core.Files.IFSConnection GetCloudConnection(string sharedConnectionName);
		/// <summary>
		/// Keyed by string in a dictionary, so each key maps to exactly one connect info.
		/// </summary>
		Dictionary<string, FtpConnectInfo> GetCloudInfos(Selmerel.Core.Files.FSConnectionType type);
		void AddCloudConnection(string key, FtpConnectInfo connection);
		void RemoveCloudConnection(string sharedConnectionName);
		string[] GetCloudProviderList();
		bool TestFSConnection(string sharedConnectionName);
	}
}
