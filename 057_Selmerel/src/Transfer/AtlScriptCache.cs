/*
 * Caches the data an ATL script produces in a per-instance SQLite file, and rewrites later runs of
 * the same script so they read from that cache. CreateCache hashes the script's generated text
 * with SHA-256, saves a metadata row keyed by that hash, and copies the data into a table named
 * after it. ProcessScript hashes an incoming script the same way. On a complete, unexpired hit it
 * returns a new script that starts with a read from the cached table. ProcessScript, CreateCache
 * and RemoveCache each run in one transaction on a fresh connection, and the first two purge
 * expired or incomplete entries before anything else.
 */
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.RulesEngine;
using Selmerel.Parser;
using Selmerel.Parsers.Atl;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Selmerel.Database;
using AtlCommand = Selmerel.Parsers.Atl.AtlCommand;
using AtlCommandInfo = Selmerel.Parsers.Atl.AtlCommandInfo;
using AtlReadFromCache = Selmerel.Parsers.Atl.AtlReadFromCache;
using AtlScript = Selmerel.Parsers.Atl.AtlScript;

namespace Selmerel.Transfer;

public class AtlScriptCache
{
	private readonly DatabaseInfo _cacheDbInfo;
	/// <summary>
	/// Every call receives the caller's connection and transaction, so metadata changes commit or
	/// roll back together with the cache tables.
	/// </summary>
	private readonly DbPersister2<AtlCacheMetadata> _cachePersister;
	private readonly AtlCacheOptions _options;

	/// <summary>
	/// Set on construction and by ProcessScript and CreateCache; RemoveCache and Clear leave it
	/// unchanged.
	/// </summary>
	public DateTime LastUsed { get; private set; }

	public AtlScriptCache(Guid cacheId, AtlCacheOptions options = null)
	{
		_options = options ?? new AtlCacheOptions();
		LastUsed = DateTime.UtcNow;

		// There is one database file per cacheId, named AtlCache_{cacheId}.db in the cluster
		// staging directory, so two instances with the same id share one file.
		var dbPath = Path.Combine(
			Core.JaldaLinContext.Client.Servers.Current.LoadClusterSettings().StagingDirectory.Path,
			$"AtlCache_{cacheId}.db");

		_cacheDbInfo = new DatabaseInfo()
		{
			Database = dbPath,
			DataProvider = DataProviderType.Sqlite
		};
		var handler = new Selmerel.Database.SqliteDbProviderDriver(); 
		var provider = handler.CreateProvider();
		_cacheDbInfo.SetDbProvider(provider);

		// The file is created only when missing and is otherwise reused; an existing metadata
		// table survives because the DDL uses IF NOT EXISTS.
		if (!FilePath.FileExists(dbPath))
		{
			handler.CreateDatabase(dbPath);
		}

		_cachePersister = new DbPersister2<AtlCacheMetadata>(_cacheDbInfo, true);
		InitializeTables();
	}


	private void InitializeTables()
	{
		// The metadata DDL runs in its own transaction; any failure rolls back and rethrows, which
		// makes the constructor throw.
		using var connection = (SQLiteConnection)_cacheDbInfo.CreateAndOpenConnection();
		using var transaction = connection.BeginTransaction();

		try
		{
			var createCacheTableSql = GenerateCreateTableSql();
			if (!string.IsNullOrEmpty(createCacheTableSql))
			{
				using var cmd = new SQLiteCommand(createCacheTableSql, connection, transaction);
				cmd.ExecuteNonQuery();
			}
			
			transaction.Commit();
		}
		catch
		{
			transaction.Rollback();
			throw;
		}
	}
	
