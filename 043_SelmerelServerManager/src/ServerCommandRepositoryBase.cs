/*
 * Holds the repository helpers shared by the repository commands. Provider-specific SQL scripts
 * and resource lists are read from resources embedded in the data-contracts assembly. Multi-tenant
 * and tenant repositories are built through a builder. Server token resources are seeded as
 * catalog artifacts, and developer and operator API permissions are granted on them. The
 * permission step depends on the resource map that artifact seeding builds, so the artifacts must
 * be saved first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.DataContracts;
using Selmerel.IDE;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System.Data.Common;
using Selmerel.Localization;
using Selmerel.ServerManager.Properties;
using Selmerel.Services;
using Selmerel.TransferControls;
using System.Data;
using System.Linq;
using Selmerel.Core.Multitenancy;

namespace Selmerel.ServerManager
{
	internal abstract class ServerCommandRepositoryBase : ServerCommandBase
	{
		/// <summary>
		/// Name of the project containing all the embedded scripts.
		/// </summary>
		private const string _DataContractProjectName = "Selmerel.DataContracts";
		/// <summary>
		/// Every embedded resource lookup in this class goes through this assembly, with names
		/// prefixed by the project name above.
		/// </summary>
		private static readonly Assembly _DataContractAssembly = typeof(AccountType).Assembly;

		/// <summary>
		/// Subclasses combine this with their own checks through base.Enabled.
		/// </summary>
		public override bool Enabled => !JaldaLinContext.IsCloudDeployment;

		/// <summary>
		/// Runs on the connection the caller supplies and neither opens nor closes it.
		/// </summary>
		protected void RunQueryScript(DatabaseInfo dbInfo, string script, IDbConnection connection)
		{
			dbInfo.GetProvider().ExecuteNonQuery(script, connection);
		}

		/// <summary>
		/// Asks the user for a database name as well, and offers only the repository providers that
		/// the client reports.
		/// </summary>
		protected override DatabaseInfo GetDbInfo()
		{
			var infoUI = new ConnectionInfoUIWPF();
			infoUI.AskForDatabaseName = true;
			var providers = new List<DataProviderType>();
			providers.AddRange(JaldaLinContext.Client.DbProviders.GetRepositoryDbProviders());

			return infoUI.GetDbInfo(null, "MultiTenantDbInfo", false, providers.ToList());
		}

		/// <summary>
		/// Returns the script texts in the same order as the streams: creation then default data,
		/// or the two upgrade scripts.
		/// </summary>
		protected static List<string> GetRepositoryScriptCommands(DataProviderType type, bool isUpgrade = false)
		{
			List<string> scripts = new List<string>();
			GetRepositoryScriptStreams(type, isUpgrade).ForEach(scriptStream =>
			{
				scripts.Add(scriptStream.Stream.ConvertToString());
			});

			return scripts;
		}

		/// <summary>
		/// On a server the application's own config is used; elsewhere a fresh AppConfig is used.
		/// Cloud deployments skip the multi-tenant database step but still build the tenant
		/// repository.
		/// </summary>
		protected static void BuildMultiTenantDbAndRepo(DatabaseInfo dbInfo, bool isUpgrade = false)
		{
			var multiTenantConfig = JaldaLinContext.IsServer ? AppInitializer.AppConfig : new AppConfig();
			var builder = new MultitenantRepositoryBuilder(dbInfo, multiTenantConfig);

			if (!JaldaLinContext.IsCloudDeployment)
			{
				builder.BuildMultiTenantDb(isUpgrade);
			}

			builder.BuildTenantRepoAndAddToMultiTenantDb(isUpgrade);
		}

		protected static void InsertDefaultArtifacts(DatabaseInfo dbInfo)
		{
			// Token-type resources from the current server make up the full artifact set.
			var resources = JaldaLinContext.Client.Servers.Current.GetResources(SecurableResourceType.Token).ToList();

			List<ResourceCatalogArtifact> resourceCatalogArtifacts = new List<ResourceCatalogArtifact>();
			Dictionary<string, long> resourceDictionary = new Dictionary<string, long>();
			var resCatalogPersister = new ResourceCatalogArtifactPersister(JaldaLinContext.GetInstance(TenantContext.TenantName));

			for (int i = 0; i < resources.Count; i++)
			{
				// Each URI maps to its 1-based position, so the third resource gets 3. The
				// permission rows later use these numbers as ResourceId. A duplicate URI makes
				// Dictionary.Add throw before anything is saved.
				resourceDictionary.Add(resources[i].Uri, i + 1);
				resourceCatalogArtifacts.Add
				(
					new ResourceCatalogArtifact
					{
						Name = resources[i].Name == null ? resources[i].Uri : resources[i].Name,
						ArtifactPath = resources[i].Uri,
						FilePath = new FilePath(resources[i].Uri),
						ArtifactType = resources[i].ResourceType == SecurableResourceType.Uri ? CatalogArtifactType.UncFile : resources[i].ResourceType == SecurableResourceType.SolutionExplorerFolder ? CatalogArtifactType.SolutionExplorerFolder : CatalogArtifactType.FolderResource,
						Description = string.IsNullOrEmpty(resources[i].Description) ? string.Empty : resources[i].Description,
						ProfileQualityInfo = new ProfileQualityInfo
						{
							DataQualityRuleList = Localizable.Strings.ShouldHaveXml
						}
					}
				);
			}

			// This connection is disposed when the method returns. The permission inserts below
			// each open their own connection.
			using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.Repository);

			resCatalogPersister.SaveArtifactBulk(resourceCatalogArtifacts, conn, dbInfo);
			InsertDeveloperDefaultResources(resourceDictionary, dbInfo);
			InsertOperatorDefaultResources(resourceDictionary, dbInfo);
		}

		public static void InsertDeveloperDefaultResources(Dictionary<string, long> resources, DatabaseInfo dbInfo)
		{
			var resc = GetDeveloperResources();
			InsertAPIPermissions(resources, dbInfo, resc, (int)AccessGroup.Dev);
		}

		public static void InsertOperatorDefaultResources(Dictionary<string, long> resources, DatabaseInfo dbInfo)
		{
			var rscs = GetOperatorResources();
			InsertAPIPermissions(resources, dbInfo, rscs, (int)AccessGroup.Operator);
		}

		/// <summary>
		/// Only resource strings present in the map become rows, and unknown entries are skipped
		/// silently. Each row allows access for RoleUserId -1 in the given group. A repeated entry
		/// yields a repeated row.
		/// </summary>
		private static void InsertAPIPermissions
		(
			Dictionary<string, long> resources,
			DatabaseInfo dbInfo,
			List<string> roleResc,
			int group
		)
		{
			var roleResourcePerm = new List<ApiPermissions>();

			foreach (var rsc in roleResc)
			{
				if (resources.TryGetValue(rsc, out var id))
				{
					roleResourcePerm.Add(new ApiPermissions()
					{
						RoleUserId = -1, ResourceId = id, GroupId = group, PermissionLevel = "Allow"
					});
				}
			}

			var roleResourcePersister = new ApiPermissionsPersister(dbInfo);
			using var conn = dbInfo.CreateAndOpenConnection(HostConnectionUsage.Repository);
			// Called even when no entry matched, with an empty list.
			roleResourcePersister.InsertBulkPermissions(roleResourcePerm, conn);
		}

		public static List<string> GetDeveloperResources()
		{
			// GetManifestResourceStream returns null for an absent resource, and the StreamReader
			// below would then throw ArgumentNullException.
			var resourcesStream = _DataContractAssembly.GetManifestResourceStream
			(
				$"{_DataContractProjectName}.Resources.DeveloperResources.txt"
			);

			var resources = new List<string>();
			using var reader = new StreamReader(resourcesStream);
			// Each line, blank ones included, is kept verbatim. The lines are matched against
			// resource URIs.
			while (reader.ReadLine() is { } content)
			{
				resources.Add(content);
			}

			return resources;
		}

		public static List<string> GetOperatorResources()
		{
			// Same reading rules as the developer list, but from the operator resource file.
			var resourcesStream = _DataContractAssembly.GetManifestResourceStream
			(
				$"{_DataContractProjectName}.Resources.OperatorResources.txt"
			);

			var resources = new List<string>();
			using var reader = new StreamReader(resourcesStream);
			while (reader.ReadLine() is { } content)
			{
				resources.Add(content);
			}

			return resources;
		}

		protected static List<RepositoryGenerationDetails> GetRepositoryScriptStreams(DataProviderType type
			, bool isUpgrade = false)
		{
			List<RepositoryGenerationDetails> scriptStreams = new List<RepositoryGenerationDetails>();
			List<string> scripts = new List<string>();

			if (!isUpgrade)
			{
				// The provider enum name is embedded in the resource name. A provider named X
				// yields "Selmerel.DataContracts.Resources.CreateRepositoryX.sql".
				scripts.Add($"{_DataContractProjectName}.Resources.CreateRepository{type}.sql");
				scripts.Add($"{_DataContractProjectName}.Resources.InsertDefaultRepositoryData{type}.sql");
			}
			else
			{
				scripts.Add($"{_DataContractProjectName}.Resources.UpgradeRepository{type}.sql");
				scripts.Add($"{_DataContractProjectName}.Resources.UpgradeDefaultRepositoryData{type}.sql");
			}

			scripts.ForEach(script =>
			{
				scriptStreams.Add(CreateRepositoryGenerationDetails(script));
			});

			return scriptStreams;
		}

		protected static void RefreshDeploymentTree()
		{
			// The call to RefreshAsync is resolved at runtime through dynamic and is not awaited.
			// The window is activated whether or not the control was found.
			dynamic ctrl = IdeManager.Instance.GetDockableWindowInnerControl("ServerBrowser");
			if (ctrl != null)
				ctrl.RefreshAsync();

			IdeManager.Instance.ActivateDockableWindow("ServerBrowser");
			EditResourceWindowNotifier.NotifyResourcesChanged();
		}

		internal static RepositoryGenerationDetails CreateRepositoryGenerationDetails(string script)
		{
			// The stream is null if no embedded resource has that name.
			return new RepositoryGenerationDetails(
				_DataContractAssembly.GetManifestResourceStream(script),
				GetFileName(script));
		}

		/// <summary>
		/// Takes the second-to-last dot segment, so
		/// "Selmerel.DataContracts.Resources.CreateRepositoryX.sql" yields "CreateRepositoryX" plus
		/// the SQL script extension.
		/// </summary>
		internal static string GetFileName(string script)
		{
			// A name without dots gives a single segment, so index Length - 2 is -1 and throws.
			string[] split = script.Split(".");
			return $"{split[split.Length - 2]}.{FileType.SqlScript.GetDescription()}";
		}
	}
}
