using System;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using Newtonsoft.Json;
using Table = Selmerel.Core.Table;

namespace Selmerel.Transfer.Dataflow
{
	internal abstract class PreviewPipelineCreator
	{
		protected readonly DataflowDocument Document;

		protected readonly DataflowMonitoringInfo Info;

		protected readonly Job Job;

		protected string PreviewAction;

		protected DataflowDocument PreviewDocument;

		protected abstract IPreviewPipeline CreatePipeline(int maxRecordsToProcess, ObjectPath[] previewActionPathUsedAsSource);

		protected PreviewPipelineCreator(DataflowDocument document, string previewAction, Job job, DataflowMonitoringInfo info)
		{
			Document = document;
			PreviewAction = previewAction;
			Job = job;
			Info = info;
		}

		public IPreviewPipeline Create()
		{
			Job.ArchivePath = FilePath.ToServer(Job.Host, Job.ArchivePath);
			var previewType = Job.PreviewSettings.PreviewType;
			var maxRecordsToProcess = Job.PreviewSettings.MaxRecordsToProcess;
			var dependencyGraph = new DataflowDependencyGraph(new FlowDocumentContext(Document, "CreateStream"),TraceWriter.Null);
			dependencyGraph.ChainItems.ForEach(item => item.JobCancellationTokenSource = Job.CancellationTokenSource);
			var previewActionPathUsedAsSource = dependencyGraph.Dependencies[PreviewAction].PathsUsedAsSource.Keys.ToArray();
			
			PreviewDocument = Document.IsReadyForPreview 
				? Document
				: Document.BuildPreviewDocument(PreviewAction, previewType, false, Job?.PreviewSettings);

			if (FlowDocumentProcessors.Instance.AnyApplicable(PreviewDocument,DocumentEvents.Running,Job))
			{
				ApplyDocumentProcessors(previewType);
			}

			foreach (var action in PreviewDocument.Actions.Where(
			             item => item.IsOutsideInput
			             ))
			{
				action.IsOutsideInput = false; // at this point we are not computing dependencies
			}
			
			return CreatePipeline(maxRecordsToProcess, previewActionPathUsedAsSource);
		}

		private void ApplyDocumentProcessors(DataPreviewType previewType)
		{
			PreviewDocument = (DataflowDocument)FlowDocumentProcessors.Instance.Process(PreviewDocument, DocumentEvents.Running, Job,Info);
				
			PreviewAction = !PreviewDocument.Actions.Contains(PreviewAction) 
						? PreviewDocument.Actions[0].Name
						: GetResolvedPreviewActionName(PreviewDocument,PreviewAction);

			PreviewDocument = PreviewDocument.IsReadyForPreview 
				? PreviewDocument 
				: PreviewDocument.BuildPreviewDocument(PreviewAction, previewType,true,Job?.PreviewSettings);

			PreviewDocument.PreviewAction = PreviewDocument.Actions[PreviewAction];

			if (JaldaLinContext.IsDebug)
			{
				var path = JaldaLinContext.Paths.TestData;
				if (!FilePath.DirectoryExists(path))
				{
					FilePath.CreateDirectory(path);
				}
				PreviewDocument.Save(FilePath.Combine(JaldaLinContext.Paths.TestData, "subflowResolved.df"));
			}
		}

		private static string GetResolvedPreviewActionName(DataflowDocument document,string actionName)
		{
			var action = document.Actions[actionName];
			if (action.IsSubflow)
			{
				return
					action.Name 
				    +"$$"
				    +(document.PreviewType == DataPreviewType.Source
					    ? action.InboundMeta.GetReferencedAt(0).Name
					    : action.OutboundMeta.GetReferencedAt(0).Name);
			}
			return action.Name;
		}

		public static IPreviewPipeline Create(DataflowDocument document, string previewAction, Job job, DataflowMonitoringInfo info)
		{
			return new BatchPreviewPipelineCreator(document, previewAction, job,info).Create();
		}
	}

	internal class BatchPreviewPipelineCreator : PreviewPipelineCreator
	{
		public BatchPreviewPipelineCreator(DataflowDocument document, string previewAction, Job job, DataflowMonitoringInfo info) : base(
			document, previewAction, job, info)
		{
		}

		protected override IPreviewPipeline CreatePipeline(int maxRecordsToProcess, ObjectPath[] previewActionPathUsedAsSource)
		{
			return new DataflowPipelineServerPreview(PreviewDocument, PreviewAction, maxRecordsToProcess, Job,
					previewActionPathUsedAsSource)
			{
				MonitoringInfo = Info
			};
		}
		
	}
	internal class PreviewRecordJsonWriter : Processor
	{
		private readonly string FilePath;

