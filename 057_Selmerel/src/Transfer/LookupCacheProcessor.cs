/*
 * Keeps lookup rows in two layers: an in-memory LookupMemoryCache and a searchable SQLite-backed
 * LookupCacheFile. Bulk loading goes straight to the file through AddInitial and ends with
 * EndOfInitialInput. Rows found later go into memory through AddSubsequent and are moved to the
 * file in one transaction when CacheCommitCount is reached, or at once when conditions use an
 * unequal operator. Reads check memory first and then the file. A ReaderWriterLockSlim lets adds
 * and reads share the read lock, while a commit takes the write lock, so memory cannot change or
 * be read while it is being written out and cleared. For Persisted caches the file lives in a temp
 * Lookup folder, is checked against the key count, and NewFile tells the owner whether it still
 * has to be filled.
 */
using Selmerel.Core;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq.Expressions;
using System.Threading;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Connects to a searchable database to retrieved cached lookup records
	/// </summary>
	[Serializable]
	class LookupCacheProcessor : ProcessorBase
	{
		private readonly KeyComparer Comparer;
		private readonly LookupConditionList LookupConditions;
		private readonly IMetaObject Meta;
		private readonly DataflowItemDataCachedLookupMap Transformation;

		[NonSerialized]
		private readonly ReaderWriterLockSlim RwLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);

		private bool ImmediateCommit;
		private LookupMemoryCache MemoryCache;
		private SearchableIndexedFile SearchableFile;
		public bool NewFile { get; private set; }

		public LookupCacheProcessor(IFlowRuntimeContext context, DataflowItemDataCachedLookupMap map, LookupConditionList conditions = null) : base(map.Name)
		{
			LookupConditions = conditions;
			Context = context;
			Transformation = map;
			Comparer = BuildComparer();
			Meta = Transformation.InboundMeta;
			
			// With no positive commit count set, load-on-first-use and Dynamic caches get 1000, so
			// the add that brings memory to 1000 rows triggers a commit. Any other case keeps the
			// zero or negative value, and then the count check in AddSubsequent is true after
			// every add, so each add commits.
			if (Transformation.CacheCommitCount <= 0)
			{
				if (Transformation.LoadType is LookupCacheLoadType.LoadOnFirstUse || Transformation.CacheType is LookupCacheType.Dynamic)
					Transformation.CacheCommitCount = 1000;
			}
		}

		protected override void OnInitialize()
		{
			try
			{
				// ReturnAll mode is passed to the memory cache, and RetrieveMultiple then treats a
				// memory hit as a sequence of rows.
				MemoryCache = new LookupMemoryCache(0)
				{
					IsReturnMultiple = Transformation.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll,
				};
			
				if (Transformation.CacheType is LookupCacheType.Persisted)
				{
					SearchableFile = CreatePersistedFile();
				}
				else
				{
					SearchableFile = new LookupCacheFile(Context, Comparer, Meta, Name, LookupConditions);
				}

				if (Transformation.LoadType is LookupCacheLoadType.LoadOnFirstUse)
				{
					if (LookupConditions is {HasUnequalOperator: true})
					{
						// Memory hits match by key only, while the lookup conditions are applied
						// only by the file's WHERE clause. Committing each add at once lets the
						// conditions see new rows straight away.
						ImmediateCommit = true;
					}
				}

				SearchableFile.IsFindFirst = Transformation.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnFirst;
				// Searches on the file draw on a pool of five commands.
				SearchableFile.CommandPoolSize = 5;
				SearchableFile.UnhandledException += (_, info) => RaiseUnhandledException(info);
				SearchableFile.Initialize();

				// No initial rows arrive for load-on-first-use, so initial input is closed at once
				// and the file is ready for searches and later commits.
				if (Transformation.IsLoadOnFirstUse)
					EndOfInitialInput();
			}
			catch (Exception)
			{
				// The file is disposed if initialization fails partway, and the original exception
				// is rethrown.
				SearchableFile?.Dispose();
				throw;
			}
		}

		private SearchableIndexedFile CreatePersistedFile()
		{
			var filePath = TempFileManager.GetTempPath();

			if (Transformation is not IPersistedCachedLookup persistedCache)
				throw new TransferException(Localizable.Messages.CannotCreateAPersistedLookupCacheOnALookupThatDoesNotImpelmentIPersistedCachedLookup.Text);

			filePath = FilePath.Combine(filePath, "Lookup");

			var fileName = FilePath.Combine(filePath, persistedCache.PersistentCacheFileName);

			FilePath.CreateDirectory(FilePath.GetDirectoryName(fileName), Context.DocumentContext);

			// NewFile is true both when a rebuild deletes an existing file and when no file
			// exists. DbLookupProcessorBase fills the cache from the database only when NewFile is
			// true, so an existing valid file is reused as it is.
			if (persistedCache.RebuildPersistentCacheOnNextRun && FilePath.FileExists(fileName))
			{
				FilePath.DeleteFile(fileName);
				NewFile = true;
			}
			else if (!FilePath.FileExists(fileName))
			{
				NewFile = true;
			}

			if (!NewFile)
				ValidatePersistedFile(fileName);

			var lookup = new LookupCacheFile(Context, Comparer,
				Meta, Name,
				LookupConditions, fileName);

			return lookup;
		}

		private void ValidatePersistedFile(string filePath)
		{
			try
			{
				var dbInfo = new DatabaseInfo
				{
					DataProvider = DataProviderType.Sqlite,
					Database = filePath,
				};

				var provider = dbInfo.GetProvider();

				using var connection = dbInfo.CreateAndOpenConnection(Context.ProcessId);
				using var adpt = (DbDataAdapter)provider.CreateDataAdapter("PRAGMA table_info(Sorter)", connection);
				using var ds = new DataSet();
				adpt.Fill(ds);
				ValidatePersistedFile(ds, filePath);
			}
			catch (DbProviderException ex)
			{
				throw new TransferException(string.Format("Error opening lookup cache file <{0}>. {1}", filePath, ex.Message), ex);
			}
		}

		private void ValidatePersistedFile(DataSet dataSet, string filePath)
		{
			if (dataSet.Tables.Count == 0)
			{
				throw new TransferException(string.Format(Localizable.Messages.InvalidPersistedCacheFileP0_PleaseRebuildTheCacheFile.Text, filePath));
			}

			var inputCount = Comparer.Count;
			var tbl = dataSet.Tables[0];

			// The file needs at least the NodeID column plus one column per key. With two key
			// columns, fewer than three rows fails validation.
			if (tbl.Rows.Count < inputCount + 1) // First column is NodeID, which must always exist
			{
				throw new TransferException(string.Format(Localizable.Messages.InvalidPersistedCacheFileP0_NumberOfInputElementsInLookupTransformationDoesNotMatchElementsInTheFile_PleaseRebuildTheCacheFile.Text, filePath));
			}
		}

		private KeyComparer BuildComparer() => Transformation.Comparer;

		// Load the Lookup Cache data, keys will be added in sorted order if the transform requires such
		// otherwise sorting is not guaranteed
		public void AddInitial(object[] keyValues, object value)
		{
			SearchableFile.Add(keyValues, (object[])value);
		}

		public void EndOfInitialInput()
		{
			SearchableFile.EndOfInput();
		}

		// For LoadType = LoadAtStart, CacheType is Static (always with caching) or Dynamic (only with caching enabled)
		// For LoadType = LoadAtStart, CacheType is Persisted (always with caching)
		// For LoadType = LoadOnUse, CacheType is Static or Dynamic or Persisted (always with caching)

		public void AddSubsequent(object[] keyValues, IEnumerable<object[]> values)
		{
			// Adds share the read lock, so they are held back only while a commit holds the write
			// lock. The commit check runs after the read lock is released, because a NoRecursion
			// lock cannot be upgraded from read to write on the same thread.
			RwLock.EnterReadLock();
			foreach (var value in values)
				MemoryCache.TryAdd(keyValues, value);
			RwLock.ExitReadLock();

			if (ImmediateCommit || MemoryCache.Count >= Transformation.CacheCommitCount)
				CommitCache();
		}

		public void AddSubsequent(object[] keyValues, object[] value)
		{
			RwLock.EnterReadLock();
			MemoryCache.TryAdd(keyValues, value);
			RwLock.ExitReadLock();

			if (ImmediateCommit || MemoryCache.Count >= Transformation.CacheCommitCount)
				CommitCache();
		}

		private void CommitCache()
		{
			RwLock.EnterWriteLock();
			try
			{
				// All rows in memory are written in one transaction and then cleared under the
				// same write lock, so no add can land between the write and the clear and be lost.
				SearchableFile.AddWithTransaction(MemoryCache.Values, Transformation.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnAll);
				MemoryCache.Clear();
			}
			finally
			{
				RwLock.ExitWriteLock();
			}
		}

		public object[] Retrieve(object[] keyValues)
		{
			RwLock.EnterReadLock();
			try
			{
				if (MemoryCache.TryGetValue(keyValues, out var record))
					return (object[])record;

				// Only ReturnFirst searches for the first match; ReturnLast and ReturnAll both
				// take the last match from the file.
				return Transformation.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnFirst
					? SearchableFile.FindFirstData(keyValues)
					: SearchableFile.FindLastData(keyValues);
			}
			finally
			{
				RwLock.ExitReadLock();
			}
		}

		public IEnumerable<object[]> RetrieveMultiple(object[] keyValues)
		{
			RwLock.EnterReadLock();
			try
			{
				if (MemoryCache.TryGetValue(keyValues, out var record))
					return (IEnumerable<object[]>)record;

				return SearchableFile.FindMultipleData(keyValues);
			}
			finally
			{
				RwLock.ExitReadLock();
			}
		}

		protected override void OnTerminate()
		{
			SearchableFile?.Terminate();
		}

		protected override void OnClose()
		{
			SearchableFile?.Close();
		}
	}

	[Serializable]
	class LookupCacheFile : SearchableIndexedFile
	{
		private readonly LookupConditionList Conditions;

		public LookupCacheFile(IFlowRuntimeContext context, KeyComparer comparer, IMetaObject meta, string action, LookupConditionList conditions,
			string existingDbToUse = null) : base(context, comparer, meta, action, existingDbToUse)
		{
			Conditions = conditions;
		}

		protected override string GetWhereClauseForFind(IDbCommand command)
		{
			// When conditions exist, the WHERE clause is built from them against the SQLite
			// provider; otherwise the base class clause is used.
			return Conditions == null || Conditions.Count == 0
				? base.GetWhereClauseForFind(command)
				: Conditions.BuildWhere(SqliteDbInfo.GetProvider(), command, OutboundMeta);
		}
	}
}
