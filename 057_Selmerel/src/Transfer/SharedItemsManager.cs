/*
 * Keeps two in-memory indexes of a project's shared items (sources, lookups and connections) and
 * answers lookups against them. Infos, with its companion InfosByFilePath, is keyed by file name
 * without extension, while _atlInfos is keyed by the project-relative path normalised through
 * CloudPath.SubstitutePath. The constructor fills both from the project context's SharedItemInfos,
 * and the add, modify, move, rename and remove methods update one or both maps as project files
 * change. Lookups return an item's flow document action, parameters, outbound metadata or database
 * info, and throw TransferException or AtlException when the item is missing, of the wrong type or
 * carries errors. The GetDeployed* methods ask the current transfer server for connections and
 * turn any failure into an empty result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Base;
using static Selmerel.Localization.Localizable;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Versioning;
using Project = Selmerel.Versioning.Project;

namespace Selmerel.Transfer
{
	public class SharedItemsManager : IAtlSharedItemsProvider, ISharedItemsProvider
	{
		/// <summary>
		/// Relative-path index; lookups into it pass the path through CloudPath.SubstitutePath
		/// first, and keys compare with current-culture rules.
		/// </summary>
		private readonly ConcurrentDictionary<string, SharedItemInfo> _atlInfos = new(StringComparer.CurrentCulture);
        public IEnumerable<ISharedItemInfo> AtlItems => _atlInfos.Values;
        /// <summary>
        /// Both name lists report RelativeFilePath, not ItemName, so they match the keys the
        /// relative-path lookups expect.
        /// </summary>
        public IEnumerable<string> AtlSharedSourceNames => AtlItems.Where(item => item.ItemType == SharedItemType.Source).Select(item => item.RelativeFilePath);
        public IEnumerable<string> AtlSharedLookupNames => AtlItems.Where(item => item.ItemType == SharedItemType.Lookup).Select(item => item.RelativeFilePath);

        /// <summary>
        /// Both properties share the one lazily created _atlSourceMetaProvider, so the meta and
        /// layout views are the same object.
        /// </summary>
        public IAtlSourceMetaProvider AtlSourceMetaProvider => _atlSourceMetaProvider ??= new AtlSourceMetaProvider(this);
		public IAtlSourceLayoutProvider AtlSourceLayoutProvider => _atlSourceMetaProvider ??= new AtlSourceMetaProvider(this);

		public bool TryGetValueByRelativePath(string relativePath, out ISharedItemInfo item)
		{
			// The path is normalised the same way as the keys built in GetItemRelativePath; a null
			// or empty result is reported as not found instead of reaching the dictionary.
			var key = CloudPath.SubstitutePath(relativePath);
			if (string.IsNullOrEmpty(key))
			{
				item = null;
				return false;
			}

			if (_atlInfos.TryGetValue(key, out var sharedItem))
			{
				item = sharedItem;
				return true;
			}

			item = null;
			return false;
		}

        public void AddAtlInfo(ProjectItemFile item)
		{
			// Reuses the entry already stored under the file's relative path, or builds a new one;
			// only results marked IsSharedItem are added.
			var action = GetAtlSharedItemInfo(item);
			if (action?.IsSharedItem == true)
				AddAtlInfo(action);
		}

		public void ModifyAtlItem(ProjectItemFile item)
		{
			// Only items already indexed are refreshed; an untracked file is not added here. After
			// removal, AddAtlInfo finds no cached entry and calls SharedItemInfo.Create, so the
			// stored info is rebuilt from the file.
			if (!RemoveAtlInfo(item))
				return;

			AddAtlInfo(item);
        }

		public void MoveAtlItem(ProjectItemFile item)
		{
			// The removal key comes from the file's path at this moment; UpdateSharedItemInfo runs
			// only afterwards, and the re-add then uses whatever relative path the file has by
			// then.
			if (!RemoveAtlInfo(item))
				return;

			item.UpdateSharedItemInfo(ProjectContext);
			AddAtlInfo(item);
        }

        public void RenameAtlInfo(ProjectItemFile itemFile)
		{
			if (!RemoveAtlInfo(itemFile))
				return;

			// Same remove, update, re-add order as MoveAtlItem; a file that was not indexed is
			// left out.
			itemFile.UpdateSharedItemInfo(ProjectContext);
			AddAtlInfo(itemFile);
        }
        
        private AtlSourceMetaProvider _atlSourceMetaProvider;
        private SourceMetaProvider _sourceMetaProvider;

        public FlowDocumentItemAction GetSharedSourceActionByRelativePath(string name, DependencyTracker tracker, EditorTextRange textRange = null)
        {
			// Delegates to the type-checked lookup, which throws AtlException rather than
			// returning null when the path is unknown or names a different kind of item.
			return GetSharedItemActionByRelativePath(name, SharedItemType.Source, textRange);
		}

		public FlowDocumentItemAction GetSharedLookupActionByRelativePath(string name, EditorTextRange textRange = null)
        {
			return GetSharedItemActionByRelativePath(name, SharedItemType.Lookup, textRange);
		}

		public FlowDocumentItemAction GetSharedConnectionActionByRelativePath(string name, DependencyTracker tracker, EditorTextRange textRange = null)
        {
			return GetSharedItemActionByRelativePath(name, SharedItemType.Connection, textRange);
        }

        public bool RemoveAtlInfo(ProjectItemFile item)
		{
            // The key is built exactly as when the item was indexed, so a file whose path changed
            // since then is not found and false is returned.
            var relativePath = GetItemRelativePath(item);
            return _atlInfos.TryRemove(relativePath, out _);
        }
        
		public IEnumerable<string> GetParametersByFormattedRelativePath(string fullName, DependencyTracker tracker = null)
		{
			// GetAtlInfo returns null for an unknown path, which is reported as not found here.
			// It also throws ArgumentNullException on a null or empty name.
			var info = GetAtlInfo(fullName);
			// A path that is unknown to the index becomes a TransferException naming the requested
			// path.
			if (info is null)
				throw new TransferException(string.Format(Messages.SharedItmeP0DoesNotExist.Text, fullName));

			var action = info.GetDocumentAction();

			// ErrorInfo is checked again after the action is obtained, so any error set on the
			// info at that point is thrown before the cast below.
			if (info.ErrorInfo is not null)
			{
				throw info.ErrorInfo.BuildException();
			}

			if (action is null)
				return Array.Empty<string>();

			// Item data that does not implement ISupportsParameters2 makes this cast throw
			// InvalidCastException.
			var parameterNode = (((ISupportsParameters2)action.ItemData)).ParameterMeta;
			
			return parameterNode.GetElementPathsExcludingCollection();
		}

		public IEnumerable<ISharedItemInfo> GetLookupSources()
		{
			return AtlItems.Where(item => item.ItemType == SharedItemType.Lookup);
		}

		public LookupSharedActionInfo GetLookupInfo(string sharedItemName)
		{
            var key = CloudPath.SubstitutePath(sharedItemName);
			// Returns null, without throwing, for a blank key, an unknown key, or an item whose
			// SourceType is not Database.
			if (string.IsNullOrWhiteSpace(key) || !_atlInfos.TryGetValue(key, out var info) || info is not { SourceType: SourceType.Database })
		        return null;

			// This call still throws AtlException if the database item is not registered as a
			// Lookup.
			var action = GetSharedItemActionByRelativePath(key, SharedItemType.Lookup, null);
			var lookupActionInfo = new LookupSharedActionInfo(action.InboundMeta, action.OutboundMeta);
			return lookupActionInfo;
		}

		public IEnumerable<ISharedItemInfo> GetSharedConnectionsExceptCloudConnections()
		{
			// Keeps database-connection files that carry a DbInfo; entries with a null DbInfo are
			// skipped.
			return AtlItems.Where(item => item.FileType == FileType.DatabaseConnection 
			                              && item.DbInfo is not null);
		}

		public Dictionary<string, DataflowItemDataSharedConnection> GetAtlSharedDatabaseConnections()
		{
			// Each connection goes through GetNamedItemDataCopy; null results and item data of
			// another type are dropped by OfType.
			var atlItems = _atlInfos.Values.Where(item => item.ItemType == SharedItemType.Connection)
				.Select(GetNamedItemDataCopy).OfType<DataflowItemDataSharedConnection>();

			// ToDictionary throws ArgumentException if two copies end up with the same Name.
			return atlItems.ToDictionary(item => item.Name, item => item);
		}

		internal static IFlowItemData GetNamedItemDataCopy(SharedItemInfo item)
		{
			var action = item.GetDocumentAction();
			// Name is then set on the ItemData of the value CloneWithXmlSerialization returns, not
			// on the action held by the item; a null action or null ItemData gives null.
			var copy = action == null ? null : XmlConverter.CloneWithXmlSerialization(action, false);
			var itemData = copy?.ItemData;

			if (itemData == null)
				return null;

			// The data is renamed to the item's relative path, which is what callers use as its
			// dictionary key.
			itemData.Name = item.RelativeFilePath;
			return itemData;
		}

		private string GetItemRelativePath(ProjectItemFile item)
		{
			// Uses the archive's FILEPATH entry when present, then CloudPath.SubstitutePath, so
			// these keys line up with the normalised lookups elsewhere.
			var rootPath = GetProjectRootDirectory(ProjectContext);
			return CloudPath.SubstitutePath(item.FileInfo.Path.GetFormattedRelativePath(rootPath));
		}
		
		public IMetaObject GetAtlItemMeta(string formattedRelativePath, DependencyTracker tracker = null)
		{
			var key = CloudPath.SubstitutePath(formattedRelativePath);
			if (string.IsNullOrEmpty(key))
				return null;

			// GetAtlInfo returns null for an unknown path but throws if the stored item has
			// ErrorInfo; either way no metadata is returned for it.
			var action = GetAtlInfo(key)?.GetDocumentAction();
            return action?.ItemData.GetOutboundMeta();
        }

		public DatabaseInfo GetConnectionDbInfoByRelativePath(string connectionName, DependencyTracker tracker = null)
        {
	        var key = CloudPath.SubstitutePath(connectionName);
			// A blank key, a missing entry, or an entry that is not ISharedItemFlowInfo all fall
			// through to the not-found exception below.
			var item = string.IsNullOrWhiteSpace(key) ? null : TryGetValueByRelativePath(key, out var info) ? info as ISharedItemFlowInfo : null;
            if (item is null)
            {
                throw new TransferException(string.Format(Messages.ConnectionP0NotFound.Text, key));
            }

            // Only items built from the SharedConnection template are accepted; any other template
            // name is reported in the message.
            if (item.ActionTemplateName != "SharedConnection")
            {
                throw new TransferException(string.Format(Messages.P0IsNotAValidConnectionObject.Text,
                    item.ActionTemplateName));
            }
            
            var action = item.GetSharedAction();
            

            // The error message carries the item's ErrorInfo text when present; a null action with
            // no ErrorInfo gives an empty detail.
            if (action == null || item.ErrorInfo is not null)
            {
                throw new TransferException(string.Format(Messages.SharedItemP0ContainsErrors_P1.Text, key,
                    item.ErrorInfo?.Message));
            }

            // The template check above is what this cast relies on to reach DbInfo.
            var connection = (DataflowItemDataSharedConnection)action.ItemData;

            return connection.DbInfo;
        }
        
        public bool SharedConnectionExistsByRelativePath(string relativeFilePath)
        {
	        var key = CloudPath.SubstitutePath(relativeFilePath);
	        // Unlike GetConnectionDbInfoByRelativePath this never throws; blank, unknown or
	        // non-connection paths just give false.
	        return !string.IsNullOrWhiteSpace(key) 
	               && _atlInfos.TryGetValue(key, out var info) 
	               && info.ItemType == SharedItemType.Connection;
        }

        public static string GetProjectRootDirectory(IArchive archive)
		{
			var path = archive?.Path;

			// Non-Lorlavia archives, and a null archive, fall back to Path, which is null when
			// archive is null.
			if (archive is not LorlaviaArchive cArchive)
				return path;

			// A Lorlavia archive's project info may name a FILEPATH that overrides its Path;
			// otherwise Path is used.
			return cArchive.ProjectInfo.TryGetValue("FILEPATH", out var value) ? value : path;
		}

		private void AddAtlInfo(SharedItemInfo action)
		{
			// TryAdd keeps the first entry for a relative path; a later info with the same
			// RelativeFilePath is ignored, not replacing it.
			_atlInfos.TryAdd(action.RelativeFilePath, action);
		}

		private SharedItemInfo GetAtlSharedItemInfo(ProjectItemFile file)
		{
			var relativePath = GetItemRelativePath(file);
			// A cached entry is returned as is; Create may give null or a non-shared info, which
			// callers filter through IsSharedItem.
			return _atlInfos.TryGetValue(relativePath, out var item)
				? item
				: SharedItemInfo.Create(file, ProjectContext);
		}

		private FlowDocumentItemAction GetSharedItemActionByRelativePath(string name, SharedItemType itemType, EditorTextRange textRange)
		{
			var key = CloudPath.SubstitutePath(name);
			if (string.IsNullOrWhiteSpace(key) || !_atlInfos.TryGetValue(key, out var info) || info.ItemType != itemType)
			{
		        // Without a caller range a default EditorTextRange is used so the AtlException can
		        // still be raised; the message shows the normalised key.
		        var range = textRange ?? new EditorTextRange();
				
				throw new AtlException(range, string.Format(Messages.SharedActionWithSourceNotFound.Text, key));
			}
			
			return info.GetDocumentAction();
		}


        private SharedItemInfo GetAtlInfo(string formattedRelativePath)
        {
			// Null and empty input both throw ArgumentNullException, while a whitespace-only
			// result after normalisation just returns null.
			if (string.IsNullOrEmpty(formattedRelativePath))
                throw new ArgumentNullException(nameof(formattedRelativePath));
            
            string key = CloudPath.SubstitutePath(formattedRelativePath);

            if (string.IsNullOrWhiteSpace(key) || !_atlInfos.TryGetValue(key, out var info) || info == null)
            {
                return null;
            }
			
			// A stored item that failed to load raises its own built exception instead of being
			// returned.
			if (info.ErrorInfo != null)
			{
				throw info.ErrorInfo.BuildException();
			}

			return info;
        }

		public bool IsFileInCurrentProject(string documentFilePath)
		{
			// The project path comes from the project controller's context, not from
			// ProjectContext or its FILEPATH entry.
			var projectContext = JaldaLinContext.ProjectController.GetProjectContext();
			var projectPath = projectContext.Path;

			var relativePath = documentFilePath.GetFormattedRelativePath(projectPath);
			var exists = TryGetValueByRelativePath(relativePath, out _);

			return exists;
		}

		/// <summary>
		/// On a server this host supplies the proxy and license manager; it must be set there
		/// before GetFileConnections is called.
		/// </summary>
		public IServerComponentHost Host { get; set; }

		/// <summary>
		/// Name index keyed by GetKey of each item's FileName; InfosByFilePath below gets an entry
		/// only when this one accepts the item, and loses it when this one does.
		/// </summary>
		private readonly ConcurrentDictionary<string, SharedItemInfo> Infos = new(StringComparer.CurrentCulture);

		private readonly ConcurrentDictionary<string, SharedItemInfo> InfosByFilePath = new(StringComparer.CurrentCulture);

		public SharedItemsManager(IProjectContext context)
		{
			ProjectContext = context;
			// The indexes are filled once at construction; later changes arrive through the add,
			// modify, rename and remove methods.
			LoadProjectItems();
		}

		private IProjectContext ProjectContext { get; }

		/// <summary>
		/// On a server the host's proxy is used (null when Host is unset); on a client the client's
		/// current server is used.
		/// </summary>
		private ITransferServerProxy Server => JaldaLinContext.IsServer ? Host?.Proxy : JaldaLinContext.Client.Servers.Current;

		public IEnumerable<FlowDocumentItemAction> GetDetachedTransformations()
		{
			// Each detached item is resolved again by ItemName; an ItemName that is not an Infos
			// key gives null, which the last Where drops. Evaluation is deferred until
			// enumeration.
			return Infos.Values.Where(item => item.IsDetached).Select(item => GetSharedAction(item.ItemName)).Where(action => action != null);
		}

		public FlowDocumentItemAction GetSharedAction(string name, DependencyTracker tracker = null)
		{
			// Exact-key lookup with no normalisation and no ErrorInfo check; a missing name gives
			// null.
			return Infos.TryGetValue(name, out var info) ? info.GetSharedAction() : null;      
		}

		public IEnumerable<ISharedItemInfo> Items => Infos.Values;

		public bool TryGetValue(string name, out ISharedItemInfo item)
		{
			// Exact key only, unlike TryGetValueByRelativePath, which normalises the path first.
			if (Infos.TryGetValue(name, out var sharedItem))
			{
				item = sharedItem;
				return true;
			}

			item = null;
			return false;

		}

		public bool TryGetValueByFilePath(string filePath, out ISharedItemInfo item)
		{
			if (InfosByFilePath.TryGetValue(filePath, out var sharedItem))
			{
				item = sharedItem;
				return true;
			}

			item = null;
			return false;
		}

		/// <summary>
		/// The indexer throws rather than returning null: ArgumentNullException for null or empty,
		/// TransferException when missing, or the item's own error.
		/// </summary>
		public ISharedItemInfo this[string name] => GetSharedItemInfo(name);

		private SharedItemInfo GetSharedItemInfo(string name)
		{
			if (string.IsNullOrEmpty(name))
				throw new ArgumentNullException(nameof(name));

			if (!Infos.TryGetValue(name, out var info))
				throw new TransferException(string.Format(Messages.SharedItmeP0DoesNotExist.Text, name));

			if (info.ErrorInfo != null)
			{
				throw info.ErrorInfo.BuildException();
			}

			return info;
		}

		public IEnumerable<string> GetParameters(string fullName, DependencyTracker tracker = null)
		{
			var info = GetSharedItemInfo(fullName);
			var action = info.GetDocumentAction();

			// Rechecked after GetDocumentAction, as in the relative-path variant, so an error set
			// by then is thrown before the cast.
			if (info.ErrorInfo is not null)
			{
				throw info.ErrorInfo.BuildException();
			}

			if (action == null)
				return Array.Empty<string>();

			// Throws InvalidCastException when the item data does not implement
			// ISupportsParameters2.
			return ((ISupportsParameters2)action.ItemData).ParameterMeta.GetElementPathsExcludingCollection();
		}
		
		public IMetaObject GetSharedItemMeta(string fullName, DependencyTracker tracker = null)
		{
			// A missing name gives null here instead of an exception, unlike GetParameters.
			var action = GetSharedAction(fullName, tracker);

			if (action == null)
				return null;

			return action.ItemData.GetOutboundMeta();
		}

		protected void LoadProjectItems()
		{
			// Both indexes are emptied first so that a reload does not merge with stale entries.
			Infos.Clear();
			_atlInfos.Clear();

			// A null context or null SharedItemInfos loads nothing.
			var infos = ProjectContext?.SharedItemInfos ?? Array.Empty<SharedItemInfo>();
			
			foreach (var info in infos)
			{
				AddItem(info);
				
				AddAtlInfo(info);
			}
		}
		
		private void AddItem(SharedItemInfo action)
		{
			// Duplicate keys keep the first item: if two files share a file name without
			// extension, say Orders in two folders, the second is left out of Infos and of
			// InfosByFilePath, though LoadProjectItems still indexes it by relative path.
			string key = GetKey(action.FileName);
			
			if (Infos.TryAdd(key, action))
				InfosByFilePath.TryAdd(action.FilePath, action);
		}

		public static string GetKey(string filePath) => FilePath.GetFileNameWithoutExtension(filePath);

		public void RemoveItem(string key)
		{
			// The file-path entry is removed through the removed info's own FilePath, so both maps
			// drop the same item.
			if(Infos.TryRemove(key, out SharedItemInfo sharedItemInfo))
				InfosByFilePath.TryRemove(sharedItemInfo.FilePath, out _);
		}

		public void AddItem(ProjectItemFile item)
		{
			// GetSharedItemInfo looks the file up by file.Name; a cached info is reused, and then
			// AddItem's TryAdd leaves the maps as they were.
			var action = GetSharedItemInfo(item);

			if (action?.IsSharedItem == true)
			{
				AddItem(action);
				
				AddAtlInfo(action);
			}
		}

		private void RemoveItem(ProjectItemFile item)
		{
			// The key is derived from the project's path for the file, the same way AddItem
			// derives it from FileName.
			string path = Project.Current.GetPath(item);
			string key = GetKey(path);

			if(Infos.TryRemove(key, out _))
				InfosByFilePath.TryRemove(path, out _);
		}

		public void ModifyItem(ProjectItemFile item)
		{
			RemoveItem(item);

			// Unlike AddItem, the cached info is never reused: a fresh info is created and added
			// even if the file was not indexed before.
			var action = SharedItemInfo.Create(item, ProjectContext);
			if (action?.IsSharedItem == true)
			{
				AddItem(action);
				
				AddAtlInfo(action);
			}
		}

		private SharedItemInfo GetSharedItemInfo(ProjectItemFile file)
		{
			return Infos.TryGetValue(file.Name, out var info) ? info : SharedItemInfo.Create(file, ProjectContext);
		}

		public void RenameFile(ProjectItemFile itemFile, string oldName)
		{
			// Nothing happens unless an item was indexed under the old name; the file is then
			// re-added under its new name and path.
			if (Infos.TryRemove(GetKey(oldName), out var value))
			{
				InfosByFilePath.TryRemove(value.FilePath, out _);
				AddItem(itemFile);
				AddAtlInfo(itemFile);
			}
		}

		public FlowDocumentItemAction GetSharedSourceAction(string name, DependencyTracker tracker, EditorTextRange textRange = null)
		{
			return GetSharedItemAction(name, SharedItemType.Source, textRange);
		}

		public FlowDocumentItemAction GetSharedConnectionAction(string name, DependencyTracker tracker, EditorTextRange textRange = null)
		{
			return GetSharedItemAction(name, SharedItemType.Connection, textRange);
		}

		public FlowDocumentItemAction GetSharedLookupAction(string name, EditorTextRange textRange = null)
		{
			return GetSharedItemAction(name, SharedItemType.Lookup, textRange);
		}

		private FlowDocumentItemAction GetSharedItemAction(string name, SharedItemType itemType, EditorTextRange textRange)
		{
			// Exact-name lookup; a missing name or a different ItemType both become an
			// AtlException at the caller's range or a default one.
			if (!Infos.TryGetValue(name, out var info) || info.ItemType != itemType)
			{
                var range = textRange ?? new EditorTextRange();

                throw new AtlException(range, string.Format(Messages.SharedActionWithSourceNotFound.Text, name));
			}

			return info.GetDocumentAction();
		}

		public Dictionary<string, DataflowItemDataSharedConnection> GetSharedDatabaseConnections(UserInfo userInfo)
		{
            var connectionsDataList = GetSharedConnectionItemDataList<DataflowItemDataSharedConnection>();
            // Keyed by item data Name; ToDictionary throws ArgumentException on a duplicate name.
            var connections = connectionsDataList.ToDictionary(item => item.Name, item => item);
			return connections;
		}

		public IEnumerable<DatabaseInfo> GetDeployedDatabaseConnections(UserInfo userInfo)
        {
            try
            {
	            // Returns an empty list when no server can be reached from a client or the user
	            // has no name, without contacting the server.
	            if (!CanRequestDeployedConnections(userInfo))
		            return Array.Empty<DatabaseInfo>();
	            
	            var connections = Server?.GetDatabaseConnections(userInfo?.UserName);
                // A missing server or a null reply both give an empty sequence.
                return connections ?? Enumerable.Empty<DatabaseInfo>();
            }
            catch (Exception e)
            {
                // Any failure is traced at low severity on the server, if there is one, and
                // swallowed so callers always get a sequence.
                Server?.WriteTrace(new TraceItem(e.Message, TraceSeverity.Low));
				return Array.Empty<DatabaseInfo>();
            }
		}

		public FileConnectionInfos GetFileConnections(UserInfo userInfo)
		{
			// On a server Host must be set, since Host.LicenseManager is read without a null
			// check.
			var licenseManager = JaldaLinContext.IsServer
				? Host.LicenseManager
				: JaldaLinContext.Client.LicenseManager;

			return GetFileConnections(userInfo, licenseManager);
		}

		private FileConnectionInfos GetFileConnections(UserInfo userInfo, ILicenseManager licenseManager)
		{
			FileConnectionInfos fileConnections = new();
			
			// Built-in entries go in first: Local when local files are allowed, then
			// ResourceCatalog when the package licenses Catalog.
			if (JaldaLinContext.AllowLocalFiles)
				fileConnections.Add("Local", FtpConnectInfo.BuildLocalConnectInfo());
			
			if (licenseManager.CurrentPackage.IsItemLicensed("Catalog"))
				fileConnections.Add("ResourceCatalog", FtpConnectInfo.BuildCatalogConnectInfo());
			
			// Collected before the cloud storage entry; this call throws if two shared web
			// connections have the same Name.
			var sharedConnections = GetSharedConnections<DataflowItemDataSharedWebConnection>(userInfo);

			// Without a server no cloud storage connection is added.
			var cloudStorageConnection = Server?.GetCloudStorageConnection();
			if (cloudStorageConnection is not null and not NullFtpConnectInfo)
				fileConnections.Add("CloudStorage", cloudStorageConnection);
			
			// TryAdd leaves earlier entries in place, so a shared connection named Local,
			// ResourceCatalog or CloudStorage does not replace the built-in one.
			sharedConnections.ForEach(item => fileConnections.TryAdd(item.Key, item.Value.WebInfo));
			
			return fileConnections;
		}

		public Dictionary<string, T> GetSharedConnections<T>(UserInfo userInfo) where T : IFlowItemData
		{
			var connectionsDataList = GetSharedConnectionItemDataList<T>();
			var connections = connectionsDataList.ToDictionary(item => item.Name, item => item);
			
			return connections;
		}
        
        public IEnumerable<LLMConnectInfo> GetDeployedLLMConnections(UserInfo userInfo)
		{
			try
			{
                // Same guard and error handling as the database variant: no request without a
                // reachable server and a user name, and failures become an empty list.
                if (!CanRequestDeployedConnections(userInfo))
					return Array.Empty<LLMConnectInfo>();

				var connections = Server?.GetLLMConnections(userInfo?.UserName);
				return connections ?? Enumerable.Empty<LLMConnectInfo>();
			}
			catch (Exception ex)
			{
                Server?.WriteTrace(new TraceItem(ex.Message, TraceSeverity.Low));
				return Array.Empty<LLMConnectInfo>();
			}
		}

		public IEnumerable<DatabaseInfo> GetDeployedNoSqlConnections(UserInfo userInfo)
		{
			try
			{
                // Guarded and traced like the other deployed-connection queries.
                if (!CanRequestDeployedConnections(userInfo))
					return Array.Empty<DatabaseInfo>();

				var connections = Server?.GetNoSqlConnections(userInfo?.UserName);

				return connections ?? Enumerable.Empty<DatabaseInfo>();
			}
			catch (Exception e)
			{
                Server?.WriteTrace(new TraceItem(e.Message, TraceSeverity.Low));
				return Array.Empty<DatabaseInfo>();
			}
		}

		public IEnumerable<FtpConnectInfo> GetDeployedWebConnections(UserInfo userInfo)
		{
			try
			{
                // Server is also checked here because it is dereferenced directly below.
                if (!CanRequestDeployedConnections(userInfo) || Server is null)
					return Array.Empty<FtpConnectInfo>();

				var connections = Server.GetCloudConnections(userInfo?.UserName);

				var cloudStorageConnections = connections ?? Enumerable.Empty<FtpConnectInfo>();
				var cloudStorageConnectInfo = Server.GetCloudStorageConnection();

				// The cloud storage connection is appended only when it is a real connection with
				// a sharedConnectionName set.
				if (cloudStorageConnectInfo is not NullFtpConnectInfo && cloudStorageConnectInfo.sharedConnectionName is not null)
					cloudStorageConnections = cloudStorageConnections.Concat([cloudStorageConnectInfo]);

				return cloudStorageConnections;
			}
			catch (Exception e)
			{
                Server?.WriteTrace(new TraceItem(e.Message, TraceSeverity.Low));
				return Array.Empty<FtpConnectInfo>();
			}
		}

		public IEnumerable<RestApiConnectInfo> GetDeployedRestApiConnections(UserInfo userInfo)
		{
			try
			{
				// Guarded and traced like the other deployed-connection queries.
				if (!CanRequestDeployedConnections(userInfo))
					return Array.Empty<RestApiConnectInfo>();

				var connections = Server?.GetRestApiConnections(userInfo?.UserName);

				return connections ?? Enumerable.Empty<RestApiConnectInfo>(); 
			}
			catch (Exception e)
			{
                Server?.WriteTrace(new TraceItem(e.Message, TraceSeverity.Low));
				return Array.Empty<RestApiConnectInfo>();
			}
		}

		public IEnumerable<EmailConnectInfo> GetDeployedEmailConnections(UserInfo userInfo)
        {
			try
			{
				// Guarded and traced like the other deployed-connection queries.
				if (!CanRequestDeployedConnections(userInfo))
					return Array.Empty<EmailConnectInfo>();

				var connections = Server?.GetEmailConnections(userInfo?.UserName);

				return connections ?? Enumerable.Empty<EmailConnectInfo>();
            }
			catch (Exception e)
			{
                Server?.WriteTrace(new TraceItem(e.Message, TraceSeverity.Low));
				return Array.Empty<EmailConnectInfo>();
			}
		}

		private IEnumerable<T> GetSharedConnectionItemDataList<T>() where T : IFlowItemData
		{
			return GetSharedConnectionActionList().GetFilteredItemDataList<T>();
		}

		private IEnumerable<FlowDocumentItemAction> GetSharedConnectionActionList()
		{
            return GetSharedItemActionList(SharedItemType.Connection);
		}

		private IEnumerable<FlowDocumentItemAction> GetSharedItemActionList(SharedItemType itemType)
		{
			// Only Infos is scanned, so items indexed solely by relative path are not included.
			var sharedItems = Infos.Values.Where(item => item.ItemType == itemType);

			// Actions are resolved against the client's resource catalog context and materialised
			// by ToList, so each call resolves every connection once.
			return sharedItems
				.Select(item => item.GetDocumentAction(JaldaLinContext.Client.ResourceCatalogContext))
				.ToList();
		}

		public bool SharedItemExists(string fullName)
		{
			// The existence checks use the exact Infos key and do not look at ErrorInfo.
			return Infos.TryGetValue(fullName, out _);
		}

		public bool SharedSourceExists(string fullName)
		{
			return Infos.TryGetValue(fullName, out var item) && item.ItemType == SharedItemType.Source;
		}

		public bool SharedConnectionExists(string fullName)
		{
			return Infos.TryGetValue(fullName, out var item) && item.ItemType == SharedItemType.Connection;
		}

		public bool SharedLookupExists(string fullName)
		{
			return Infos.TryGetValue(fullName, out var item) && item.ItemType == SharedItemType.Lookup;
		}
		/// <summary>
		/// These name lists report ItemName, whereas the Atl lists report RelativeFilePath.
		/// </summary>
		public IEnumerable<string> SharedConnectionNames => Infos.Values.Where(item => item.ItemType == SharedItemType.Connection)
			.Select(item => item.ItemName);
		public IEnumerable<string> SharedLookUpNames => Infos.Values.Where(item => item.ItemType == SharedItemType.Lookup)
			.Select(item => item.ItemName);
		public IEnumerable<string> AllSharedSourceNames => Infos.Values.Where(item => item.ItemType == SharedItemType.Source)
			.Select(item => item.ItemName);
		/// <summary>
		/// Both properties share the one lazily created _sourceMetaProvider.
		/// </summary>
		public ICatalogSourceMetaProvider SourceMetaProvider => _sourceMetaProvider ??= new SourceMetaProvider(this);
		public ISourceLayoutProvider SourceLayoutProvider => _sourceMetaProvider ??= new SourceMetaProvider(this);

		public DatabaseInfo GetConnectionDbInfo(string connectionName, DependencyTracker tracker = null)
		{
            // Name-keyed twin of GetConnectionDbInfoByRelativePath: same checks and messages, but
            // an exact key with no normalisation.
            if (!TryGetValue(connectionName, out var item) || item is not ISharedItemFlowInfo info)
            {
                throw new TransferException(string.Format(Messages.ConnectionP0NotFound.Text, connectionName));
            }

            if (info.ActionTemplateName != "SharedConnection")
            {
                throw new TransferException(string.Format(Messages.P0IsNotAValidConnectionObject.Text,
                    info.ActionTemplateName));
            }

            var action = info.GetSharedAction();

            if (action == null || info.ErrorInfo is not null)
            {
                throw new TransferException(string.Format(Messages.SharedItemP0ContainsErrors_P1.Text, connectionName,
                    info.ErrorInfo?.Message));
            }

            var connection = (DataflowItemDataSharedConnection)action.ItemData;

            return connection.DbInfo;
		}

		public CatalogItemFolder BuildTree()
		{
			// Items go under a root folder named with an asterisk; items with a blank
			// CatalogNamespace are left out of the tree.
			var tree = new CatalogItemFolder("*");

			Infos.Values.ForEach(info =>
			{
				if (string.IsNullOrWhiteSpace(info.CatalogNamespace))
					return;
				
				// For example, namespace Sales.Orders splits into Sales and Orders, and the leaf
				// is added to the folder GetOrCreateFolder returns for those two segments.
				var pathSegments = info.CatalogNamespace.Split('.');
				
				var branch = tree.GetOrCreateFolder(pathSegments);
				branch.Items.Add(new CatalogItemLeaf(info));
			});
			
			return tree;
		}
		
		private bool CanRequestDeployedConnections(UserInfo userInfo)
		{
			// A server skips the reachability check, while a client needs a live server; in both
			// cases userInfo must be non-null with a non-blank UserName.
			return !(!JaldaLinContext.IsServer && IsServerDown()) && userInfo is not null && !string.IsNullOrWhiteSpace(userInfo.UserName);
		}
		
		private bool IsServerDown()
		{
			// Counts as down when there is no server, no ServerInfo, or no ServerName, for example
			// a client with no current server selected.
			return Server?.ServerInfo?.ServerName is null;
		}
	}
}