		private readonly BlockingCollection<IDataObject> RecordBuffer = new (200);

		private CancellationTokenSource CancelToken;

		private JsonTextWriter JsonWriter;

		private JsonSerializer Serializer;

		private StreamWriter StreamWriter;

		public PreviewRecordJsonWriter(string filePath)
		{
			FilePath = filePath;
		}

		public AObject Data { get; private set; }

		protected override void OnInitialize()
		{
			base.OnInitialize();

			CancelToken = JaldaLinContext.CreateTaskTokenSource();
			StreamWriter = new StreamWriter(new FileStream(FilePath, FileMode.Create, FileAccess.Write), System.Text.Encoding.UTF8);
			JsonWriter = new JsonTextWriter(StreamWriter);
			Serializer = new JsonSerializer();
		}

		public void Add(IDataObject obj)
		{
			try
			{
				RecordBuffer.Add(obj);
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception exception)
			{
				RaiseUnhandledException(exception);
			}
		}

		protected override void OnStart()
		{
			Task.Factory.StartNew(StartWriting, CancelToken.Token);
		}

		private void StartWriting()
		{
			try
			{
				foreach (var writeItem in RecordBuffer.GetConsumingEnumerable(CancelToken.Token))
				{
					WriteRecord(writeItem);
				}
			}
			catch (OperationCanceledException)
			{
			}
			catch (Exception exception)
			{
				RaiseUnhandledException(exception);
			}
		}

		private void WriteRecord(IDataObject item)
		{
			if (Data.Types.Count == 0)
			{
				item.Meta.ToAType(Data);
			}

			Serializer.Serialize(JsonWriter, item.ToDataRow());
		}

		protected override void OnClose()
		{
			RecordBuffer.CompleteAdding();

			JsonWriter?.Close();
			StreamWriter?.Close();
			base.OnClose();
		}

		protected override void OnTerminate()
		{
			CancelToken?.Cancel();
			Close();
			base.OnTerminate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
			base.Dispose(disposing);
		}
	}

	public class PreviewRecordJsonReader : Processor
	{
		private readonly int Count;

		private readonly string FilePath;

		private readonly AType Schema;

		private JsonTextReader JsonReader;

		private JsonSerializer Serializer;

		private StreamReader StreamReader;

		public PreviewRecordJsonReader(string filePath, AType schema, int count)
		{
			FilePath = filePath;
			Schema = schema;
			Count = count;
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();

			StreamReader = new StreamReader(FilePath, System.Text.Encoding.UTF8);
			JsonReader = new JsonTextReader(StreamReader);
			Serializer = new JsonSerializer();
		}

		protected override void OnClose()
		{
			JsonReader?.Close();
			StreamReader?.Close();
			base.OnClose();
		}

