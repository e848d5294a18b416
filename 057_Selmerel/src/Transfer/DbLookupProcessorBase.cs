using Selmerel.Core;
using Selmerel.Database;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Localization;
using DatabaseInfo = Selmerel.Core.DatabaseInfo;

namespace Selmerel.Transfer
{
	/// <summary>
	/// Base for database lookups: answers single and multiple key lookups either straight from the
	/// database or through LookupCache, which keeps rows in memory and commits them to a local
	/// file.
	/// </summary>
	[Serializable]
	abstract class DbLookupProcessorBase : CachedLookupProcessorDb
	{
		protected SqlQuery CurrentQuery;
		bool _RetrievedAll;
		readonly object _Locker = new object();

		protected DbLookupProcessorBase(DataflowRuntimeContext context, DataflowItemDataDbLookupMap transformation) : base(context, transformation)
		{
			
		}

		abstract internal IDbCommand BuildCommand(IDbProvider provider);
		abstract internal IDbCommand BuildAccessCommand(IDbProvider provider);
		abstract internal string BuildAccessQuery(IDbProvider provider, object[] paramValues);
		abstract internal void SetCommandParameters(IDbProvider provider, IDbCommand command, object[] paramValues);

		protected DataflowItemDataDbLookupMap Transformation
		{
			get { return (DataflowItemDataDbLookupMap)base.Transformation; }
			set { base.Transformation = value; }
		}

		internal DatabaseInfo DbInfo => Transformation.DbInfo;

		internal IDbProvider GetProvider() => Transformation.DbInfo.GetProvider();

		/// <summary>
		/// Providers without parameterized queries get a command whose SQL is built with the values
		/// inlined. ODBC is checked per driver through an opened connection, because the provider
		/// alone cannot tell.
		/// </summary>
		internal override IDbCommand InitCommand()
		{
			var provider = GetProvider();
			IDbCommand command;
			if (!provider.SupportsParameterizedQuery)
			{
				command = BuildAccessCommand(provider);
			}
			else if (DbInfo.GetProvider().ProviderType == DataProviderType.ODBC)
			{
				using (var connection = DbInfo.CreateAndOpenConnection(Context.ProcessId))
				{
					command = ((OdbcDbProviderBase)provider).GetDriverAttributes(DbInfo, connection).SupportsParameterizedQuery
						? BuildCommand(provider)
						: BuildAccessCommand(provider);
				}
			}
			else
			{
				command = BuildCommand(provider);
			}

			command.CommandTimeout = DbInfo.CommandTimeOut;
			return command;
		}

		/// <summary>
		/// A persisted cache is filled from the database only when its file was just created. An
		/// existing file is reused as it stands, whatever LoadType says.
		/// </summary>
		protected override void OnInitialize()
		{
			base.OnInitialize();

			if (Transformation.CacheType == LookupCacheType.Persisted)
			{
				if (LookupCache.NewFile)
					FillCacheWithAll();
				return;
			}

			if (Transformation.CacheType is LookupCacheType.Static or LookupCacheType.Dynamic)
			{
				if (Transformation.LoadType == LookupCacheLoadType.LoadAtStart)
				{
					FillCacheWithAll();
				}
			}
		}

		/// <summary>
		/// Returns one matching row, or null when nothing matches. A cached empty array means the
		/// database already had no row for this key, and it is turned back into null.
		/// </summary>
		internal object[] RetrieveSingle(object[] paramValues)
		{
			if (!Transformation.IsCaching)
			{
				return RetrieveValueFromDb(paramValues).FirstOrDefault();
			}

			object[] data = null;

			// we shouldn't look into the cache file unless we're caching or loaded at start
			if (Transformation.IsCaching || Transformation.FillCacheAtStart)
			{
				data = LookupCache.Retrieve(paramValues);
			}
			
			// if there's no data found in the file, retrieve the data from DB,  
			// but we don't expect data to be in the file if we load the cache at start
			if (data == null)
			{	
				// When the cache is filled at start, a miss is final and the database is not
				// queried again.
				if (!Transformation.FillCacheAtStart)
				{
					data = RetrieveValueFromDb(paramValues).FirstOrDefault();

					if (data != null)
					{
						LookupCache.AddSubsequent(paramValues, data);
					}
					// if data is not found in the db, it's static and caching is enabled,
					// store empty object[] to indicate to next lookup retrieval attempts
					// that no data for this key exists
					// we first need to check for data in memory and then in the file
					// multiple empty rows can appear due to true lookup cache logic
					else if(Transformation.CacheType == LookupCacheType.Static) 
					{
						// Only the Static cache type records misses. A Dynamic cache queries the
						// database again on every later miss for the same key.
						LookupCache.AddSubsequent(paramValues, Array.Empty<object>());
					}
				}
			}
			// if the cached data exists, but is empty, return null
			// (indicates that at first attempt to retrieve the value, nothing was found in DB)
			else if (data.Length == 0)
			{
				return null;
			}

