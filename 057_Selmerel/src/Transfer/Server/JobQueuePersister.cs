/*
 * Persists job queue rows and dequeues them for execution. SQL is built with the Sql* object model
 * and run through the provider, and reader rows become JobQueueItem objects. Dequeue calls open
 * their own connection and ReadCommitted transaction, choose a path by whether the provider
 * supports select-for-update, and commit before returning. Full loads pair each JobQueue row with
 * its JobData record, whose XmlData holds the whole serialized item including Job, and then
 * overlay the row's columns so that database values win. Save writes the row first and then the
 * serialized item into JobData in the caller's transaction.
 */
using System.Data;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Persistence;
using Selmerel.Transfer.Server.Models.Jobs;
using Selmerel.DataContracts.Rest_Api;
using XmlConverter = Selmerel.Core.XmlConverter;

namespace Selmerel.Transfer.Server;

/// <summary>
/// Holds one IServerComponentHost for connections and DbInfo, one DequeueSqlBuilder for dequeue
/// SQL, and the JobQueue meta object that shapes reads and primary keys.
/// </summary>
public class JobQueuePersister : ObjectPersister<JobQueueItem>
{
	/// <summary>
	/// Sets up what the other methods rely on; DbInfo is not stored here but read from the host on
	/// each access.
	/// </summary>
	public JobQueuePersister(IServerComponentHost host)
		: base("JobQueue1", "JobQueue")
	{
		Host = host;
		// Save checks this flag, so CheckForDuplicate is skipped for every queue item saved
		// through this persister.
		ShouldCheckForDuplicate = false;
		// The builder is created once per persister, and each dequeue method takes its SQL text
		// from it.
		SqlBuilder = new DequeueSqlBuilder(host);
		// Looked up once here; full reads, reader-to-CPTopObject conversion and the primary key
		// helpers all use this JobQueue meta object.
		Meta = CPMetaModel.Instance.MetaObjects["JobQueue"];
	}

	public override DatabaseInfo DbInfo => Host.DbInfo;

	public override string XmlDataFieldName => string.Empty;

	private CPMetaObject Meta { get; }

	/// <summary>
	/// Built on first use and kept in _CountSQL, so the SQL is generated once per persister; it
	/// counts rows whose Taken column is false.
	/// </summary>
	private string CountSql
	{
		get
		{
			if (_CountSQL != null)
			{
				return _CountSQL;
			}

			var query = new SqlQuery();
			var countFunction = new SqlFunction("COUNT", new SqlExpression[] { new SqlSnippetExpression("*") });
			query.Select.SelectItems.Add(new SqlSelectItemExpression(countFunction, null));
			query.From.Table = new SqlTable(CPObjectName);
			query.Where.AddBinaryExpression(JobQueueModel.TakenProperty, false, SqlBinaryOperatorType.Equal);
			_CountSQL = Provider.CreateSqlCodeGenerator(query, DbInfo).GenerateSql();
			return _CountSQL;
		}
	}

	private readonly IServerComponentHost Host;
	private readonly DequeueSqlBuilder SqlBuilder;
	private string _CountSQL;
	private const string STR_QueuedStatus = "Queued";
	private const int COLUMN_INDEX_ID = 0;
	private const int COLUMN_INDEX_JOB_ID = 8;
	private const int COLUMN_INDEX_PARENT_ID = 15;
	private const int COLUMN_INDEX_JOB_GROUP = 16;

	/// <summary>
	/// Always returns a new empty item without reading the CPTopObject, so callers fill its fields
	/// afterwards.
	/// </summary>
	protected override JobQueueItem CreateObject(CPTopObject cpo)
	{
		return new JobQueueItem();
	}
	
	/// <summary>
	/// Releases this server's claim on jobs it has not started. Rows whose ServerName equals
	/// currentServer and whose Taken is false get ServerName set to NULL; taken rows keep their
	/// server. Runs on the caller's connection and transaction and returns the changed-row count,
	/// e.g. 3 when three untaken rows pointed at this server.
	/// </summary>
	public int UnassignJobs(string currentServer, IDbConnection connection, IDbTransaction transaction)
	{
		var up = new SqlUpdate()
		{
			Table = new SqlTable { Name = "JobQueue" }
		};

		// Requests row-level update locks on the matched rows as table hints for this statement.
		up.AddHints("ROWLOCK", "UPDLOCK");

		up.AddSet("ServerName", new SqlNull());

		var binaryOperatorForServerName = new SqlBinaryOperator
		{
			Left = new SqlColumn() { Name = JobQueueModel.ServerNameProperty },
			Operator = SqlBinaryOperatorType.Equal,
			Right = new SqlConstant() { DataType = DataType.String, Value = currentServer }
		};

		var binaryOperatorForTaken = new SqlBinaryOperator
		{
			Left = new SqlColumn() { Name = JobQueueModel.TakenProperty },
			Operator = SqlBinaryOperatorType.Equal,
			Right = new SqlConstant() { DataType = DataType.Boolean, Value = false }
		};

		var binaryOperator = new SqlBinaryOperator
		{
			Left = binaryOperatorForServerName,
			Operator = SqlBinaryOperatorType.And,
			Right = binaryOperatorForTaken
		};

		// Both tests sit under one AND node, so a row must match the server name and also be
		// untaken.
		up.Where.AddExpression(binaryOperator, SqlBinaryOperatorType.And);

		var sql = DbInfo.CreateSqlCodeGenerator(up).GenerateSql();

		return Provider.ExecuteNonQuery(sql, connection, transaction);
	}

	/// <summary>
	/// Frees untaken jobs still assigned to servers that ServerHealthInfo reports as NotRunning by
	/// setting their ServerName to NULL. A row changes only when Taken is false, ServerName is not
	/// NULL and that name is in the subquery result. Uses the caller's connection and transaction
	/// and returns the number of rows changed.
	/// </summary>
	public int UnassignOrphanJobs(IDbConnection connection, IDbTransaction transaction)
	{
		var up = new SqlUpdate()
		{
			Table = new SqlTable() { Name = "JobQueue" }
		};

		up.AddSet(JobQueueModel.ServerNameProperty, new SqlNull());

		var takenOperator = new SqlBinaryOperator
		{
			Left = new SqlColumn() { Name = JobQueueModel.TakenProperty },
			Operator = SqlBinaryOperatorType.Equal,
			Right = new SqlConstant() { DataType = DataType.Boolean, Value = false }
		};

		var serverNameNotInNull = new SqlBinaryOperator
		{
			Left = new SqlColumn() { Name = JobQueueModel.ServerNameProperty },
			Operator = SqlBinaryOperatorType.NotEqual,
			Right = new SqlNull()
		};

		var subquery = new SqlQuery();
		subquery.From.Table = new SqlTable() { Name = "ServerHealthInfo" };
		subquery.Select.AddColumn(JobQueueModel.ServerNameProperty);
		// READPAST makes the subquery skip ServerHealthInfo rows locked by other transactions
		// instead of waiting for them, so such a server is not treated as NotRunning in this pass.
		subquery.From.AddHints("READPAST");
		subquery.Where.AddExpression(new SqlBinaryOperator
		{
			Left = new SqlColumn() { Name = JobQueueModel.StatusProperty },
			Operator = SqlBinaryOperatorType.Equal,
			Right = new SqlConstant() { DataType = DataType.String, Value = "NotRunning" }
		}, SqlBinaryOperatorType.And);

		var serverNameNotInSubq = new SqlBinaryOperator
		{
			Left = new SqlColumn() { Name = JobQueueModel.ServerNameProperty },
			Operator = SqlBinaryOperatorType.In,
			Right = new SqlSubquery() { SubQuery = subquery }
		};

		// The three conditions are ANDed; a row needs all of them to be updated.
		up.Where.AddExpression(takenOperator, SqlBinaryOperatorType.And);
		up.Where.AddExpression(serverNameNotInNull, SqlBinaryOperatorType.And);
		up.Where.AddExpression(serverNameNotInSubq, SqlBinaryOperatorType.And);

		var sql = DbInfo.CreateSqlCodeGenerator(up).GenerateSql();

		return Provider.ExecuteNonQuery(sql, connection, transaction);
	}
	