	private string GenerateCreateTableSql()
	{
		// ScriptHash is UNIQUE, so there is at most one row per generated script text. CacheStatus
		// is Writing while the data table fills and Complete afterwards.
		return @"
            CREATE TABLE IF NOT EXISTS AtlCacheMetadata (
                Id INTEGER PRIMARY KEY AUTOINCREMENT,
                ScriptHash TEXT NOT NULL UNIQUE,
                TableName TEXT NOT NULL,
                CacheStatus TEXT NOT NULL,
                ExpiresAt DATETIME NOT NULL
            )";
	}

	public AtlScript ProcessScript(AtlScript script)
	{
		LastUsed = DateTime.UtcNow;
		using var connection = (SQLiteConnection)_cacheDbInfo.CreateAndOpenConnection();
		using var transaction = connection.BeginTransaction();

		try
		{
			// Cleanup runs before the lookup, so stale rows are dropped even when the script
			// misses; the commit on both paths below is what keeps those deletions.
			CleanupExpiredCaches(connection, transaction);
			(AtlCacheMetadata cacheEntry, int skipCommands) = FindLongestCacheMatch(script, connection, transaction);
			
			// A miss returns the caller's own script instance unchanged.
			if (cacheEntry == null)
			{
				transaction.Commit();
				return script; 
			}
		
			transaction.Commit();
			return CreateCachedScript(script, cacheEntry, skipCommands);
		}
		catch
		{
			transaction.Rollback();
			throw;
		}
	}

	public AtlCacheMetadata CreateCache(AtlScript script, AObject data)
	{
		LastUsed = DateTime.UtcNow;

		var scriptHash = ComputeScriptHash(script);
		// The table name comes from the hash, as cache_ followed by 64 lowercase hex characters,
		// so the same generated text always maps to the same table.
		var cacheName = $"cache_{scriptHash}";
		var meta = script.Meta;
		if (meta == null)
		{
			throw new ArgumentException("Script must have meta information to cache");
		}

		using var connection = (SQLiteConnection)_cacheDbInfo.CreateAndOpenConnection();
		using var transaction = connection.BeginTransaction();

		try
		{
			// Cleanup first removes expired and non-Complete rows. Because ScriptHash is UNIQUE,
			// this keeps a stale row for the same hash from blocking the Save below.
			CleanupExpiredCaches(connection, transaction);
			var existingCache = _cachePersister.LoadWithNameValue("ScriptHash", scriptHash, connection, transaction);

			// A complete, unexpired entry is returned as it is: its ExpiresAt is not extended and
			// no data is rewritten.
			if (existingCache != null && existingCache.CacheStatus == AtlCacheStatus.Complete &&
			    DateTime.UtcNow <= existingCache.ExpiresAt)
			{
				_cachePersister.Update(existingCache, connection, transaction);
				transaction.Commit();
				return existingCache;
			}
			
			// The row is saved as Writing before the table is filled and switched to Complete
			// afterwards, all in one transaction; if filling throws, the rollback discards the row
			// and the table together.
			var cacheEntry = new AtlCacheMetadata()
			{
				ScriptHash = scriptHash,
				TableName = cacheName,
				CacheStatus = AtlCacheStatus.Writing,
				ExpiresAt = DateTime.UtcNow.Add(_options.CacheExpiration)
			};
			_cachePersister.Save(cacheEntry, connection, transaction);
			
			CreateAndPopulateDataTable(cacheEntry, meta, data.ToDataObjects(), connection, transaction);
			
			cacheEntry.CacheStatus = AtlCacheStatus.Complete;
			_cachePersister.Update(cacheEntry, connection, transaction);

			transaction.Commit();
			return cacheEntry;
		}
		catch
		{
			transaction.Rollback();
			throw;
		}
	}

	private string ComputeScriptHash(AtlScript script)
	{
		var scriptText = script.GetGeneratedText();
		return ComputeScriptHashFromText(script, scriptText);
	}

