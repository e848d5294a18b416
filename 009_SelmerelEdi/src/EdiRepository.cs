/*
 * Reads and writes EDI dictionary items stored in SQLite files. Each dialect has a system file,
 * plus an optional custom file that falls back to the system file when no custom path is given.
 * Items are addressed by the dotted FullPath of an EdiItemLocation and mapped to a DbPersister2
 * for their type. A full load fetches the root item, then resolves its segment, composite element
 * and element references in batches per repository, recursing into loaded nodes. One shared
 * dictionary ensures each dictionary item is loaded only once per call. Writes and deletes are
 * refused for System locations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Oql;

namespace Selmerel.Edi
{
	public class EdiRepository
	{
		#region Fields

		private readonly IEdiDialectProvider DialectProvider;

		/// <summary>
		/// Falls back to SystemDbInfo when no custom file was given, so custom reads then go to the
		/// system file.
		/// </summary>
		private DatabaseInfo CustomDbInfo
		{
			get => _customDbInfo ?? SystemDbInfo;
			set => _customDbInfo = value;
		}

		public string Dialect;
		private readonly DatabaseInfo SystemDbInfo;
		private readonly IDbProvider Provider;
		private DatabaseInfo _customDbInfo;

		/// <summary>
		/// Represents system EDI database file name
		/// </summary>
		private const string EDIFile = "X12.Edi";

		#endregion

		static EdiRepository()
		{
		}

		#region Init

		public static void CreateDb(string filePath)
		{
			EdiDbCreator ediDbCreator = new EdiDbCreator();
			ediDbCreator.CreateDb(filePath);
		}

		internal EdiRepository(string systemFilePath, string customFilePath, string dialect)
		{
			// A custom path, when given, must point at an existing file, or the constructor
			// throws.
			if (!string.IsNullOrEmpty(customFilePath))
			{
				if(!FilePath.FileExists(customFilePath))
					throw new CPException(string.Format(Localizable.Messages
						.CustomEDIRepositoryFileP0DoesNotExist.Text, customFilePath));
				CustomDbInfo = new DatabaseInfo()
									 {
										 Database = customFilePath,
										 DataProvider = DataProviderType.Sqlite
									 };
			}
			Dialect = dialect;
			SystemDbInfo = new DatabaseInfo()
							   {
								   Database = systemFilePath,
								   DataProvider = DataProviderType.Sqlite
							   };
			DialectProvider = EdiDialectProvider.Create(dialect);
            Provider = SystemDbInfo.GetProvider();
		}

		#endregion

		#region Public methods

		public EdiDialectInfo GetDialectInfo()
		{
			EdiDialectInfo info = new EdiDialectInfo();

			try
			{
				using (var conn = SystemDbInfo.CreateAndOpenConnection())
				{
					// Collects the distinct non-null versions found in the Message table, in
					// sorted order.
					using (var cmd = Provider.CreateCommand("SELECT DISTINCT Version FROM Message WHERE Version IS NOT NULL ORDER BY Version", conn))
					{
						cmd.CommandTimeout = SystemDbInfo.CommandTimeOut;
						using (var reader = Provider.ExecuteReader(cmd, conn))
						{
							while (reader.Read())
							{
								string version = reader.GetString(0);
								info.Versions.Add(version);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw new CPException($"Error reading EDI repository {EdiRepositoryManager.GetDialectRepositoryPath(Dialect)}. {ex.Message}", ex);
			}

			return info;
		}

		public EdiVersionInfo GetVersionInfo(string version)
		{
			EdiVersionInfo info = new EdiVersionInfo();
			info.Messages.AddRange(GetItems(EdiItemType.Message, Dialect, version, true));

			return info;
		}

		/// <summary>
		/// Runs lazily, so no connection is opened until enumeration starts. System items come
		/// first. Custom items follow only when excludeCustom is false and a separate custom file
		/// exists.
		/// </summary>
		public IEnumerable<EdiItemInfo> GetItems(EdiItemType itemType, string dialect, string version,
												 bool excludeCustom)
		{
			var where = new SqlWhere();
			where.AddBinaryExpression("Dialect", dialect, SqlBinaryOperatorType.Equal);
			where.AddBinaryExpression("Version", version, SqlBinaryOperatorType.Equal);

			foreach (EdiItemInfo info in GetItems(itemType, where.Expression, SystemDbInfo))
			{
				yield return info;
			}

			if (!excludeCustom)
			{
				if (CustomDbInfo == null)
					yield break;
				// With no custom path, CustomDbInfo returns the same SystemDbInfo instance, so
				// this check stops the system items from being listed twice.
				if (SystemDbInfo == CustomDbInfo)
					yield break;

				foreach (EdiItemInfo info in GetItems(itemType, where.Expression, CustomDbInfo))
				{
					// Only the custom items are tagged here; the system items are left as
					// constructed.
					info.RepositoryType = EdiRepositoryType.Custom;
					yield return info;
				}
			}
		}

		private IEnumerable<EdiItemInfo> GetItems(EdiItemType itemType, SqlExpression where, DatabaseInfo dbInfo)
		{
			// The connection stays open for the whole enumeration and closes when the caller
			// finishes or disposes the enumerator.
			using (var connection = dbInfo.CreateAndOpenConnection())
			{
				var persister = CreatePersister(itemType, dbInfo);
				foreach (EdiDbItem dbItem in persister.Query(where, connection))
				{
					yield return new EdiItemInfo
								 {
									 ID = dbItem.ItemID,
									 Name = dbItem.Name,
									 Description = dbItem.Description,
									 Version = dbItem.Version
								 };
				}
			}
		}

		#endregion

		#region Private Members

		internal int Delete(EdiItemLocation location)
		{
			CheckSystemRepository(location);
			using (var connection = CreateAndOpenConnection(location))
			{
				// Deletes by the location's FullPath in the database that RepositoryType selects.
				return CreatePersister(location.ItemType, GetDbInfo(location)).DeleteWithKey(location.FullPath, connection);
			}
		}

		private IDbConnection CreateAndOpenConnection(EdiItemLocation location)
		{
			var dbInfo = GetDbInfo(location);
			// Only the system file is checked here, because a missing custom file is already
			// rejected by the constructor.
			if (location.RepositoryType == EdiRepositoryType.System &&
			    !FilePath.FileExists(dbInfo.Database))
			{
				throw new CPException($"{location.Dialect} EDI repository not found. Please install the EDI repository addon.");
			}

			return dbInfo.CreateAndOpenConnection();
		}

		private DatabaseInfo GetDbInfo(EdiItemLocation location)
		{
			EdiRepositoryType type = location.RepositoryType;
			return GetDbInfo(type);
		}

		private DatabaseInfo GetDbInfo(EdiRepositoryType repository)
		{
			if (repository == EdiRepositoryType.Custom)
			{
				return CustomDbInfo ?? SystemDbInfo;
			}

			return SystemDbInfo;
		}

		public EdiBase LoadItem(EdiItemLocation location, bool shallowLoad = false, bool ignoreErrors = false)
		{
			using (var connection = CreateAndOpenConnection(location))
			{
				return LoadItem(location, connection, null, shallowLoad, ignoreErrors);
			}
		}

		private EdiBase LoadItem(EdiItemLocation location, IDbConnection connection, IDbTransaction transaction,
								 bool shallowLoad = false, bool ignoreErrors = false)
		{
			string fullPath = location.FullPath;
			// Custom resolves to CustomDbInfo, which is the system file when no custom path
			// exists.
			var dbInfo = location.RepositoryType == EdiRepositoryType.System
							 ? SystemDbInfo
							 : CustomDbInfo;
			EdiDbItem folderItem =
				(EdiDbItem)CreatePersister(location.ItemType, dbInfo).Load(fullPath, connection, transaction);
			if (folderItem == null)
			{
				// When ignoreErrors is set, a missing item falls through to the null return below.
				if (!ignoreErrors)
				{
					throw new CPException(string.Format("{0} <{1}> not found in {2} EDI repository.",
														location.ItemType, location.FullPath,
														location.RepositoryType));
				}
			}
			if (folderItem == null)
				return null;

			// Shallow loads, and items that are not EdiNodeMeta, skip reference resolution. The
			// running dictionary starts empty for each top-level load.
			if (!shallowLoad && folderItem.EdiItem is EdiNodeMeta nodeMeta)
			{

				Dictionary<string, EdiBase> running = new Dictionary<string, EdiBase>();
				LoadComponents(folderItem.EdiItem as EdiNodeMeta, location, ignoreErrors, running);
			}

			// Post-load runs on every returned item, shallow or not, using this repository's
			// dialect provider.
			folderItem.EdiItem.PerformPostLoad(DialectProvider);
			return folderItem.EdiItem;
		}

		private void LoadComponents(EdiNodeMeta item, EdiItemLocation location, bool ignoreErrors,
									Dictionary<string, EdiBase> running)
		{
			// Resolves segment refs first, then composite element refs, then element refs. For
			// each type, System is handled before Custom, and each pass is a separate batch query.
			var pairs = new (EdiItemType T, Type E)[]
						{
							(EdiItemType.Segment, typeof (EdiSegmentRef)),
							(EdiItemType.CompositeElement, typeof (EdiCompositeElementRef)),
							(EdiItemType.Element, typeof (EdiElementRef)),
						};

			var repositories = new[] { EdiRepositoryType.System, EdiRepositoryType.Custom };

			foreach (var p in pairs)
				foreach (var repository in repositories)
					LoadComponents(item, location, p.E, p.T, repository, ignoreErrors, running);
		}

		private static IDbPersister2<object> CreatePersister(EdiItemType itemType, DatabaseInfo dbInfo)
		{
			switch (itemType)
			{
				case EdiItemType.Element:
					return new DbPersister2<EdiElementDb>(dbInfo, true);
				case EdiItemType.Message:
					return new DbPersister2<EdiMessageDb>(dbInfo, true);
				case EdiItemType.CompositeElement:
					return new DbPersister2<EdiCompositeElementDb>(dbInfo, true);
				case EdiItemType.Segment:
					return new DbPersister2<EdiSegmentDb>(dbInfo, true);
				default:
					// Any other item type, such as Unknown, is rejected.
					throw new Exception(string.Format(Localizable.Messages.InvalidEDIItemTypeP0.Text, itemType));
			}
		}

		protected EdiItemLocation GetLocation(string dialect, string version, string itemName, EdiItemType itemType,
											  EdiRepositoryType repositoryType)
		{
			return new EdiItemLocation(dialect, version, itemName)
				   {
					   ItemType = itemType,
					   RepositoryType = repositoryType
				   };
		}

		private void LoadComponents(EdiNodeMeta node, EdiItemLocation location, Type type, EdiItemType itemType,
									EdiRepositoryType repository, bool ignoreErrors, Dictionary<string, EdiBase> running)
		{
			// Keys have the form Dialect.Version.DictionaryItemName, e.g. "X12.4010.N101", so they
			// match the FullPath values stored in the database. Duplicate references collapse into
			// one key.
			Dictionary<string, EdiBase> items = new Dictionary<string, EdiBase>();
			var itemRefs = node.GetNodes(type);
			foreach (var itemRef in itemRefs.Cast<IRefNode>().Where(itemRef => itemRef.Repository == repository))
			{
				// A reference with no dictionary name cannot be resolved. It throws unless
				// ignoreErrors is set; otherwise it is skipped.
				if (string.IsNullOrWhiteSpace(itemRef.DictionaryItemName))
				{
					if (!ignoreErrors)
						throw new CPException(string.Format(Localizable.Messages
							.SegmentElementP0DoesNotReferToADictionaryElement.Text, itemRef.Name));
				}
				else
					items[location.Dialect + "." + location.Version + "." + itemRef.DictionaryItemName] = null;
			}

			if (items.Count == 0)
				return;
			// Fills the null placeholders in items from a single IN query. Keys that are not found
			// stay null.
			LoadComponents(items, itemType, repository, running);
			var filtered = itemRefs.Cast<IRefNode>()
				.Where(itemRef => !string.IsNullOrWhiteSpace(itemRef.DictionaryItemName) && itemRef.Repository == repository);
			foreach (var itemRef in filtered)
			{
				string fullPath = location.Dialect + "." + location.Version + "." + itemRef.DictionaryItemName;
				EdiBase component;
				// A missing item throws unless ignoreErrors is set. Otherwise the reference gets
				// null, and null is recorded in running.
				if (!items.TryGetValue(fullPath, out component) || component == null)
				{
					if (!ignoreErrors)
					{
						throw new CPException(string.Format(
							"{0} <{1}> refers to Dictionary {0} <{2}> in {3} repository. Dictionary Element was not found.",
							itemType, itemRef.Name, itemRef.DictionaryItemName,
							repository));
					}
				}

				// The first reference to a path assigns the item and recurses into it. Later
				// references, in this pass or in any nested pass, reuse the running entry, which
				// also stops cyclic references from recursing forever.
				if (!running.ContainsKey(fullPath))
				{
					itemRef.DictionaryItem = component;
					running.Add(fullPath, component);
					if (component is EdiNodeMeta meta1)
					{
						var subLocation =
							new EdiItemLocation(location.Dialect, location.Version, component.Name);
						// Nested items are resolved with the parent's dialect and version and with
						// ignoreErrors set to false, so a missing reference below the top level
						// always throws.
						LoadComponents(component as EdiNodeMeta, subLocation, false, running);
					}
				}
				else
				{
					itemRef.DictionaryItem = running[fullPath];
				}
			}
		}

		private void LoadComponents(Dictionary<string, EdiBase> elements, EdiItemType itemType, EdiRepositoryType repository,
									Dictionary<string, EdiBase> running)
		{
			if (elements.Count == 0)
				return;
			// Builds a FullPath IN (keys) condition so that all references of one type and
			// repository load in a single query.
			SqlBinaryOperator where = new SqlBinaryOperator(new SqlColumn("FullPath"),
				new SqlInList(elements.Keys, DataType.String),
				SqlBinaryOperatorType.In);
			var persister = CreatePersister(itemType, GetDbInfo(repository));
			using (var connection = GetDbInfo(repository).CreateAndOpenConnection())
			{
				foreach (EdiDbItem ediItemInfo in persister.Query(where, connection))
					elements[ediItemInfo.FullPath] = ediItemInfo.EdiItem;
			}
		}

		public void Save(EdiBase item, EdiItemLocation location)
		{
			CheckSystemRepository(location);
			// ItemID is set to the item name, and the dialect and version come from the location
			// rather than from the item.
			EdiDbItem ff =  EdiDbItem.Create(location.ItemType);
			ff.EdiItem = item;
			ff.Name = item.Name;
			ff.ItemID = item.Name;
			ff.Description = item.Description;
			ff.Dialect = location.Dialect;
			ff.Version = location.Version;

			using(var conn = CreateAndOpenConnection(location) )
			{
				var persister = CreatePersister(location.ItemType, GetDbInfo(location));
				// Acts as an upsert: an existing row with the same FullPath is updated, and
				// otherwise a new row is inserted.
				if(persister.Exists(ff.FullPath, conn))
				{
					persister.Update(ff,conn);
					return;
                }
				persister.Insert(ff, conn);
            }
		}

		private void CheckSystemRepository(EdiItemLocation location)
		{
			// Guards every write and delete, so only Custom locations pass.
			if (location.RepositoryType == EdiRepositoryType.System)
			{
				throw new CPException(Localizable.Messages.CannotWriteToSystemEDIRepository.Text);
			}
		}

		#endregion
	}
}