	/// <summary>
	/// Opens a background-work connection only for the count and disposes it on return.
	/// </summary>
	public int GetCount()
	{
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.BackgroundWork);
		return GetCount(connection);
	}

	private int GetCount(IDbConnection connection)
	{
		using var cmd = Provider.CreateCommand(CountSql, connection);
		var count = Provider.ExecuteScalar(cmd);
		// A null scalar is reported as 0; any other value goes through Convert.ToInt32, so a count
		// returned as long or decimal is accepted.
		return (count == null ? 0 : Convert.ToInt32(count));
	}

	/// <summary>
	/// Chooses a dequeue path by provider: with select-for-update the child row is selected and
	/// then marked taken by a separate update in GetItemToRun2; otherwise the builder's single
	/// child statement runs through GetItemToRun.
	/// </summary>
	public JobQueueItem GetChildItemToRun()
	{
		if (Provider.UsesSelectForUpdate)
		{
			return GetItemToRun2(SqlBuilder.SelectForUpdateForChild);
		}

		return GetItemToRun(SqlBuilder.NextChildWithNoSiblingRunning);
	}

	/// <summary>
	/// Takes up to currentBatchSize child items in one ReadCommitted transaction and returns them
	/// fully loaded with Job from JobData. GetItemsFull skips rows whose load fails, so the list
	/// can be shorter than the batch size or empty.
	/// </summary>
	public IReadOnlyList<JobQueueItem> DequeueChildBatch(int currentBatchSize)
	{
		string sql = SqlBuilder.GetNextChildBatchSql(currentBatchSize);
		using IDbConnection connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
		using IDbTransaction transaction = Provider.BeginTransaction(connection, trxName: "JobQueue", IsolationLevel.ReadCommitted);
		try
		{
			using IDbCommand command = Provider.CreateCommand(sql, connection);
			command.Transaction = transaction;
			// ToList drains the lazy reader here; returning the iterator would read only after the
			// command, transaction and connection were disposed.
			var items = GetItemsFull(currentBatchSize, command).ToList();
 
			Provider.CommitTransaction(transaction, trxName: "JobQueue");
			return items;
		}
		catch
		{
			// Any failure while reading rolls the transaction back before the exception is
			// rethrown, so no change made by this statement is kept.
			Provider.RollBackTransaction(transaction, trxName: "JobQueue");
			throw;
		}
	}

	/// <summary>
	/// Same two-path choice as GetChildItemToRun, using the builder's SQL for the next item of any
	/// kind.
	/// </summary>
	public JobQueueItem GetItemToRun()
	{ 
		if (Provider.UsesSelectForUpdate)
		{
			return GetItemToRun2(SqlBuilder.NextItemSqlForUpdate);
		}
		return GetItemToRun(SqlBuilder.NextItem);
	}

	/// <summary>
	/// Same two-path choice for async endpoint requests; the select-for-update SQL is the builder's
	/// NextAsyncRequestUpdateThisServer.
	/// </summary>
	public JobQueueItem GetAsyncItemsToRun()
	{
		if (Provider.UsesSelectForUpdate)
		{
			return GetItemToRun2(SqlBuilder.NextAsyncRequestUpdateThisServer);
		}
		return GetItemToRun(SqlBuilder.NextAsyncRequest);
	}

	/// <summary>
	/// Runs one dequeue statement through TryDequeue on a fresh Dequeue connection. The result of
	/// TryDequeue is not checked: the transaction is committed and the out value returned in every
	/// case.
	/// </summary>
	private JobQueueItem GetItemToRun(string sql)
	{
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
		using var transaction = Provider.BeginTransaction(connection, trxName: "JobQueue", IsolationLevel.ReadCommitted);
		TryDequeue(Meta, sql, connection, transaction, out var item);
		Provider.CommitTransaction(transaction, trxName: "JobQueue");
		return item;
	}

	/// <summary>
	/// Gets the next job item using select for update and then marks it as taken.
	/// </summary>
	/// <param name="sql">The sql passed to base.TryDequeue to get the next item to run; applicable only to select-for-update supported provider</param>
	private JobQueueItem GetItemToRun2(string sql)
	{
		// The select and the taken update share this connection and transaction, so the row the
		// select chose is marked taken inside the same transaction.
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
		using var transaction = Provider.BeginTransaction(connection, trxName: "JobQueue", IsolationLevel.ReadCommitted);
		if (TryDequeue(Meta, sql, connection, transaction, out var item))
		{
			var sql2 = SqlBuilder.BuildJobTakenUpdate(item.Id);
			// If the taken update changes no row, null is returned instead of an item this call
			// did not mark; the using block then disposes the transaction without a commit.
			if (Provider.ExecuteNonQuery(sql2, connection, transaction) <= 0)
			{
				return null;
			}
		}

		Provider.CommitTransaction(transaction, trxName: "Jobqueue");
		return item;
	}

	/// <summary>
	/// Dequeues one item chosen by id with the builder's take-specific SQL, always through the
	/// single-statement path whatever the provider.
	/// </summary>
	public JobQueueItem TakeSpecified(long id)
	{
		return GetItemToRun(SqlBuilder.GetTakeSpecificSql(id));
	}

	/// <summary>
	/// Loads by the primary key element JobSubmissionId, sets Id, Name, Description and the id by
	/// hand, then lets FillObjectElements and PerformPostLoad fill the rest from the row.
	/// </summary>
	public JobQueueItem GetByJobId(Guid jobId, bool loadJob = false)
	{
		try
		{
			using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
			var primaryKey = new CPPrimaryKey(CPObjectName);
			primaryKey.SetValue("JobSubmissionId", jobId);
			var persister = new DbPersister(DbInfo, connection);
			var cpo = persister.Load(primaryKey);
			
			if (cpo == null)
			{
				return null;
			}

			var obj = CreateObject(cpo);
			
			// Fill properties manually
			obj.Id = Convert.ToInt64(cpo.GetValue("Id"));
			obj.Name = cpo.GetValue("Name") as string;
			obj.Description = cpo.GetValue("Description") as string;
			var jobSubmissionIdValue = cpo.GetValue("JobSubmissionId");
			// Both a Guid and its string form are accepted; a string that does not parse leaves
			// JobSubmissionId unchanged.
			if (jobSubmissionIdValue != null && jobSubmissionIdValue != DBNull.Value)
			{
				if (jobSubmissionIdValue is Guid guid)
				{
					obj.JobSubmissionId = guid;
				}
				else if (jobSubmissionIdValue is string strGuid && Guid.TryParse(strGuid, out var parsedGuid))
				{
					obj.JobSubmissionId = parsedGuid;
				}
			}
			
			FillObjectElements(cpo, obj, connection);
			PerformPostLoad(obj, connection);
			obj.IsDirty = false;

			// Job stays null unless the caller asks for it and the row carries an id;
			// LoadJobFromJobData then reads it from JobData on the same connection.
			if (loadJob && obj.JobSubmissionId != Guid.Empty)
			{
				LoadJobFromJobData(obj, connection);
			}

			return obj;
		}
		catch (CPException ex)
		{
			// Lower-level CPException errors reach callers as CPObjectPersistenceException, with
			// the original kept as the inner exception.
			throw new CPObjectPersistenceException(ex.Message, ex);
		}
	}
	
	/// <summary>
	/// Selects every output column of the meta object for one Id and loads it fully, so the result
	/// includes Job from JobData. Both a missing row and a row whose JobData fails to load give
	/// null.
	/// </summary>
	public JobQueueItem GetById(long id)
	{
		var sqlQuery = new SqlQuery("JobQueue");
		sqlQuery.Select.SelectItems = LoadSqlBuilder.GetOutputColumns(Meta);
		sqlQuery.Where.AddBinaryExpression(JobQueueModel.IdProperty, id, SqlBinaryOperatorType.Equal);
		
		var sql = GenerateSql(sqlQuery);
		// FirstOrDefault stops the iterator after one item, which disposes the reader, command and
		// connection.
		return GetItems(sql, 1, true).FirstOrDefault();
	}
	
	/// <summary>
	/// Loads a JobQueueItem by its ID.
	/// </summary>
	/// <param name="id">The ID of the queue item to load.</param>
	/// <param name="connection">Not used; the item is loaded on its own connection.</param>
	/// <returns>The JobQueueItem with the specified ID, or null if not found.</returns>
	public JobQueueItem Load(long id, IDbConnection connection)
	{
		return GetById(id);
	}

	/// <summary>
	/// Finds the most recently queued non-taken item that originates from the given scheduled job definition.
	/// </summary>
	public JobQueueItem FindForScheduledJobId(long scheduledJobId, int maxItems = 1)
	{
		// Only Id and ParentId are selected and the lightweight reader is used, so the result
		// carries just those two values. Rows are sorted by ascending Id, so the item returned has
		// the lowest Id among untaken rows for that scheduled task; maxItems only caps how many
		// rows are read before FirstOrDefault takes the first.
		var sqlQuery = new SqlQuery("JobQueue");
		sqlQuery.Select.AddColumn(JobQueueModel.IdProperty);
		sqlQuery.Select.AddColumn(JobQueueModel.ParentIdProperty);
		sqlQuery.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.ScheduledTaskIdProperty), scheduledJobId, SqlBinaryOperatorType.Equal);
		sqlQuery.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.TakenProperty), false, SqlBinaryOperatorType.Equal);
		sqlQuery.OrderBy.AddColumn(JobQueueModel.IdProperty, desc: false);
		var sql = GenerateSql(sqlQuery);
		return GetItems(sql, maxItems).FirstOrDefault();
	}

	/// <summary>
	/// This is an iterator: the connection opens when enumeration starts and closes when it ends or
	/// the enumerator is disposed. Callers must enumerate it and should not keep the sequence open.
	/// </summary>
	private IEnumerable<JobQueueItem> GetItems(string query, int maxItems, bool loadFullObject = false)
	{
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
		using var command = Provider.CreateCommand(query, connection);
		// Only this helper sets the command timeout from DbInfo; commands created elsewhere in
		// this class keep whatever CreateCommand gives them.
		command.CommandTimeout = DbInfo.CommandTimeOut;

		foreach (var jobQueueItem in GetItems(maxItems, command, loadFullObject))
		{
			yield return jobQueueItem;
		}
	}

	/// <summary>
	/// The lightweight reader fills only Id and ParentId; the full reader builds complete items
	/// with JobData.
	/// </summary>
	private IEnumerable<JobQueueItem> GetItems(int maxItems, IDbCommand command, bool loadFullObject = false)
	{
		if (!loadFullObject)
		{
			return GetItemsLightweight(maxItems, command);
		}

		return GetItemsFull(maxItems, command);
	}

	/// <summary>
	/// Reads rows into bare items. A maxItems of 0 means no limit; otherwise reading stops after
	/// that many. With 2, the first row makes count 1 and continues, and the second makes count 2
	/// and breaks.
	/// </summary>
	private IEnumerable<JobQueueItem> GetItemsLightweight(int maxItems, IDbCommand command)
	{
		using IDataReader reader = Provider.ExecuteReader(command);
		{
			int count = 0;
			while (reader.Read())
			{
				var item = new JobQueueItem
				{
					Id = Convert.ToInt64(reader[nameof(JobQueueModel.Id)]),
					ParentId = GetReaderValueOrDefault<long>(reader, nameof(JobQueueModel.ParentId))
				};

				yield return item;

				if (maxItems == 0)
				{
					continue;
				}

				if (++count < maxItems)
				{
					continue;
				}

				break;
			}
		}
	}

	/// <summary>
	/// Finds a column by case-insensitive name. A missing column or a NULL gives default(T), e.g. 0
	/// for long; otherwise the value goes through Convert.ChangeType, which throws for values it
	/// cannot convert.
	/// </summary>
	private T GetReaderValueOrDefault<T>(IDataReader reader, string columnName)
	{
		for (int i = 0; i < reader.FieldCount; i++)
		{
			if (reader.GetName(i).Equals(columnName, StringComparison.OrdinalIgnoreCase))
			{
				if (reader.IsDBNull(i))
				{
					return default(T);
				}

				return (T)Convert.ChangeType(reader.GetValue(i), typeof(T));
			}
		}

		return default(T);
	}

	private void PopulateJobIdFromReaderByName(IDataReader reader, JobQueueItem item)
	{
		var jobIdOrdinal = reader.GetOrdinal(nameof(JobQueueModel.JobSubmissionId));
		var jobIdValue = reader.IsDBNull(jobIdOrdinal) ? null : reader.GetValue(jobIdOrdinal);
		if (jobIdValue != null)
		{
			item.JobSubmissionId = jobIdValue switch
			{
				Guid gVal => gVal,
				string strVal when Guid.TryParse(strVal, out var pg) => pg,
				byte[] bVal when bVal.Length == 16 => new Guid(bVal),
				_ => item.JobSubmissionId
			};
		}
	}

	/// <summary>
	/// Loads each row fully: its columns become a CPTopObject, LoadSingleQueueItem merges that with
	/// JobData, and the item is yielded. A maxItems of 0 means unlimited; otherwise only items that
	/// loaded count toward the limit.
	/// </summary>
	private IEnumerable<JobQueueItem> GetItemsFull(int maxItems, IDbCommand command)
	{
		using var mainReader = Provider.ExecuteReader(command);
		{
			var connection = command.Connection;
			int count = 0;
			// One JobDataPersister and one extra Dequeue connection serve all rows, so JobData
			// reads do not run on the main command's connection while its reader is still open.
			var persister = new JobDataPersister(DbInfo);
			using (var jobDataConnection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue))
			{
				while (mainReader.Read())
				{
					// Create CPTopObject from reader data
					var cpo = CreateCPTopObjectFromReader(mainReader);
					
					// Declare item outside try so it's accessible after both try/catch blocks
					JobQueueItem item;
					try
					{
						// LoadSingleQueueItem handles all property population including JobSubmissionId,
						// ParentId, Priority, etc. - do not overwrite these after LoadSingleQueueItem
						item = LoadSingleQueueItem(cpo, connection, persister, jobDataConnection);
					}
					catch (Exception ex)
					{
						// A failing row is written to the console and reported through the host,
						// then skipped; it neither ends the enumeration nor counts toward
						// maxItems.
						var itemId = cpo.GetValue(nameof(JobQueueModel.Id));
						Console.WriteLine($"Error loading job queue item with ID: {itemId}, Exception: {ex.Message}");
						Host.RaiseErrorEvent(new ErrorInfo(ex), null);
						continue;
					}

					yield return item;

					if (maxItems == 0)
					{
						continue;
					}

					if (++count < maxItems)
					{
						continue;
					}

					break;
				}
			}
		}
	}

	/// <summary>
	/// Builds an item from one row. If the row has a JobSubmissionId and JobData has XmlData, the
	/// deserialized item replaces the new one and gets the row's Id and id back. FillObjectElements
	/// then overlays the row's columns, so row values win over XML values. A deserialized item
	/// without Job throws TransferException, which GetItemsFull catches.
	/// </summary>
	private JobQueueItem LoadSingleQueueItem(CPTopObject cpo, IDbConnection connection, JobDataPersister dataPersister, IDbConnection jobDataConnection)
	{
		var item = CreateObject(cpo);
		item.Id = Convert.ToInt64(cpo.GetValue(nameof(JobQueueModel.Id)));
		
		// Extract JobSubmissionId from cpo if available
		var jobSubmissionIdValue = cpo.GetValue(nameof(JobQueueModel.JobSubmissionId));
		var jobSubmissionId = Guid.Empty;
		// Both a Guid and its string form are accepted; anything else leaves the id empty, and
		// JobData is then not read.
		if (jobSubmissionIdValue != null && jobSubmissionIdValue != DBNull.Value)
		{
			if (jobSubmissionIdValue is Guid gVal)
			{
				jobSubmissionId = gVal;
			}
			else if (jobSubmissionIdValue is string strVal && Guid.TryParse(strVal, out var pg))
			{
				jobSubmissionId = pg;
			}
		}

		// Deserialize entire JobQueueItem including Job from XmlData
		if (jobSubmissionId != Guid.Empty)
		{
			var jobData = dataPersister.GetByJobId(jobSubmissionId, jobDataConnection);
			// With no JobData or empty XmlData the item keeps only row values and Job stays null.
			if (jobData != null && !string.IsNullOrEmpty(jobData.XmlData))
			{
				// Deserialize the entire JobQueueItem from XmlData, which includes the Job property
				var deserializedItem = XmlConverter.XmlToClassObject<JobQueueItem>(jobData.XmlData);
				item = deserializedItem;
				
				// Preserve the Id from cpo (database value takes precedence)
				item.Id = Convert.ToInt64(cpo.GetValue(nameof(JobQueueModel.Id)));
				
				// Preserve JobSubmissionId from database
				item.JobSubmissionId = jobSubmissionId;
				
				// Validate Job property is properly deserialized
				if (item.Job == null)
				{
					throw new TransferException(
						$"Failed to deserialize Job property for JobQueueItem {jobSubmissionId} (Id: {item.Id}). " +
						$"The Job data may be corrupted or missing in XmlData. XmlData length: {jobData.XmlData?.Length ?? 0}.");
				}
				
				// Preserve AsyncJobResponse from JobData
				if (!string.IsNullOrEmpty(jobData.AsyncJobResponse))
				{
					item.AsyncJobResponse = jobData.AsyncJobResponse;
				}
			}
		}
		
		FillObjectElements(cpo, item, connection);
		PerformPostLoad(item, connection);
		item.IsDirty = false;
		return item;
	}

	/// <summary>
	/// Copies every reader column by name into a CPTopObject of the JobQueue meta, storing NULLs as
	/// DBNull.Value.
	/// </summary>
	private CPTopObject CreateCPTopObjectFromReader(IDataReader reader)
	{
		// Create a dynamic CPTopObject from reader data
		var cpo = new CPTopObject(Meta.Name);
		for (var i = 0; i < reader.FieldCount; i++)
		{
			var fieldName = reader.GetName(i);
			var fieldValue = reader.IsDBNull(i) ? DBNull.Value : reader.GetValue(i);
			cpo.SetValue(fieldName, fieldValue);
		}
		return cpo;
	}

	private void PopulateJobIdFromReader(IDataReader reader, JobQueueItem item)
	{
		// JobSubmissionId is the 9th column (index 8) in the full select
		try
		{
			object jobIdValue = reader[8];
			if (jobIdValue != null && jobIdValue != DBNull.Value)
			{
				if (jobIdValue is Guid guidId)
				{
					item.JobSubmissionId = guidId;
				}
				else if (jobIdValue is string strId && Guid.TryParse(strId, out var parsedId))
				{
					item.JobSubmissionId = parsedId;
				}
				else if (jobIdValue is byte[] bytesId && bytesId.Length == 16)
				{
					// BINARY(16) to Guid conversion
					item.JobSubmissionId = new Guid(bytesId);
				}
			}
		}
		catch
		{
			// Column might not exist in all queries
		}
	}

	/// <summary>
	/// Sets a new priority, in both JobQueue and JobInfo, for the listed ids whose JobInfo status
	/// is Queued, in one transaction. Only the JobQueue row count is returned. If either statement
	/// throws, Commit is not reached and the using block disposes the transaction.
	/// </summary>
	public int ChangeJobPriority(long[] jobIds, JobPriority priority)
	{
		var jobQueueUpdateSql = BuildJobQueueChangePriorityUpdate(jobIds, priority);
		var jobInfoUpdateSql = BuildJobInfoChangePriorityUpdate(jobIds, priority);
		
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.WriteWait);
		using var transaction = Provider.BeginTransaction(connection, nameof(JobPriority), IsolationLevel.Unspecified);
		var affectedRows = Provider.ExecuteNonQuery(jobQueueUpdateSql, connection, transaction);
		Provider.ExecuteNonQuery(jobInfoUpdateSql, connection, transaction);
		transaction.Commit();

		return affectedRows;
	}

	/// <summary>
	/// Reads the item's JobSubmissionId, then the matching JobData's AsyncJobResponse, and
	/// deserializes that as AsyncEndpointResult. Returns null when the row or id is missing, when
	/// the id is neither a Guid nor a parsable string, or when no response is stored.
	/// </summary>
	internal AsyncEndpointResult GetAsyncJobResponse(long id)
	{
		var jobIdQuery = new SqlQuery("JobQueue");
		jobIdQuery.Select.AddColumn(JobQueueModel.JobSubmissionIdProperty);
		jobIdQuery.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.IdProperty), id, SqlBinaryOperatorType.Equal);
		var sql = GenerateSql(jobIdQuery);
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.WriteWait);
		using var cmd = Provider.CreateCommand(sql, connection);
		var jobIdValue = Provider.ExecuteScalar(cmd);
		
		if (jobIdValue == null || jobIdValue == DBNull.Value)
		{
			return null;
		}

		Guid jobSubmissionId;
		if (jobIdValue is Guid guidId)
		{
			jobSubmissionId = guidId;
		}
		else if (jobIdValue is string strId && Guid.TryParse(strId, out var parsedId))
		{
			jobSubmissionId = parsedId;
		}
		else
		{
			return null;
		}
		
		var dataPersister = new JobDataPersister(DbInfo);
		var jobData = dataPersister.GetByJobId(jobSubmissionId, connection);
		
		if (jobData == null || string.IsNullOrEmpty(jobData.AsyncJobResponse))
		{
			return null;
		}

		var response = XmlConverter.XmlToClassObject(jobData.AsyncJobResponse, typeof(AsyncEndpointResult));
		return (AsyncEndpointResult)response;
	}

	/// <summary>
	/// Deletes rows whose ProcessType is EndpointRequestAsync and whose CreateDtTm is at or before
	/// the cutoff; the comparison is inclusive.
	/// </summary>
	private string BuildJobQueueDeleteAsyncJobs(DateTime deleteJobsOlderThan)
	{
		var deleteAsyncJobsSql = new SqlDelete
		{
			Table = new SqlTable
			{
				Name = "JobQueue"
			}
		};

		deleteAsyncJobsSql.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.ProcessTypeProperty), ServerJobType.EndpointRequestAsync.ToString(), SqlBinaryOperatorType.Equal);
		deleteAsyncJobsSql.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.CreateDtTmProperty), deleteJobsOlderThan,
			SqlBinaryOperatorType.LessThanOrEqual);
		return GenerateSql(deleteAsyncJobsSql);
	}

	/// <summary>
	/// The cutoff is used as the caller gives it, and no age is computed here. Runs on a Cleanup
	/// connection without a transaction and returns the number of deleted rows.
	/// </summary>
	public int DeleteAsyncJobsOlderThanADay(DateTime deleteJobsOlderThan)
	{
		var queueSql = BuildJobQueueDeleteAsyncJobs(deleteJobsOlderThan);
		var databaseInfo = Host.DbInfo;
		using var connection = databaseInfo.CreateAndOpenConnection(-1, HostConnectionUsage.Cleanup);
		using var command = databaseInfo.GetProvider().CreateCommand(queueSql);
		command.Connection = connection;
		return Provider.ExecuteNonQuery(command);
	}

	private string BuildJobInfoChangePriorityUpdate(long[] jobIds, JobPriority priority)
	{
		var sql = new SqlUpdate("JobInfo");
		sql.AddSet(JobInfoModel.PriorityProperty, (int)priority);
		sql.Where.AddBinaryExpression(JobInfoModel.StatusProperty, STR_QueuedStatus, SqlBinaryOperatorType.Equal);
		sql.Where.AddBinaryExpression(JobInfoModel.IdProperty, new SqlInList(jobIds.Cast<object>(), DataType.Integer), SqlBinaryOperatorType.In);
		var query = GenerateSql(sql);
		return query;
	}
	
	private string BuildJobQueueChangePriorityupdateWithFrom(long[] jobIds, JobPriority priority)
	{
		var sql = new SqlUpdate("JobQueue")
		{
			From = new SqlFrom("JobInfo", "JobInfo")
		};
		sql.AddSet(JobQueueModel.PriorityProperty, (int)priority);
		AddChangePriorityCriteria(jobIds, sql.Where);
		return GenerateSql(sql);
	}
	
	private string BuildJobQueueChangePriorityUpdateWithJoin(long[] jobIds, JobPriority priority)
	{
		var sql = new SqlUpdate("JobQueue");
		sql.Joins.Joins.Add(new SqlJoinSimple("JobInfo", JobInfoModel.IdProperty, "JobQueue", JobQueueModel.IdProperty));
		sql.AddSet(JobQueueModel.PriorityProperty, "JobQueue", (int)priority);
		sql.Where.AddBinaryExpression(new SqlColumn(JobInfoModel.StatusProperty, "JobInfo"), STR_QueuedStatus, SqlBinaryOperatorType.Equal);
		sql.Where.AddBinaryExpression(new SqlColumn(JobInfoModel.IdProperty, "JobInfo"), new SqlInList(jobIds.Cast<object>(), DataType.Integer), SqlBinaryOperatorType.In);
		return GenerateSql(sql);
	}
	
	private string BuildJobQueueChangePriorityUpdate(long[] jobIds, JobPriority priority)
	{
		// The UPDATE form depends on the provider: SQL Server gets UPDATE ... FROM JobInfo, MySQL
		// gets a join, and every other provider gets an EXISTS subquery.
		string query = Provider.SqlProvider switch
		{
			DataProviderType.SqlServer => BuildJobQueueChangePriorityupdateWithFrom(jobIds, priority),
			DataProviderType.MySql => BuildJobQueueChangePriorityUpdateWithJoin(jobIds, priority),
			_ => BuildJobQueueChangePriorityWithExists(jobIds, priority),
		};
		return query;
	}
	
	private string BuildJobQueueChangePriorityWithExists(long[] jobIds, JobPriority priority)
	{
		var sql = new SqlUpdate("JobQueue");

		// MS Access gets no FROM clause; other providers on this path get the JobInfo FROM next to
		// the EXISTS test.
		if (Provider.ProviderType != DataProviderType.MSAccess)
		{
			sql.From = new SqlFrom(nameof(JobInfo), nameof(JobInfo));
		}

		sql.AddSet(JobQueueModel.PriorityProperty, (int)priority);

		var subquery = new SqlQuery("JobInfo");
		subquery.Select.AddColumn(JobInfoModel.IdProperty);

		var where = subquery.Where;
		// The criteria tie JobInfo.Id to JobQueue.Id inside the subquery, so EXISTS is judged per
		// JobQueue row against its own JobInfo record.
		AddChangePriorityCriteria(jobIds, where);
		
		var sqlExists = new SqlExists()
		{
			ExistsQuery = subquery
		};
		
		sql.Where.AddExpression(sqlExists, SqlBinaryOperatorType.And);

		return GenerateSql(sql);
	}

	private string BuildJobProcessingResponse(long id, string data)
	{
		var sql = new SqlUpdate("JobData");
		sql.AddSet(nameof(JobData.AsyncJobResponse), data);

		var query = GenerateSql(sql);
		return query;
	}

	/// <summary>
	/// Adds three ANDed conditions: JobInfo.Id equals JobQueue.Id, JobInfo.Status is Queued, and
	/// JobInfo.Id is in jobIds. For ids {4, 9}, only rows with Id 4 or 9 whose JobInfo is Queued
	/// qualify.
	/// </summary>
	private static void AddChangePriorityCriteria(long[] jobIds, SqlWhere where)
	{
		where.AddBinaryExpression(new SqlColumn(JobInfoModel.IdProperty, nameof(JobInfo)), new SqlColumn(JobInfoModel.IdProperty, "JobQueue"),
			SqlBinaryOperatorType.Equal);
		where.AddBinaryExpression(new SqlColumn(JobInfoModel.StatusProperty, nameof(JobInfo)), STR_QueuedStatus, SqlBinaryOperatorType.Equal);
		where.AddBinaryExpression(new SqlColumn(JobInfoModel.IdProperty, nameof(JobInfo)), new SqlInList(jobIds.Cast<object>(), DataType.Integer), SqlBinaryOperatorType.In);
	}

	/// <summary>
	/// Copies queue fields onto the CPTopObject after the base class fills its own. Taken is stored
	/// as 1 or 0 and ProcessType as its enum name. JobSubmissionId is set only when it is not
	/// empty, so an empty id leaves the CPTopObject's existing value in place.
	/// </summary>
	protected override void FillCPObjectElements(CPTopObject cpo, JobQueueItem obj, IDbConnection connection)
	{
		base.FillCPObjectElements(cpo, obj, connection);
		cpo.SetValue(JobQueueModel.StatusProperty, obj.Status);
		cpo.SetValue(JobQueueModel.UserIdProperty, obj.UserInfo?.FullUserName);
		cpo.SetValue(JobQueueModel.ScheduledTaskIdProperty, obj.ScheduleItemId);
		cpo.SetValue(JobQueueModel.QueuedTimeProperty, obj.QueuedTime);
		cpo.SetValue(JobQueueModel.PriorityProperty, obj.Priority);
		cpo.SetValue(JobQueueModel.ProcessTypeProperty, obj.ProcessType.ToString());
		cpo.SetValue(JobQueueModel.ParentIdProperty, obj.ParentId);
		cpo.SetValue(JobQueueModel.ServerNameProperty, obj.ServerName);
		cpo.SetValue(JobQueueModel.TakenProperty, obj.Taken ? 1 : 0);

		if (obj.JobSubmissionId != Guid.Empty)
		{
			cpo.SetValue(JobQueueModel.JobSubmissionIdProperty, obj.JobSubmissionId);
		}
	}

	/// <summary>
	/// Reads row values back into the item after the base fill. UserInfo is rebuilt from UserId
	/// when it is missing or has no Email, and ProcessType is parsed from its stored name. Priority
	/// is set only when the stored number is defined in JobPriority, so an unknown number keeps the
	/// current value. When Job is present, its Id and JobId follow the item's.
	/// </summary>
	protected override void FillObjectElements(CPTopObject cpo, JobQueueItem obj, IDbConnection connection)
	{
		base.FillObjectElements(cpo, obj, connection);
		if (obj.UserInfo == null || string.IsNullOrWhiteSpace(obj.UserInfo.Email))
		{
			obj.UserInfo = new UserInfo
			{
				FullUserName = (string)cpo.GetValue("UserId")
			};
		}
		
		obj.ScheduleItemId = (long)cpo.GetValue("ScheduledTaskId");

		var queuedTime = cpo.GetValue(nameof(obj.QueuedTime));
		if (queuedTime != null) obj.QueuedTime = (DateTime)queuedTime;

		obj.Status = (string)cpo.GetValue(nameof(obj.Status));
		obj.ProcessType = (ServerJobType)Enum.Parse(typeof(ServerJobType), (string)cpo.GetValue(nameof(obj.ProcessType)));

		var priority = cpo.GetValue(nameof(obj.Priority));
		if (priority != null)
		{
			// Boxed as int so Enum.IsDefined checks the enum's values instead of throwing on a
			// long or decimal read from the database.
			priority = Convert.ToInt32(priority);
		}
		if (priority != null && Enum.IsDefined(typeof(JobPriority), priority))
		{
			obj.Priority = (JobPriority)priority;
		}
		if (cpo.GetValue("ParentId") != null) obj.ParentId = (long)cpo.GetValue("ParentId");
		obj.Taken = Convert.ToBoolean(cpo.GetValue(nameof(obj.Taken)));
		obj.ServerName = (string)cpo.GetValue(nameof(obj.ServerName));
		var jobSubmissionIdValue = cpo.GetValue(nameof(obj.JobSubmissionId));
		if (jobSubmissionIdValue != null && jobSubmissionIdValue != DBNull.Value)
		{
			if (jobSubmissionIdValue is Guid guidId)
			{
				obj.JobSubmissionId = guidId;
			}
			else if (jobSubmissionIdValue is string strId && Guid.TryParse(strId, out var parsedId))
			{
				obj.JobSubmissionId = parsedId;
			}
		}

		if (obj.Job != null)
		{
			obj.Job.Id = obj.Id;
			obj.Job.JobId = obj.JobSubmissionId;
		}
	}

	/// <summary>
	/// Ensures Job property is loaded from JobData if it's null.
	/// This should be called when Job data is needed (e.g., for cancellation or execution).
	/// </summary>
	public void EnsureJobLoaded(JobQueueItem item, IDbConnection connection = null)
	{
		if (item.Job != null || item.JobSubmissionId == Guid.Empty)
		{
			return; // Job already loaded or no Job data to load
		}

		// A connection passed in stays the caller's; only a connection opened here is disposed in
		// the finally.
		bool connectionCreatedHere = false;
		if (connection == null)
		{
			connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
			connectionCreatedHere = true;
		}

		try
		{
			LoadJobFromJobData(item, connection);
		}
		finally
		{
			if (connectionCreatedHere && connection != null)
			{
				connection.Dispose();
			}
		}
	}

	/// <summary>
	/// Unlike LoadSingleQueueItem, this copies only Job and a non-empty AsyncJobResponse from
	/// JobData, and the item's other fields keep their loaded values. A set JobSubmissionId with no
	/// JobData or no XmlData throws TransferException.
	/// </summary>
	private void LoadJobFromJobData(JobQueueItem item, IDbConnection connection)
	{
		var jobData = GetJobData(item.JobSubmissionId, connection);
		if (jobData == null || string.IsNullOrEmpty(jobData.XmlData))
		{
			if (item.JobSubmissionId != Guid.Empty)
			{
				throw new TransferException(
					$"JobQueueItem {item.JobSubmissionId} (Id: {item.Id}) has a JobId but no corresponding JobData record found. " +
					$"This indicates a data integrity issue.");
			}

			return;
		}

		// Deserialize the entire JobQueueItem from XmlData, which includes the Job property
		var deserializedItem = DeserializeJobQueueItem(jobData.XmlData, item);
		
		// Validate Job property is properly deserialized
		ValidateDeserializedJob(deserializedItem, item, jobData.XmlData);
		
		// Update the item with deserialized Job and preserve IDs
		item.Job = deserializedItem.Job;
		// Job's ids are set to the queue item's Id and JobSubmissionId, replacing whatever the XML
		// held.
		item.Job.Id = item.Id;
		item.Job.JobId = item.JobSubmissionId;
		
		// Preserve AsyncJobResponse from JobData
		if (!string.IsNullOrEmpty(jobData.AsyncJobResponse))
		{
			item.AsyncJobResponse = jobData.AsyncJobResponse;
		}
	}

	private JobData GetJobData(Guid jobId, IDbConnection connection)
	{
		// A new JobDataPersister is created per call and runs on the given connection.
		var dataPersister = new JobDataPersister(DbInfo);
		return dataPersister.GetByJobId(jobId, connection);
	}

	private JobQueueItem DeserializeJobQueueItem(string xmlData, JobQueueItem originalItem)
	{
		// Deserialize the entire JobQueueItem from XmlData, which includes the Job property
		var deserializedItem = ConvertXmlToClassObject(xmlData);
		
		// Preserve the Id and JobSubmissionId from the original item (database values take precedence)
		deserializedItem.Id = originalItem.Id;
		deserializedItem.JobSubmissionId = originalItem.JobSubmissionId;
		
		return deserializedItem;
	}

	private void ValidateDeserializedJob(JobQueueItem deserializedItem, JobQueueItem originalItem, string xmlData)
	{
		// Validate Job property is properly deserialized
		if (deserializedItem.Job == null)
		{
			throw new TransferException(
				$"Failed to deserialize Job property for JobQueueItem {originalItem.JobSubmissionId} (Id: {originalItem.Id}). " +
				$"The Job data may be corrupted or missing in XmlData. XmlData length: {xmlData?.Length ?? 0}.");
		}
	}

	/// <summary>
	/// Stores a serialized async response for a queue item: it reads the item's JobSubmissionId and
	/// upserts JobData with it in one transaction. A missing row, or an id that is neither a Guid
	/// nor a parsable string, throws CPException, and the catch rolls back before rethrowing.
	/// </summary>
	public void WriteAsyncProcessingResponse(long id, string serializedResponse)
	{
		var jobIdQuery = new SqlQuery("JobQueue");
		jobIdQuery.Select.AddColumn(JobQueueModel.JobSubmissionIdProperty);
		jobIdQuery.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.IdProperty), id, SqlBinaryOperatorType.Equal);
		var sql = GenerateSql(jobIdQuery);
		using var connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.WriteWait);
		// Uses the connection's own BeginTransaction rather than the provider wrapper used
		// elsewhere in this class.
		using var transaction = connection.BeginTransaction();
		
		try
		{
			using var cmd = Provider.CreateCommand(sql, connection);
			cmd.Transaction = transaction;
			var jobIdValue = Provider.ExecuteScalar(cmd);
			
			if (jobIdValue == null || jobIdValue == DBNull.Value)
			{
				throw new CPException($"JobQueueItem with Id {id} not found");
			}

			Guid jobSubmissionId;
			if (jobIdValue is Guid guidId)
			{
				jobSubmissionId = guidId;
			}
			else if (jobIdValue is string strId && Guid.TryParse(strId, out jobSubmissionId))
			{
			}
			else
			{
				throw new CPException($"Invalid JobId format for JobQueueItem with Id {id}");
			}

			// Update JobData with async response
			var jobData = new JobData
			{
				JobSubmissionId = jobSubmissionId,
				AsyncJobResponse = serializedResponse
			};

			var dataPersister = new JobDataPersister(DbInfo);
			dataPersister.SaveOrUpdate(jobData, connection, transaction);
			transaction.Commit();
		}
		catch
		{
			transaction.Rollback();
			throw;
		}
	}


	/// <summary>
	/// Returns the untaken item flagged for delayed execution with the oldest QueuedTime, limited
	/// to one row. JobGroup is selected, but the lightweight reader fills only Id and ParentId.
	/// </summary>
	public JobQueueItem GetOldestUnTakenJob()
	{
		var sqlQuery = new SqlQuery("JobQueue");
		sqlQuery.Select.AddColumn(JobQueueModel.IdProperty);
		sqlQuery.Select.AddColumn(JobQueueModel.JobGroupProperty);
		sqlQuery.Select.AddColumn(JobQueueModel.ParentIdProperty);
		sqlQuery.Where.AddBinaryExpression(JobQueueModel.TakenProperty, false, SqlBinaryOperatorType.Equal);
		sqlQuery.Where.AddBinaryExpression(JobQueueModel.IsMarkedForDelayedExecutionProperty, true, SqlBinaryOperatorType.Equal);
		sqlQuery.OrderBy.AddColumn(JobQueueModel.QueuedTimeProperty, desc: false);
		sqlQuery.Topn = new SqlTopn(1);

		var sql = GenerateSql(sqlQuery);
		var item = GetItems(sql, 1).FirstOrDefault();
		return item;
	}

	/// <summary>
	/// Sets IsMarkedForDelayedExecution for one Id through the provider's execution on DbInfo; an
	/// id with no row changes nothing.
	/// </summary>
	public void MarkAsDelayedExecution(long id)
	{
		var sqlQuery = new SqlUpdate("JobQueue");
		sqlQuery.AddSet(JobQueueModel.IsMarkedForDelayedExecutionProperty, true);
		sqlQuery.Where.AddBinaryExpression(JobQueueModel.IdProperty, id, SqlBinaryOperatorType.Equal);
		var sql = GenerateSql(sqlQuery);
		Provider.ExecuteNonQuery(sql, DbInfo);
	}

	/// <summary>
	/// Saves the row and then its JobData in the caller's transaction. The order matters: the row
	/// save gives the Id that is read back, and SaveJobData may look up JobSubmissionId by that Id.
	/// Already-wrapped persistence exceptions pass through unchanged, and other CPException errors
	/// are wrapped.
	/// </summary>
	public void Save(JobQueueItem obj, IDbConnection connection, IDbTransaction transaction)
	{
		try
		{
			obj.UpdatedBy = UserCode;

			var cpo = FillCPObjectWithPrimaryKey(obj, connection, transaction);

			PerformPreSave(cpo, obj, connection, transaction);

			CheckForEmptyOrLongNameInternal(cpo, obj);

			if (ShouldCheckForDuplicate)
			{
				CheckForDuplicate(obj, connection, transaction);
			}

			var persister = new DbPersister(DbInfo, connection, transaction);
			// After persister.Save the CPTopObject holds the stored Id and UpdateDtTm; a null
			// UpdateDtTm becomes default(DateTime) on the item.
			persister.Save(cpo);

			// Set audit fields from CPO back to object
			obj.Id = (long)cpo.GetValue(nameof(JobQueueModel.Id));
			obj.UpdateDtTm = cpo.GetValue(nameof(JobQueueModel.UpdateDtTm)) != null ? Convert.ToDateTime(cpo.GetValue(nameof(JobQueueModel.UpdateDtTm))) : default;

			SaveJobData(obj, connection, transaction);

			PerformPostSave(cpo, obj, connection, transaction);

			obj.IsDirty = false;
		}
		catch (CPObjectPersistenceException)
		{
			throw;
		}
		catch (CPException ex)
		{
			throw new CPObjectPersistenceException(ex.Message, ex);
		}
	}

	/// <summary>
	/// Writes the whole item, serialized to XML, into JobData keyed by JobSubmissionId, with a null
	/// AsyncJobResponse stored as an empty string. If the item has no id but a positive Id, the id
	/// is first read from its JobQueue row; if it is still empty, nothing is written.
	/// </summary>
	private void SaveJobData(JobQueueItem obj, IDbConnection connection, IDbTransaction transaction)
	{
		// If JobSubmissionId is empty but Id is set, try to retrieve it from JobQueue
		if (obj.JobSubmissionId == Guid.Empty && obj.Id > 0)
		{
			var getJobIdSql = new SqlQuery("JobQueue");
			getJobIdSql.Select.AddColumn(JobQueueModel.JobSubmissionIdProperty);
			getJobIdSql.Where.AddBinaryExpression(new SqlColumn(JobQueueModel.IdProperty), obj.Id, SqlBinaryOperatorType.Equal);
			var sql = GenerateSql(getJobIdSql);
			
			using var cmd = Provider.CreateCommand(sql, connection);
			cmd.Transaction = transaction;
			var jobIdValue = Provider.ExecuteScalar(cmd);
			
			if (jobIdValue != null && jobIdValue != DBNull.Value)
			{
				if (jobIdValue is Guid retrievedGuid)
				{
					obj.JobSubmissionId = retrievedGuid;
				}
				else if (jobIdValue is string retrievedStr && Guid.TryParse(retrievedStr, out var parsedGuid))
				{
					obj.JobSubmissionId = parsedGuid;
				}
			}
		}

		// Skip saving XmlData if JobSubmissionId is still empty
		if (obj.JobSubmissionId == Guid.Empty)
		{
			return;
		}

		var jobData = new JobData
		{
			JobSubmissionId = obj.JobSubmissionId,
			XmlData = ConvertClassObjectToXml(obj),
			AsyncJobResponse = obj.AsyncJobResponse ?? string.Empty
		};

		var dataPersister = new JobDataPersister(DbInfo);
		dataPersister.SaveOrUpdate(jobData, connection, transaction);
	}

	/// <summary>
	/// Builds the CPTopObject to save. A zero Id or IsNewRecord means insert: IsNew is set, and
	/// CreatedBy and CreateDtTm are stamped. Otherwise the stored row is loaded by primary key and
	/// reused, and a missing row throws CPObjectNotFoundException listing name=value pairs for the
	/// key. Basic properties and queue elements are set last on both paths.
	/// </summary>
	private CPTopObject FillCPObjectWithPrimaryKey(JobQueueItem obj, IDbConnection connection, IDbTransaction transaction)
	{
		var cpo = new CPTopObject(CPObjectName);

		// First, fill all properties with current values
		FillPersistableColumnValuesInternal(obj, cpo, true);

		// Determine if it's an insert or update by calling IsNewRecord property
		if (obj.Id == 0 || obj.IsNewRecord)
		{
			// New record - insert
			cpo.IsNew = true;

			// Set audit fields for insert
			if (obj.Id != 0)
			{
				cpo.SetValue(nameof(obj.Id), obj.Id);
			}

			cpo.SetValue(nameof(obj.CreatedBy), UserCode);
			obj.CreateDtTm = DateTime.Now;
			cpo.SetValue(nameof(obj.CreateDtTm), obj.CreateDtTm);
		}
		else
		{
			// Existing record - load and update
			var pk = BuildPrimaryKeyFromObject(obj);
			var persister = transaction == null
				? new DbPersister(DbInfo, connection)
				: new DbPersister(DbInfo, connection, transaction);

			// On this path cpo is replaced by the loaded row, so only values set after this point
			// reach it.
			cpo = persister.Load(pk);

			if (cpo == null)
			{
				var pkElements = GetPrimaryKeyElementNames();
				var pkValues = string.Join(", ", pkElements.Select(name => $"{name}={GetPrimaryKeyValue(obj, name)}"));
				throw new CPObjectNotFoundException(
					string.Format(Localizable.Messages.CannotSaveP0_RecordP1DoesNotExist.Text, CPObjectName, pkValues));
			}

			// Preserve original createdBy and set updatedBy
			cpo.SetValue(nameof(obj.CreatedBy), string.IsNullOrEmpty(obj.CreatedBy)
				? JaldaLinContext.Client.UserContext.UserLogin
				: obj.CreatedBy);

			// UpdatedBy is set again below to UserCode on both paths, and that later value is the
			// one saved.
			cpo.SetValue(nameof(obj.UpdatedBy), JaldaLinContext.Client.UserContext.UserLogin);
		}

		// Update basic properties
		cpo.SetValue(nameof(obj.Id), obj.Id);
		cpo.SetValue(nameof(obj.Name), obj.Name);
		cpo.SetValue(nameof(obj.Description), obj.Description);
		cpo.SetValue(nameof(obj.UpdatedBy), UserCode);
		// UpdateDtTm is written to the element's DBValue directly instead of through SetValue.
		cpo.Elements[nameof(obj.UpdateDtTm)].DBValue = obj.UpdateDtTm;

		// Fill custom elements
		FillCPObjectElements(cpo, obj, connection);

		return cpo;
	}
	
	/// <summary>
	/// Builds a composite primary key from the JobQueueItem object.
	/// </summary>
	private CPPrimaryKey BuildPrimaryKeyFromObject(JobQueueItem obj)
	{
		// Each primary key element of the meta object is read from the public property with the
		// same name; an element whose property is missing or null is left unset on the key.
		var pk = new CPPrimaryKey(Meta);
		var pkElementNames = GetPrimaryKeyElementNames();
		foreach (var pkElementName in pkElementNames)
		{
			var pkValue = GetPrimaryKeyValue(obj, pkElementName);
			if (pkValue != null)
			{
				pk.SetValue(pkElementName, pkValue);
			}
		}
		
		return pk;
	}
	/// <summary>
	/// Shared by all instances and keyed by meta name, so the primary key names for each meta
	/// object are computed once per process.
	/// </summary>
	private static readonly Dictionary<string, string[]> _primaryKeyElementNamesCache = new();
	private static readonly object _cacheLock = new();
	/// <summary>
	/// Gets all element names from the object's metadata that are defined as primary key elements.
	/// </summary>
	private string[] GetPrimaryKeyElementNames()
	{
		var metaName = Meta.Name;
		if (_primaryKeyElementNamesCache.TryGetValue(metaName, out var cached))
		{
			return cached;
		}

		// The lock is taken only on a miss; the second lookup keeps a thread that waited from
		// building the array again.
		lock (_cacheLock)
		{
			// Double-check after acquiring the lock
			if (_primaryKeyElementNamesCache.TryGetValue(metaName, out cached))
			{
				return cached;
			}

			var result = Meta.PrimaryKeyElements.Select(e => e.Name).ToArray();
			_primaryKeyElementNamesCache[metaName] = result;
			return result;
		}
	}

	/// <summary>
	/// Retrieves the value of a primary key element from the object using reflection.
	/// </summary>
	private object GetPrimaryKeyValue(JobQueueItem obj, string elementName)
	{
		// Looks only at public instance properties, inherited ones included; if no such property
		// exists, the result is null.
		var propInfo = obj.GetType().GetProperty(elementName,
			System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.FlattenHierarchy);
		return propInfo?.GetValue(obj);
	}

	private void FillPersistableColumnValuesInternal(JobQueueItem obj, CPTopObject cpo, bool toCpo)
	{
		var properties = obj.GetType().GetProperties(System.Reflection.BindingFlags.Public);
		foreach (var propInfo in properties)
		{
			SetPersistableColumnValue(propInfo, obj, cpo, toCpo);
		}
	}

	/// <summary>
	/// Copies only properties that carry PersistableColumnAttribute, inherited attributes included.
	/// Toward the CPTopObject, null values are skipped. Back to the item, null and DBNull are
	/// skipped, and other values are converted to the property type with Convert.ChangeType.
	/// </summary>
	private void SetPersistableColumnValue(System.Reflection.PropertyInfo propInfo, JobQueueItem obj, CPTopObject cpo, bool toCpo)
	{
		// Check if property has PersistableColumn attribute
		var attributes = propInfo.GetCustomAttributes(typeof(PersistableColumnAttribute), true);
		if (attributes.Length == 0)
		{
			return;
		}

		var persistableColumn = (PersistableColumnAttribute)attributes[0];

		if (toCpo)
		{
			// Object to CPO
			var value = propInfo.GetValue(obj);
			if (value != null)
			{
				cpo.SetValue(propInfo.Name, value);
			}
		}
		else
		{
			// CPO to Object
			var value = cpo.GetValue(propInfo.Name);
			if (value != null && value != DBNull.Value)
			{
				var convertedValue = Convert.ChangeType(value, propInfo.PropertyType);
				propInfo.SetValue(obj, convertedValue, null);
			}
		}
	}

	/// <summary>
	/// Rejects a null, empty or whitespace-only name, and a name longer than the Name element's
	/// MaxLength, e.g. 51 characters against a limit of 50.
	/// </summary>
	private void CheckForEmptyOrLongNameInternal(CPTopObject cpo, JobQueueItem obj)
	{
		if (string.IsNullOrEmpty(obj.Name) || string.IsNullOrEmpty(obj.Name.Trim()))
		{
			throw new CPObjectPersistenceException($"{ObjectName} name is required.");
		}

		var nameElement = cpo.Meta.Elements[nameof(obj.Name)];
		if (obj.Name.Length > nameElement.UDT.MaxLength)
		{
			throw new CPObjectPersistenceException($"{ObjectName} name exceeds the maximum length {nameElement.UDT.MaxLength}.");
		}
  }

	/// <summary>
	/// Works like DequeueChildBatch but uses the builder's batch SQL for items of any kind: one
	/// ReadCommitted transaction, the reader drained by ToList before commit, and rollback plus
	/// rethrow on failure.
	/// </summary>
	public IReadOnlyList<JobQueueItem> DequeueBatch(int currentBatchSize)
	{
		string sql = SqlBuilder.GetNextBatchSql(currentBatchSize);
		using IDbConnection connection = Host.CreateAndOpenConnection(usage: HostConnectionUsage.Dequeue);
		using IDbTransaction transaction = Provider.BeginTransaction(connection, trxName: "JobQueue", IsolationLevel.ReadCommitted);
		try
		{
			using IDbCommand command = Provider.CreateCommand(sql, connection);
			command.Transaction = transaction;
			var items = GetItemsFull(currentBatchSize, command).ToList();

			Provider.CommitTransaction(transaction, trxName: "JobQueue");
			return items;
		}
		catch
		{
			Provider.RollBackTransaction(transaction, trxName: "JobQueue");
			throw;
		}
	}
}