	private string ComputeScriptHashFromText(AtlScript script, string scriptText)
	{
		// Null text hashes as an empty string, and the UTF-8 SHA-256 digest is rendered as 64
		// lowercase hex characters.
		var normalizedScript = scriptText ?? "";
		using var sha256 = SHA256.Create();
		var bytes = sha256.ComputeHash(Encoding.UTF8.GetBytes(normalizedScript));
		return Convert.ToHexString(bytes).ToLower();
	}

	private (AtlCacheMetadata cacheEntry, int skipCommands) FindLongestCacheMatch(
		AtlScript script, IDbConnection connection, IDbTransaction transaction)
	{
		// Only the whole script's hash is looked up, so a hit returns a skip count of 0 and a miss
		// returns (null, 0).
		var scriptHash = ComputeScriptHash(script);
		
		var cacheEntry = _cachePersister.LoadWithNameValue("ScriptHash", scriptHash, connection, transaction);
		if (cacheEntry != null && cacheEntry.CacheStatus == AtlCacheStatus.Complete &&
		    DateTime.UtcNow <= cacheEntry.ExpiresAt)
		{
			return (cacheEntry, 0);
		}
		
		return (null, 0);
	}


	private AtlScript CreateCachedScript(AtlScript originalScript, AtlCacheMetadata cacheEntry, int commandsToSkip = 0)
	{
		// The replacement script begins with a read from the hashed table in this instance's
		// database file.
		var cachedDatabaseId = new AeIdentifier(_cacheDbInfo.Database);
		var cachedTableInfo = new AtlTableInfo(new AeIdentifier(cacheEntry.TableName), null);
		var readFromCacheCommand = new AtlReadFromCache(cachedDatabaseId, cachedTableInfo);
		
		var commands = new List<AtlCommand> { readFromCacheCommand };
		var commandInfos = new List<AtlCommandInfo> { new(readFromCacheCommand) };

		// With a positive count, the last commandsToSkip original commands and their infos follow
		// the read; five original commands and a count of 2 give [read, command 4, command 5].
		if (commandsToSkip > 0)
		{
			var remainingCommands = originalScript.Commands.TakeLast(commandsToSkip);
			var remainingInfos = originalScript.CommandInfos.TakeLast(commandsToSkip);

			commands.AddRange(remainingCommands);
			commandInfos.AddRange(remainingInfos);
		}
		
		// Whichever command ends the new list takes over the original last command's destination
		// dataset, when both support one and the original's is set, so output goes where the
		// original script sent it.
		var lastCommand = commands.LastOrDefault();
		if (lastCommand is ISupportsDestinationDataset destinationCommand)
		{
			var originalDestinationCommand = originalScript.Commands.LastOrDefault() as ISupportsDestinationDataset;
			if (originalDestinationCommand?.DestinationDataset != null)
			{
				destinationCommand.DestinationDataset = originalDestinationCommand.DestinationDataset;
			}
		}

		var cachedScript = new AtlScript(commands.ToList(), new LangMessageInfoList());
		cachedScript.CommandInfos.AddRange(commandInfos);
		
		return cachedScript;
	}