			return data;
		}

		/// <summary>
		/// The cached result counts as a miss only when it is empty and the cache was not filled at
		/// start. The database result is then added to the cache even when it is empty.
		/// </summary>
		internal object[][] RetrieveMultiple(object[] paramValues)
		{
			if (!Transformation.IsCaching)
			{
				return RetrieveValueFromDb(paramValues).ToArray();
			}

			var data = LookupCache.RetrieveMultiple(paramValues).ToArray();
			
			if (data.Length != 0 || Transformation.FillCacheAtStart)
				return data;

			var list = RetrieveValueFromDb(paramValues);

			LookupCache.AddSubsequent(paramValues, list);

			return list.ToArray();
		}

		protected virtual string BuildRetrieveAllSql(IDbProvider provider) => string.Empty;

		/// <summary>
		/// Double-checked flag, so that concurrent callers fill the cache at most once. The flag is
		/// set before the query runs, so a failed fill is not retried.
		/// </summary>
		internal void FillCacheWithAll()
		{
			var provider = GetProvider();

			if (_RetrievedAll)
				return;

			lock (_Locker)
			{
				if (_RetrievedAll)
					return;

				_RetrievedAll = true;

				var sql = BuildRetrieveAllSql(provider);
				if (string.IsNullOrEmpty(sql))
					throw new TransferException(Localizable.Messages.NoSQLProvidedForLookupRetrieveAll.Text, Name);
			
				try
				{
					using var connection = DbInfo.CreateAndOpenConnection();

					FillLookupCache(sql, connection);
				}
				catch (DbProviderException ex)
				{
					ThrowException(new TransferException(ex.Message, ex));
				}
			}
		}

		void FillLookupCache(string sql, IDbConnection connection)
		{
			TraceWriter.WriteActionTrace(TraceEvent.LookupRetrieveAll, Name, Localizable.Messages.FillingLookupCache_SQLStatementP0.Text, sql);
			FillFileCache(sql, connection);
		}

		void FillFileCache(string sql, IDbConnection connection)
		{
			try
			{
				int count = 0;

				var provider = GetProvider();

				using (var command = provider.CreateCommand(sql, connection, DbInfo))
				using (var reader = provider.ExecuteReader(command))
				{
					while (reader.Read())
					{
						// Stops reading when the pipeline is terminating. EndOfInitialInput still
						// runs, so the cache is closed with only the rows read so far.
						if (((DataflowRuntimeContext)Context).PipelineTerminating)
							break;

						count++;

						//retrieve output values
						object lookupValue = GetOutputValues(reader);
						if (lookupValue != null && !(lookupValue is object[]))
							lookupValue = new[] {lookupValue};

						//retrieve input values
						var keyValues = GetInputValues(reader);
						LookupCache.AddInitial(keyValues, lookupValue);
					}

					LookupCache.EndOfInitialInput();

					TraceWriter.WriteActionTrace(TraceEvent.LookupRetrieveAll, Name, Localizable.Messages.LookupCacheFileFilled_TotalCountP0.Text, count);
				}
			}
			catch (Exception ex)
			{
				RaiseUnhandledException(ex);
			}
		}

		/// <summary>
		/// Key columns come first in the retrieve-all result, one for each comparer entry. Values
		/// are normalized so that they match the form of the lookup keys: DBNull becomes null,
		/// strings are trimmed, values that are not IConvertible become strings, and the rest are
		/// converted to the inbound column type.
		/// </summary>
		private object[] GetInputValues(IDataReader reader)
		{
			var keyValues = new object[Transformation.Comparer.Count];

			for (int i = 0; i < Transformation.Comparer.Count; i++)
			{
				keyValues[i] = reader[i];
				if (keyValues[i] is DBNull or null)
					keyValues[i] = null;
				else if (keyValues[i] is string str)
					keyValues[i] = str.Trim();
				else if (!(keyValues[i] is IConvertible))
					keyValues[i] = keyValues[i].ToString();
				else
					keyValues[i] = Convert.ChangeType(keyValues[i], Transformation.InboundColumns[i].Type);
			}

			return keyValues;
		}

		/// <summary>
		/// Output columns follow the key columns. For example, with 2 inbound and 3 outbound
		/// columns, reader columns 2 to 4 become outputs 0 to 2.
		/// </summary>
		private object GetOutputValues(IDataReader reader)
		{
			var outputValues = new object[Transformation.OutboundColumns.Count];
			int offset = Transformation.InboundColumns.Count;

			for (int i = offset; i < Transformation.OutboundColumns.Count + offset; i++)
			{
				outputValues[i - offset] = reader[i] is DBNull ? null : reader[i];
			}

			return outputValues;
		}

