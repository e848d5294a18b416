/*
 * Holds a process-wide flag that says whether the current server's cluster database is configured,
 * with a lazily created single instance that runs the checks. LoadIsDbConfiguredAsync has to run
 * before IsDbConfigured reflects the server; cloud deployments skip the check and count as
 * configured. IsClusterDbConfigured asks the server directly, while IsClusterDbConfigured2 loads
 * the database info and looks for a ClusterSettings table itself. Both return false on any
 * exception.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System;
using System.Threading.Tasks;

namespace Selmerel.ServerManager
{
	public class ServerDbConfigureHelper
	{
		private static ServerDbConfigureHelper _instance;

		private static bool _isDbConfigured;

		public static bool IsDbConfigured
		{
			get { return _isDbConfigured; }
			set { _isDbConfigured = value; }
		}

		public static async Task LoadIsDbConfiguredAsync()
		{
			if (!JaldaLinContext.IsCloudDeployment)
			{
				_isDbConfigured = await Instance.IsClusterDbConfigured();
			}
			else
			{
				_isDbConfigured = true;
			}
		}

		private ServerDbConfigureHelper()
		{
		}

		/// <summary>
		/// Created on first access; the instance has no fields of its own.
		/// </summary>
		public static ServerDbConfigureHelper Instance => _instance ?? (_instance = new ServerDbConfigureHelper());

		public static void LoadDbProviders()
		{
			Task.Run(() =>
			{
				return JaldaLinContext.DbProvidersFreeToUse.GetProviderInfos();
			});
		}

		public async Task<bool> IsClusterDbConfigured()
		{
			try
			{
				var configured = await JaldaLinContext.Client.Servers.CurrentAsync
					.IsClusterDbConfiguredAsync();
				return configured;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public async Task<bool> IsClusterDbConfigured2()
		{
			try
			{
				var proxy = JaldaLinContext.Client.Servers.CurrentAsync;
				// A local server that needs no repository has no cluster database to check.
				if (proxy is TransferLocalServerClient tlsc && !tlsc.NeedsRepository)
				{
					return false;
				}

				var dbInfo = await proxy.LoadServerDatabaseInfoAsync();
				if (dbInfo == null || !dbInfo.IsValid(false))
				{
					return false;
				}

				var provider = dbInfo.GetProvider();
				var schema = GetSchema(dbInfo);

				return !IsTableNull(dbInfo, provider, schema);
			}
			catch (Exception)
			{
				return false;
			}
		}

		private string GetSchema(DatabaseInfo dbInfo)
		{
			// An empty schema with NullProvider becomes dbo; a schema still blank after that takes
			// the provider default. For example, a Schema of " " with another provider stays blank
			// after the first step and then takes the default.
			var schema = string.IsNullOrEmpty(dbInfo.Schema) && dbInfo.DataProvider == DataProviderType.NullProvider ? @"dbo" : dbInfo.Schema;
			schema = string.IsNullOrWhiteSpace(schema) ? dbInfo.GetProvider().GetDefaultSchema(dbInfo) : schema;
			return schema;
		}

		private bool IsTableNull(DatabaseInfo dbInfo, IDbProvider provider, string schema)
		{
			// Configured only when the ClusterSettings table schema can be read in the resolved
			// schema of that database.
			return provider.GetTableSchema(new TableInfo(@"ClusterSettings", schema, dbInfo.Database), dbInfo) == null;
		}
	}
}