	private void CreateAndPopulateDataTable(AtlCacheMetadata cacheEntry, IMetaObject meta, IEnumerable<IDataObject> data, IDbConnection connection, IDbTransaction transaction)
	{
		var columnDefinitions = new List<string>();
		// Each meta element becomes one column typed by GetSqliteType, with its name bracketed so
		// it is used as an identifier as given.
		foreach (IMetaElement element in meta.Elements)
		{
			var sqliteType = GetSqliteType(element.DataType);
			columnDefinitions.Add($"[{element.Name}] {sqliteType}");
		}

		var createTableSql = $"CREATE TABLE [{cacheEntry.TableName}] ({string.Join(", ", columnDefinitions)})";

		using var createCmd = new SQLiteCommand(createTableSql, (SQLiteConnection)connection, (SQLiteTransaction)transaction);
		createCmd.ExecuteNonQuery();

		var count = 0;
		var dataList = data.ToList();

		// Rows are walked in chunks of 1000, but each row gets its own INSERT command, and all of
		// them run inside the caller's transaction.
		foreach (var batch in dataList.Chunk(1000))
		{
			foreach (var item in batch)
			{
				// Column names and parameters come from each row's own Meta rather than from the
				// meta used to create the table, so they must name columns that exist in the
				// table.
				var columnNames = item.Meta.Elements.Cast<IMetaElement>().Select(e => $"[{e.Name}]");
				var paramNames = Enumerable.Range(0, item.Meta.Elements.Count).Select(i => $"@param{i}");

				var insertSql =
					$"INSERT INTO [{cacheEntry.TableName}] ({string.Join(", ", columnNames)}) VALUES ({string.Join(", ", paramNames)})";

				using var insertCmd =
					new SQLiteCommand(insertSql, (SQLiteConnection)connection, (SQLiteTransaction)transaction);

				for (int i = 0; i < item.Meta.Elements.Count; i++)
				{
					// Null values are sent as DBNull so SQLite stores NULL.
					var value = item.GetValue(i) ?? DBNull.Value;
					insertCmd.Parameters.AddWithValue($"@param{i}", value);
				}

				insertCmd.ExecuteNonQuery();
				count++;
			}
		}
	}

	private static string GetSqliteType(DataType dataType)
	{
		// Booleans are stored as INTEGER; every other DataType besides Real and Integer falls back
		// to TEXT.
		return dataType switch
		{
			DataType.Real => "REAL",
			DataType.Integer => "INTEGER",
			DataType.Boolean => "INTEGER",
			_ => "TEXT", 
		};
	}

	private void CleanupExpiredCaches(IDbConnection connection, IDbTransaction transaction)
	{
		// Selects rows whose ExpiresAt is before the current UTC time, formatted as yyyy-MM-dd
		// HH:mm:ss, or whose status is anything other than Complete, such as a leftover Writing
		// row.
		var filter = new PersistableFilterBase
		{
			WhereClause = $"ExpiresAt < '{DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)}' OR CacheStatus != '{AtlCacheStatus.Complete}'"
		};

		var expiredCaches = _cachePersister.Query(filter, connection, transaction);

		foreach (var cache in expiredCaches)
		{
			// A failure on one entry is swallowed so the remaining entries are still processed; if
			// the drop fails, the metadata row stays for a later cleanup.
			try
			{
				var dropCmd = "DROP TABLE IF EXISTS [" + cache.TableName + "]";
				using var cmd = new SQLiteCommand(dropCmd, (SQLiteConnection)connection, (SQLiteTransaction)transaction);
				cmd.ExecuteNonQuery();

				_cachePersister.Delete(cache, connection, transaction);
			}
			catch { }
		}
	}

	public void Clear()
	{
		// Deletes the whole database file, including the metadata and every cached table; nothing
		// in this class re-creates it afterwards.
		var dbPath = _cacheDbInfo.Database;
		if (File.Exists(dbPath))
		{
			File.Delete(dbPath);
		}
	}

	public void Dispose()
	{
		Clear(); 
	}

	public void RemoveCache(string scriptHash)
	{
		using var connection = (SQLiteConnection)_cacheDbInfo.CreateAndOpenConnection();
		using var transaction = connection.BeginTransaction();

		try
		{
			// An unknown hash does nothing, and the transaction still commits.
			var cacheEntry = _cachePersister.LoadWithNameValue("ScriptHash", scriptHash, connection, transaction);
			if (cacheEntry != null)
			{
				var dropCmd = "DROP TABLE IF EXISTS [" + cacheEntry.TableName + "]";
				using var cmd = new SQLiteCommand(dropCmd, connection, transaction);
				cmd.ExecuteNonQuery();
				_cachePersister.Delete(cacheEntry, connection, transaction);
			}
			transaction.Commit();
		}
		catch
		{
			transaction.Rollback();
			throw;
		}
	}
}