		internal List<object[]> RetrieveValueFromDb(object[] paramValues)
		{
			IDbCommand command = null;
			List<object[]> result = new List<object[]>();

			try
			{
				// A null key value never matches, so the database is not queried and an empty list
				// is returned.
				if (paramValues.Any(t => t == null))
					return result;

				// Commands come from a shared pool and always go back to it in finally, even after
				// a failure or cancellation.
				command = CommandPool.Take(Cancellation.Token);
				SetParameterValues(paramValues, command);

				var provider = GetProvider();

				using IDbConnection connection = DbInfo.CreateAndOpenConnection();
				command.Connection = connection;
				// With one output column and Find1St, a scalar query is enough. A null scalar is
				// treated as no match.
				if (Transformation.OutboundColumns.Count == 1 && Transformation.MultipleMatchesFoundOption == MultipleRecordsFoundOption.ReturnFirst)
				{
					var value = provider.ExecuteScalar(command);
					if (value == null)
						return result;
					result.Add(new[] { value });
				}
				else
				{
					result.AddRange(GetMultipleValues(provider, command));
				}

				return result;
			}
			catch (DbProviderException)
			{
				throw;
			}
			//when data flow is force-closed, an exception is thrown when command.ExecuteReader() is called while the command is being used by
			//another thread, but because an exception is thrown, data flow continues running and doesn't return to the finally block
			//sometimes taking quite a while to return (up to 30s), this occurs when running in debug mode in VS (possibly with other threads running as
			//well)
			//catching the OperationCanceledException exception returns the control to the calling thread in timely manner, only doesn't kill the data flow
			//in vs debug mode (which is fine, because in vs debug mode it's easy to kill the debug process and in client server mode / release mode it does kill the data flow thread)
			catch (OperationCanceledException)
			{
				return result;
			}
			catch (TransferException)
			{
				throw;
			}
			catch (Exception ex)
			{
				ThrowException(new TransferException(ex.Message, ex));
				return result;
			}
			finally
			{
				if (command != null) {
					CommandPool.Add(command, Cancellation.Token);
				}
			}
		}

		/// <summary>
		/// Lazy iterator over the reader. Find1St stops after the first row, FindLast yields only
		/// the last row read, and every other option yields all rows. String values are
		/// right-trimmed.
		/// </summary>
		private IEnumerable<object[]> GetMultipleValues(IDbProvider provider, IDbCommand command)
		{
			object[] previousValue = null;
			using (var reader = provider.ExecuteReader(command))
			{
				while (reader.Read())
				{
					//when data flow is force-closed, an exception is thrown when command.ExecuteReader() is called while the command is being used by
					//another thread, but because an exception is thrown, data flow continues running and doesn't return to the finally block
					//sometimes taking quite a while to return (up to 30s), this occurs when running in debug mode in VS (possibly with other threads running as
					//well)
					//if the command is no longer being used by the dataflowlookupprocessor, close the reader, return the previous value (which is already retrieved)
					if (Cancellation.IsCancellationRequested)
					{
						reader.Close();
						break;
					}

					object[] outputValue = new object[reader.FieldCount];

					//extract lookup values, will if multiple lookups exist, they're all found at once unless cnxn closed
					for (int i = 0; i < outputValue.Length; i++)
					{
						outputValue[i] = reader[i] is DBNull ? null : reader[i];
						outputValue[i] = (outputValue[i] is string) ? ((string)outputValue[i]).TrimEnd() : outputValue[i];
					}

					switch (Transformation.MultipleMatchesFoundOption)
					{
						case MultipleRecordsFoundOption.ReturnFirst:
							yield return outputValue;
							yield break;

						case MultipleRecordsFoundOption.ReturnLast:
							previousValue = outputValue;
							break;
						default:
							yield return outputValue;
							break;
					}
				}

				if (previousValue != null)
					yield return previousValue;
			}
		}

		/// <summary>
		/// Must follow the same provider and driver choice as InitCommand, so that the pooled
		/// command is filled the same way it was built.
		/// </summary>
		protected void SetParameterValues(object[] paramValues, IDbCommand command)
		{
			var provider = GetProvider();

			if (!provider.SupportsParameterizedQuery)
			{
				command.CommandText = BuildAccessQuery(provider, paramValues);
			}
			else if (provider.ProviderType == DataProviderType.ODBC)
			{
				using (var connection = DbInfo.CreateAndOpenConnection(Context.ProcessId))
				{
					if (((OdbcDbProviderBase)provider).GetDriverAttributes(DbInfo, connection).SupportsParameterizedQuery)
						SetCommandParameters(provider, command, paramValues);
					else
						command.CommandText = BuildAccessQuery(provider, paramValues);
				}
			}
			else
			{
				SetCommandParameters(provider, command, paramValues);
			}
		}
	}
}