		protected override void OnTerminate()
		{
			Close();
			base.OnTerminate();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Close();
			}
			base.Dispose(disposing);
		}
	}

	internal abstract class PreviewRecordPersisterDatabase : Processor
	{
		protected readonly IDbProvider Provider;

		protected readonly DatabaseInfo DbInfo;

		protected PreviewRecordPersisterDatabase(DatabaseInfo dbInfo)
		{
			DbInfo = dbInfo;
			Provider = DbInfo.GetProvider();
		}

		protected ADataRow ProcessRecord(byte[] data, IMetaObject previewMeta)
		{
			using var stream = new MemoryStream(data);
			using var reader = new BinaryReader(stream, ArraySerializer.DefaultEncoding);
			var record = new RecordObject(reader) { Meta = previewMeta };
			return record.ToDataRow();
		}
	}

	internal abstract class PreviewRecordReaderBase : PreviewRecordPersisterDatabase
	{
		public abstract IEnumerable<PreviewRecord> Read(int startIndex, int maxCount);
		public abstract void DisposePreviewData();

		protected PreviewRecordReaderBase(DatabaseInfo dbInfo) : base(dbInfo) { }
	}
	internal class PreviewRecordReaderDatabase : PreviewRecordReaderBase
	{
		private readonly long _jobId;

		public PreviewRecordReaderDatabase(DatabaseInfo dbInfo, long jobId) : base(dbInfo)
		{
			_jobId = jobId;
		}

		public override IEnumerable<PreviewRecord> Read(int startIndex, int maxCount)
		{
			var persister = new DbPersisterWithParams<PersistedPreviewRecord>(DbInfo, false, false, true);
			var whereClauseString = BuildWhereClauseString();
			var filter = new PersistedPreviewRecordFilter
			{
				WhereClause = whereClauseString,
				StartAt = startIndex,
				MaxItems = maxCount,
				PreviewJobId = _jobId
			};

			using var connection = DbInfo.CreateAndOpenConnection();
			var records = persister.Query(filter, connection);
			
			return records.Select((pr, i) =>
			{
				var previewMeta = XmlConverter.XmlToClassObject(pr.Meta, typeof(MetaObject)) as MetaObject;
				return new PreviewRecord
				{
					Index = startIndex + i + 1,
					Data = ProcessRecord(Convert.FromBase64String(pr.Record), previewMeta),
					HasError = pr.HasError,
					Meta = previewMeta
				};
			});
		}

		private string BuildWhereClauseString()
		{
			var whereClause = BuildWhereClause();
			var codeGenerator = DbInfo.GetProvider().CreateSqlCodeGenerator(whereClause);
			var whereClauseString = codeGenerator.GenerateSql();
			return whereClauseString;
		}

		private SqlBinaryOperator BuildWhereClause()
		{
			var condition = new SqlBinaryOperator(new SqlColumn(nameof(PersistedPreviewRecord.PreviewJobId)),
				new SqlConstant(_jobId),SqlBinaryOperatorType.Equal);
			return condition;
		}

		public override void DisposePreviewData()
		{
			var persister = new DbPersisterWithParams<PersistedPreviewRecord>(DbInfo, false, false, true);
			var sqlWhere = new SqlWhere
			{
				Expression = BuildWhereClause()
			};
			using var connection = DbInfo.CreateAndOpenConnection();
			persister.Delete(sqlWhere,connection);
		}
	}

	internal class PreviewRecordReaderSqlite : PreviewRecordReaderBase
	{
		private readonly IMetaObject PreviewMeta;

		public PreviewRecordReaderSqlite(string filePath, IMetaObject previewMeta) : base(
			new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = filePath })
		{
			PreviewMeta = previewMeta;
		}

		public override IEnumerable<PreviewRecord> Read(int startIndex, int maxCount)
		{
			if (maxCount == 0) maxCount = int.MaxValue;
			
			var selectCommand = $"SELECT rowid, Data FROM PreviewData WHERE rowid > {startIndex} LIMIT {maxCount + 1}";
			using var connection = DbInfo.CreateAndOpenConnection();
			using var command = Provider.CreateCommand(selectCommand, connection, (IDbTransaction)null);
			command.CommandTimeout = DbInfo.CommandTimeOut;
			
			using var reader = Provider.ExecuteReader(command);
			while (reader.Read())
			{
				var item = new PreviewRecord
				{
					Index = reader.GetInt32Safe(0),
					Data = ProcessRecord((byte[])reader[1], PreviewMeta),
					Meta = (MetaObject)PreviewMeta
				};
				yield return item;
			}
		}

		public override void DisposePreviewData()
		{
			try
			{
				// dispose preview data
				if (!string.IsNullOrWhiteSpace(DbInfo.FilePath) &&
					FilePath.FileExists(DbInfo.FilePath))
				{
					FilePath.DeleteFile(DbInfo.FilePath);
				}
			}
			catch (Exception e)
			{
				RaiseUnhandledException(e);
			}
		}
	}

	internal abstract class PreviewRecordWriterBase : PreviewRecordPersisterDatabase
	{
		public abstract void Add(RecordObject record);

		protected PreviewRecordWriterBase(DatabaseInfo dbInfo) : base(dbInfo)
		{
		}
	}

	internal class PreviewRecordWriterDatabase: PreviewRecordWriterBase
	{
		private IDbConnection _connection;
		private IDbTransaction _transaction;
		private readonly long Id;
		private readonly List<PersistedPreviewRecord> _recordBuffer = new();
		private readonly object _locker = new();
		private const int BATCH_SIZE = 1000;
		private string _metaString;
		private volatile bool _isClosed;

		public PreviewRecordWriterDatabase(DatabaseInfo dbInfo, long id) : base(dbInfo)
		{
			Id = id;		
		}

		public override void Add(RecordObject record)
		{
			lock (_locker)
			{
				if (_isClosed)
				{
#if DEBUG
					System.Diagnostics.Debug.WriteLine("Database Preview Record writer: Trying to write on a closed connection.");
#endif
					return;
				}
				try
				{
					string metaString;
					if (_metaString == null)
					{
						var meta = MetaObjectBuilder.Build(record.Meta, null, true);
						metaString = XmlConverter.ClassObjectToXml(meta);
						_metaString = metaString;
					}
					else
					{
						metaString = _metaString;
					}
					using var stream = new MemoryStream();
					var writer = new BinaryWriter(stream);
					record.WriteData(writer);
					var bytes = stream.ToArray();
					_recordBuffer.Add(new PersistedPreviewRecord
					{
						Record = Convert.ToBase64String(bytes),
						PreviewJobId = Id,
						Name = Id.ToString(),
						Meta = metaString,
						HasError = record.HasErrors
					});
					if (_recordBuffer.Count >= BATCH_SIZE)
					{
						FlushBuffer();
					}
				}
				catch (Exception e)
				{
					RaiseUnhandledException(e);
				}
			}
		}

		private void FlushBuffer()
		{
			if (_recordBuffer.Count == 0)
				return;
			var persister = new DbPersisterWithParams<PersistedPreviewRecord>(DbInfo, false, false, true);
			persister.Insert(_recordBuffer,_connection,_transaction);
			_recordBuffer.Clear();
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_connection = DbInfo.CreateAndOpenConnection();
			_transaction = Provider.BeginTransaction(_connection, "PreviewWriter", IsolationLevel.Unspecified);
		}

		protected override void OnClose()
		{
			lock (_locker)
			{
				_isClosed = true;
				FlushBuffer();
				try
				{
					_transaction?.Commit();
				}
				finally
				{
					_connection?.Close();
				}
				
			}

			base.OnClose();
		}
	}

	internal class PreviewRecordWriterSqlite : PreviewRecordWriterBase
	{
		public const string InsertStr = "INSERT INTO PreviewData (Data) VALUES (:1)";

		private readonly IDbConnection Connection;
		private readonly IDbCommand InsertCommand;
		private readonly IDbTransaction Transaction;

		private readonly object _Locker = new();

		private SqliteDbProvider SqliteDbProvider => (SqliteDbProvider)Provider;

		public PreviewRecordWriterSqlite(string filePath) : base(
			new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = filePath })
		{
			InsertCommand = Provider.CreateCommand(InsertStr);
			var parameter = Provider.CreateParameter(":1", CoreDbType.Blob);
			InsertCommand.Parameters.Add(parameter);

			CreateDatabase(filePath);

			Connection = DbInfo.CreateAndOpenConnection();
			Transaction = Provider.BeginTransaction(Connection, "PreviewWriter", IsolationLevel.Unspecified);

			InsertCommand.Connection = Connection;
			InsertCommand.Transaction = Transaction;
		}

		public override void Add(RecordObject record)
		{
			using var stream = new MemoryStream();
			using var writer = new BinaryWriter(stream, ArraySerializer.DefaultEncoding);
			record.WriteData(writer);
			writer.Flush();

			SaveRecord(stream.ToArray());
		}

		private void SaveRecord(byte[] bytes)
		{
			lock (_Locker)
			{
				try
				{
					Provider.SetParameterValue(InsertCommand, 0, bytes);
					Provider.ExecuteNonQuery(InsertCommand);
				}
				catch (ObjectDisposedException) { }
				catch (Exception e)
				{
					RaiseUnhandledException(e);
				}
			}
		}

		private void CreateDatabase(string filePath)
		{
			// create the preview database
			try
			{
				if (FilePath.FileExists(filePath))
				{
					FilePath.DeleteFile(filePath);
				}

				SqliteDbProvider.CreateDatabase(filePath, null, false);

				// enable write-ahead logging
				RunScript(new[] { "PRAGMA journal_mode=WAL" });

				// create the table
				var dataTable = CreateTable();

				// drop the table if it exists
				string dropTableCommand = SqliteDbProvider.GetDropTableScript(dataTable);

				RunScript(new[] { dropTableCommand });

				// create the new table
				var createTableCommand = SqliteDbProvider.GetCreateTableScript(dataTable, false);

				RunScript(createTableCommand);
			}
			catch (Exception e)
			{
				var errorText =
					Selmerel.Localization.Localizable.Messages.ErrorCreatingSqliteDatabaseP0ForPreview_P1.FormatText(filePath, e.Message);
				throw new TransferException(errorText, e);
			}
		}

		private Table CreateTable()
		{
			var table = new Table {Name = "PreviewData"};
			table.AddColumn("Data", DataType.ByteArray);
			return table;
		}

		protected void RunScript(IEnumerable<string> script)
		{
			// run the script
			foreach (var line in script)
			{
				if (!string.IsNullOrWhiteSpace(line))
				{
					Provider.ExecuteNonQuery(line,DbInfo);
				}
			}
		}

		protected override void OnClose()
		{
			InsertCommand?.Dispose();
			Transaction?.Commit();
			Connection?.Close();
			base.OnClose();
		}
	}
}
