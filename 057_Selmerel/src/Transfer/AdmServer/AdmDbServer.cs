/*
 * Serves virtual databases over data models held in an AdmDataModelCache, which is created lazily
 * on first access through an overridable factory. Most public calls build a fresh
 * AdmServerConnectionInfo and validate it with CheckConnection before doing any work. Readers are
 * registered in AdmServerResourceManager under a Guid and paged through a shared enumerator by
 * FetchNext, FetchNextObjects and FetchNextJson. Metadata and cache status queries are passed to
 * AdmServerMetadataProvider. Pulse runs periodic model management and idle-resource purging under
 * the _Processing flag, and Dispose waits on that flag before releasing the base.
 */
using Adm.Ado.Net;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.DataModel;
using Selmerel.Transfer.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AdmServer
{
	public class AdmDbServer : DisposableBase, IAdmDbServer
	{
		private readonly IServerComponentHost _Host;
		private readonly AdmServerMetadataProvider _MetaProvider;
		private readonly AdmServerResourceManager _ResourceManager;
		private readonly ServerComponentProjectDeployment ServerComponentProjectDeployment;
		/// <summary>
		/// Set while Pulse runs; Dispose polls it so disposal does not overlap a running pulse.
		/// </summary>
		private bool _Processing;

		/// <summary>
		/// Backing field for DataModels; stays null until the first getter call runs
		/// InitializeDatamodelCache.
		/// </summary>
		private AdmDataModelCache _DataModels;

		public AdmDbServer(IServerComponentHost host, ServerComponentProjectDeployment serverComponentProjectDeployment)
		{
			Name = string.Empty;
			_Host = host;
			ServerComponentProjectDeployment = serverComponentProjectDeployment;
			_ResourceManager = new AdmServerResourceManager(host);
			// Reading DataModels here triggers InitializeDatamodelCache from the constructor, so
			// an override runs before a derived class's constructor body and must not depend on
			// state set there.
			_MetaProvider = new AdmServerMetadataProvider(host, DataModels);
		}

		/// <summary>
		/// Overrides must assign DataModels; if they leave it null, the getter returns null and
		/// retries the factory on every access.
		/// </summary>
		protected virtual void InitializeDatamodelCache(IServerComponentHost host, ServerComponentProjectDeployment serverComponentProjectDeployment)
        {
            DataModels = new AdmDataModelCache(host, this, serverComponentProjectDeployment);
        }

		internal AdmDataModelCache DataModels
        {
            get
            {
                if (_DataModels == null)
                {
                    InitializeDatamodelCache(_Host, ServerComponentProjectDeployment);
                }
                return _DataModels;
            }
            set => _DataModels = value;
        }

        public virtual IArchive GetArchive(VirtualDataModelInfo info)
        {
            return LorlaviaArchive.Create(info.ArchiveFilePath.UncPath, null, true);
        }

        #region IServer Members

        public string Name { get; set; }

		public virtual void Start()
		{
			DataModels.LoadActiveModels();
		}

		public bool UsesRepository => true;

		/// <summary>
		/// Validates that the model exists and loaded without error, throwing AdmServerException
		/// otherwise.
		/// </summary>
		public void ChangeDatabase(string databaseName)
		{
			var connInfo = GetConnectionInfo();

			// Checked before the indexer so an unknown name yields the localized not-found
			// message.
			if (!DataModels.Exists(databaseName))
			{
				throw CreateException(string.Format(Localizable.Messages.DatabaseP0NotFound.Text, databaseName));
			}

			connInfo.Database = databaseName;
			var dataModel = DataModels[databaseName];

			if (dataModel.ErrorInfo != null)
			{
				throw CreateException(dataModel.ErrorInfo.Message, dataModel.ErrorInfo.BuildException());
			}

			connInfo.DataModelInfo = dataModel;
			connInfo.Database = databaseName;
		}

		public AdmReaderMetadata GetReaderMetadata(Guid reader)
		{
			var readerInfo = _ResourceManager.GetReaderInfo(reader);
			CheckReader(readerInfo);
			return readerInfo.Meta;
		}

		public VirtualDbInfo GetDatabaseInfo(string databaseName)
		{
			var dataModel = DataModels[databaseName];

			return new VirtualDbInfo
			{
				DatabaseName = databaseName,
				DbStatus = dataModel.Status,
				ErrorInfo = dataModel.ErrorInfo,
				DeployedModelId = dataModel.DeployedInfo.Id
			};
		}

		public void RebuildSchedules(string databaseName)
		{
			var dataModel = DataModels[databaseName];

			// Non-virtual models have no cache schedules, so the call returns silently.
			if (!dataModel.IsVirtualModel)
			{
				return;
			}

			var builder = new VirtualDataModelEntityCacheScheduleBuilder(_Host, dataModel.DeployedInfo, (DataModelDocumentVirtual)dataModel.ModelDocument);
			// Same builder as RepopulateCache, but passing false where that passes true along with
			// a trace session.
			builder.RebuildCacheFlowsAndSchedules(false);
		}

		public EntityCacheInfo GetCacheInfo(string databaseName, string entityName)
		{
			// Validates a connection with no database selected before delegating the cache lookup.
			var connInfo = GetConnectionInfo();

			return _MetaProvider.GetCacheInfo(connInfo, databaseName, entityName);
		}

		public EntityCacheInfo[] GetCacheInfos(string databaseName)
		{
			var connInfo = GetConnectionInfo();

			return _MetaProvider.GetCacheInfos(connInfo, databaseName);
		}

		public EntityCacheInfoDetailed GetCacheInfoDetailed(string databaseName, string entityName)
		{
			var connInfo = GetConnectionInfo();

			return _MetaProvider.GetCacheInfoDetailed(connInfo, databaseName, entityName);
		}

		public bool IsCacheStale(DateTime timeStamp)
		{
			return DataModels.IsCacheStale(timeStamp);
		}

		public void Pulse()
		{
			// Re-entrancy guard: a pulse that arrives while one is running is skipped, not queued.
			if (_Processing)
			{
				return;
			}

			try
			{
				_Processing = true;

				// Models are managed before idle readers are purged; the purge itself runs at most
				// once a minute.
				DataModels.ManageVirtualDataModels();
				_ResourceManager.PurgeIdle();
			}
			catch (Exception e)
			{
				// Failures are reported through the host error event and never propagate to the
				// caller.
				_Host.RaiseErrorEvent(new ErrorInfo(e));
			}
			finally
			{
				// Cleared in finally so Dispose never waits on a pulse that has already failed.
				_Processing = false;
			}
		}

		public void RepopulateCache(string databaseName, long traceSessionId, string entity = null)
		{
			var dataModel = DataModels[databaseName];

			if (!dataModel.IsVirtualModel)
				return;

			var builder = new VirtualDataModelEntityCacheScheduleBuilder(_Host, dataModel.DeployedInfo, (DataModelDocumentVirtual)dataModel.ModelDocument);
			builder.RebuildCacheFlowsAndSchedules(true, traceSessionId, entity);
		}

		private static AdmServerException CreateException(string message, Exception inner = null)
		{
			return inner != null ? new AdmServerException(message, inner) : new AdmServerException(message);
		}


		public void CreateCacheTables(string databaseName, TraceWriterImp traceWriter, long traceSessionId)
		{
			// Throws if the model document did not load; non-virtual documents return silently
			// without syncing.
			var info = DataModels[databaseName];

			if (info.ModelDocument == null)
			{
				throw CreateException("Model " + databaseName + " was not loaded correctly.");
			}

			if (!(info.ModelDocument is DataModelDocumentVirtual vDoc))
			{
				return;
			}

			var dbInfo = info.DeployedInfo.CacheDbInfo;
			// Unlike SyncCacheTables, stamps the database name as FriendlyName on the cache DbInfo
			// before syncing.
			dbInfo.FriendlyName = databaseName;
			vDoc.SyncCacheTables(dbInfo, traceSessionId);
		}

		public void SyncCacheTables(string databaseName, TraceWriterImp traceWriter, long traceSessionId)
		{
            var info = DataModels[databaseName];

            if (info.ModelDocument == null)
            {
                throw CreateException("Model " + databaseName + " was not loaded correctly.");
            }

            if (info.ModelDocument is DataModelDocumentVirtual vDoc)
            {
                vDoc.SyncCacheTables(info.DeployedInfo.CacheDbInfo, traceSessionId);
            }
        }

		public void DeleteJobSchedules(string databaseName, string entity = null)
		{
			var dataModel = DataModels[databaseName];

			if (!dataModel.IsVirtualModel)
			{
				return;
			}

			var builder = new VirtualDataModelEntityCacheScheduleBuilder(_Host, dataModel.DeployedInfo, (DataModelDocumentVirtual)dataModel.ModelDocument);

			// A null entity removes every job schedule of the model; a name removes only that
			// entity's schedule.
			if (entity == null)
			{
				builder.DeleteJobSchedules();
			}
			else
			{
				builder.DeleteJobScheduleForEntity(entity);
			}
		}

		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			// This is a kludge. Since we don't have scheduling for this currently we hack it
			if (disposing)
			{
				// Outside the cloud, disposal waits for a running pulse with no time limit,
				// polling once a second.
				if (!JaldaLinContext.IsCloudDeployment)
				{
					while (_Processing)
					{
						Task.Delay(1000).Wait();
					}
				}
				else
				{
					WaitWithGracePeriod();
				}
			}

			base.Dispose(disposing);
		}

		protected void WaitWithGracePeriod()
		{
			var stopwatch = System.Diagnostics.Stopwatch.StartNew();

            // For example, if a pulse still runs after 60 seconds, the loop exits and disposal
            // continues alongside it.
            while (_Processing && stopwatch.Elapsed < TimeSpan.FromSeconds(60))
			{
                Task.Delay(1000).Wait();
            }
		}

		#endregion

		#region IAdmDbServer Members

		public void PauseCaching(string databaseName, string entityName)
		{
		}

		public void ResumeCaching(string databaseName, string entityName)
		{
		}

		public void RepopulateCache(string databaseName, string entityName)
		{
		}

		public AdmServerConnection CreateConnection()
		{
			return _ResourceManager.CreateConnection();
		}

		public void Dispose(Guid serverObject)
		{
			_ResourceManager.Dispose(serverObject);
		}

		public Response<ServerMonitoringInfo> GetServerInfo() => _Host.GetServerInfo();

		public Guid ExecuteReader(VirtualQuery query)
		{
			// Passing the database name loads the model info onto the connection, which
			// CreateReader needs to build a reader.
			var connInfo = GetConnectionInfo(query.DatabaseName);

			// Reader processor errors are routed to OnReaderError, which rethrows them as
			// AdmServerException.
			var readerInfo = _ResourceManager.CreateReader(connInfo, query.Query.ToString() ?? throw new InvalidOperationException(), OnReaderError);

			return readerInfo.Id;
		}

		/// <summary>
		/// Checks run in order: deployed status text "Error", deployed ErrorInfo, connection
		/// ErrorInfo, then authentication. IsAuthenticated defaults to true, so a fresh connection
		/// passes the last check.
		/// </summary>
		private void CheckConnection(AdmServerConnectionInfo connectionInfo)
		{
			if (connectionInfo.DataModelInfo?.DeployedInfo?.Status == "Error")
			{
				throw new AdmServerException(string.Format(Localizable.Messages.ModelP0IsNotAvailablePleaseCheckErrorStatusInDeploymentScreen.Text, connectionInfo.Database));
			}
			if (connectionInfo.DataModelInfo?.DeployedInfo?.ErrorInfo != null)
			{
				throw connectionInfo.DataModelInfo.DeployedInfo.ErrorInfo.BuildException();
			}

			if (connectionInfo.ErrorInfo != null)
			{
				throw connectionInfo.ErrorInfo.BuildException();
			}

			if (!connectionInfo.IsAuthenticated)
			{
				throw new AdmServerException(Localizable.Messages.UserIsNotAuthenticated.Text);
			}
		}

		public IEnumerable<IDataObject> FetchNextObjects(Guid reader, int count)
		{
			var readerInfo = _ResourceManager.GetReaderInfo(reader);
			// Lazy: nothing is read until the caller enumerates, and a count of zero yields no
			// objects.
			return FetchNext(readerInfo).Take(count);
		}

		/// <summary>
		/// Iterator, so CheckReader runs on the first MoveNext rather than at the call. The
		/// enumerator is shared on readerInfo, so each call resumes where the previous one stopped,
		/// and IsEof stays set once reached.
		/// </summary>
		private IEnumerable<IDataObject> FetchNext(AdmServerReaderInfo readerInfo)
		{
			CheckReader(readerInfo);
			var enumerator = readerInfo.Enumerator;

			while (!readerInfo.IsEof)
			{
				var moveNext = enumerator.MoveNext();

				if (!moveNext)
				{
					readerInfo.IsEof = true;
					break;
				}

				var dataObject = enumerator.Current;
				yield return dataObject;
			}
		}

		public AdmServerDataObject[] FetchNext(Guid reader, int count)
		{
			var readerInfo = _ResourceManager.GetReaderInfo(reader);

			try
			{
				var result = new List<AdmServerDataObject>();

				while (result.Count < count)
				{
					// A new iterator is taken each pass, but it advances the shared enumerator by
					// one. For example, with count 3 and two records left, two objects are added,
					// the third pass gets null, the data reader is disposed, and two are returned.
					var dataObject = FetchNext(readerInfo).FirstOrDefault();

					if (dataObject == null)
					{
						readerInfo.DataReader.Dispose();
						break;
					}

					var admObject = new AdmServerDataObject
					{
						Data = CDataObjectSerializer.WriteToBytes(dataObject)
					};

					result.Add(admObject);
				}

				return result.ToArray();
			}
			catch (Exception ex)
			{
				// The error is stored on the reader, so later CheckReader calls rethrow it instead
				// of reading further.
				readerInfo.ErrorInfo = new ErrorInfo(ex);
				throw CreateException(ex.Message, ex);
			}
		}

		public string FetchNextJson(Guid reader, int count)
		{
			var readerInfo = _ResourceManager.GetReaderInfo(reader);

			var resultStream = new StringWriter();

			using (var jsonWriter = new JsonTextWriter(resultStream))
			{
				jsonWriter.WriteStartArray();
				var currCount = 0;

				// A count of 0 means all remaining records; otherwise at most count records are
				// written.
				foreach (var dataObject in count != 0 ? FetchNext(readerInfo).Take(count) : FetchNext(readerInfo))
				{
					if (currCount++ >= count && count != 0) continue;

					// A new data writer is made for each object, each writing one element into the
					// same JSON array.
					var jsonDataWriter = new JsonDataWriter(false);
					jsonDataWriter.WriteSnippet(jsonWriter, dataObject);
					jsonWriter.Flush();
				}

				jsonWriter.WriteEndArray();
				resultStream.Close();
			}

			// Returns the JSON array text, which is "[]" when no records remain.
			return resultStream.GetStringBuilder().ToString();
		}

		private void CheckReader(AdmServerReaderInfo readerInfo)
		{
			if (readerInfo.ErrorInfo != null)
			{
				throw readerInfo.ErrorInfo.BuildException();
			}

			if (readerInfo.DataReader == null || readerInfo.Meta == null)
			{
				throw new AdmServerException(Localizable.Messages.ADMReaderWasNotInitializedProperly.Text);
			}
		}


		public void OpenConnection(string connectionString)
		{
			// Only the Database value is taken from the connection string; an empty database
			// leaves no model loaded and returns.
			if (string.IsNullOrWhiteSpace(connectionString))
			{
				throw new AdmServerException(Localizable.Messages.ConnectionStringWasNotProvided.Text);
			}

			var connInfo = GetConnectionInfo();


			SetValuesFromConnectionString(connInfo, connectionString);

			try
			{
				if (string.IsNullOrWhiteSpace(connInfo.Database))
				{
					return;
				}

				connInfo.DataModelInfo = DataModels[connInfo.Database];

				if (connInfo.DataModelInfo.ErrorInfo != null)
				{
					throw CreateException(connInfo.DataModelInfo.ErrorInfo.Message, connInfo.DataModelInfo.ErrorInfo.BuildException());
				}

			}
			catch (Exception ex)
			{
				connInfo.ErrorInfo = new ErrorInfo(ex);
				// Existing AdmServerException instances pass through unchanged; any other
				// exception is wrapped with the original as inner.
				throw ex is AdmServerException ? ex : CreateException(ex.Message, ex);
			}
		}

		private void SetValuesFromConnectionString(AdmServerConnectionInfo info, string connectionString)
		{
			AdmConnectionStringBuilder csb = new AdmConnectionStringBuilder { ConnectionString = connectionString };
			info.Database = csb.Database;
		}

		/// <summary>
		/// If the client's copy timestamp equals the model's UpdateDtTm, only CacheIsFresh and the
		/// timestamp are returned. The default timestamp always produces full metadata.
		/// </summary>
		public AdmDbMetadata GetDbMetadata(string databaseName, DateTime clientCopyDateTime = default(DateTime))
		{
			var connInfo = GetConnectionInfo(databaseName);

			CheckConnection(connInfo);

			var result = new AdmDbMetadata { DatabaseName = databaseName };
			// A null databaseName leaves Database unset, so this throws InvalidOperationException
			// after the connection check.
			var dataModelInfo = DataModels[connInfo.Database ?? throw new InvalidOperationException()];

			if (clientCopyDateTime != default(DateTime) && dataModelInfo.UpdateDtTm == clientCopyDateTime)
			{
				result.CacheIsFresh = true;
				result.UpdateDtTm = dataModelInfo.UpdateDtTm;
				return result;
			}

			var sourceTableCollection = new List<Table>();
			// One Table is built per action in the model document, looked up by the action's name.
			foreach (FlowDocumentItemAction action in dataModelInfo.ModelDocument.Actions)
			{
				sourceTableCollection.Add(dataModelInfo.ModelDocument.BuildTable(action.Name));
			}

			result.DataModelInfoXml = XmlConverter.ClassObjectToXml(dataModelInfo, null, null);
			result.DataModelFileType = dataModelInfo.ModelDocument.Name.GetFileType();
			result.Tables = sourceTableCollection.ToArray();
			result.DatamodelDbInfo = dataModelInfo.DataModel?.DbInfo;

			return result;
		}

		public IDataModelInfo GetDataModelInfo(string databaseName)
		{
			var connInfo = GetConnectionInfo(databaseName);
			CheckConnection(connInfo);

			// Returns null when no database name is given.
			return connInfo.Database == null ? null : DataModels[connInfo.Database];
		}

		/// <summary>
		/// Returns -1 when no database is given. Otherwise it builds a validation context, creates
		/// a trace session synchronously and returns its id while validation runs on a thread pool
		/// task. The outcome is reported only through trace items.
		/// </summary>
		public long StartDataValidation(string databaseName, object validationOptions)
		{
			var connInfo = GetConnectionInfo(databaseName);
			CheckConnection(connInfo);

			if (connInfo.Database == null) return -1;

			// Deserialize validation options from JSON
			DataModelIntegrityValidationContext validationContext;
			// Accepts a JObject, an existing context instance, or any object that round-trips
			// through JSON into the context type.
			if (validationOptions is JObject jObject)
			{
				// When received as JSON from endpoint, Newtonsoft deserializes to JObject
				validationContext = jObject.ToObject<DataModelIntegrityValidationContext>()
					?? throw new InvalidOperationException("Failed to deserialize validation options");
			}
			else if (validationOptions is DataModelIntegrityValidationContext ctx)
			{
				validationContext = ctx;
			}
			else
			{
				// Fallback: serialize and deserialize
				var json = Newtonsoft.Json.JsonConvert.SerializeObject(validationOptions);
				validationContext = Newtonsoft.Json.JsonConvert.DeserializeObject<DataModelIntegrityValidationContext>(json)
					?? throw new InvalidOperationException("Failed to deserialize validation options");
			}

			// Populate required properties
			validationContext.DatabaseConnectionName = connInfo.Database;
			// The model file path comes from the UNC path of the deployed archive.
			validationContext.DataModelFilePath = new FilePath(DataModels[connInfo.Database].DeployedInfo.ArchiveFilePath.UncPath);

			// Get data model from cached info
			var modelInfo = DataModels[connInfo.Database];
			if (modelInfo.ModelDocument == null)
			{
				throw CreateException($"Data model {databaseName} was not loaded correctly from deployment.");
			}
			// The as cast leaves DataModel null if the document is not a DataModelDocument.
			validationContext.DataModel = modelInfo.ModelDocument as DataModelDocument;
			// DbInfo is taken from the first non-null of the data model, the document, then the
			// deployed cache DbInfo.
			validationContext.DbInfo = modelInfo.DataModel?.DbInfo
				?? (modelInfo.ModelDocument as DataModelDocument)?.DbInfo
				?? modelInfo.DeployedInfo?.CacheDbInfo
				;

			if (validationContext.DbInfo == null)
			{
				throw CreateException($"Could not determine database connection info for {databaseName}. DataModel.DbInfo, ModelDocument.DbInfo, and DeployedInfo.CacheDbInfo are all null.");
			}

			// Create trace session for tracking
			var session = new TraceSession
			{
				Document = databaseName,
				SessionName = $"Validating {databaseName}",
				Description = $"Data Model Validation for {databaseName}"
			};
			// The session id exists before the task starts, so callers can follow progress by it
			// right away.
			var traceSessionId = _Host.Proxy.CreateNewTraceSession(session);

			// Execute validation asynchronously
			Task.Run(() =>
			{
				try
				{
					var context = new ValidationRuntimeContext(_Host, traceSessionId);

					// Execute validation
					ModelDataValidator.Validate(context, validationContext);

					_Host.Proxy.WriteTrace(new TraceItem
					{
						Message = "Data model validation completed successfully.",
						Severity = TraceSeverity.Info,
						TraceEvent = TraceEvent.DataModelValidationProgress,
						TraceSessionId = traceSessionId
					});
				}
				catch (Exception ex)
				{
					// Exceptions inside the task become error trace items and are never thrown to
					// the caller.
					_Host.Proxy.WriteTrace(new TraceItem
					{
						Message = $"Data model validation failed: {ex.Message}",
						Severity = TraceSeverity.Error,
						TraceEvent = TraceEvent.DataModelValidationFailed,
						TraceSessionId = traceSessionId,
						ErrorInfo = new ErrorInfo(ex)
					});
				}
			});

			return traceSessionId;
		}

		public bool TryGetModel(string databaseName, out IDataModel model)
		{
			model = null;

			if (!DataModels.TryGetModel(databaseName, out var dataModel))
			{
				return false;
			}

			model = dataModel.ModelDocument;
			return true;
		}

		public DataTable GetDatabases(UserInfo user)
		{
			// Called only for the connection check it performs; the returned info is not used.
			GetConnectionInfo();

			var models = DataModels.RunningDataModels(user);

			// Single-column CATALOGS table with one row per running model visible to the user.
			var dataTable = new DataTable("CATALOGS");
			dataTable.Columns.Add("CATALOG_NAME", typeof(string));

			foreach (var currentModel in models)
			{
				dataTable.Rows.Add(currentModel);
			}

			return dataTable;
		}

		public DataTable GetTables(string databaseName)
		{
			return _MetaProvider.GetTables(GetConnectionInfo(), databaseName);
		}

		/// <summary>
		/// Builds a new object on every call; nothing is cached between calls. With a database, the
		/// model is loaded through the indexer before CheckConnection runs.
		/// </summary>
		private AdmServerConnectionInfo GetConnectionInfo(string database = null)
		{
			var connInfo = new AdmServerConnectionInfo();

			if (database != null)
			{
				connInfo.Database = database;
			}

			if (database != null)
			{
				connInfo.DataModelInfo = DataModels[connInfo.Database];
			}
			CheckConnection(connInfo);

			return connInfo;
		}

		public DataTable GetColumns(string databaseName, string objectName)
		{
			return _MetaProvider.GetColumns(GetConnectionInfo(), databaseName, objectName);
		}

		public DataTable GetDataTypes()
		{
			CheckConnection(GetConnectionInfo());
			return AdmServerMetadataProvider.GetDataTypes();
		}

		public DataTable GetForeignKeys(string databaseName, string parentObject)
		{
			return _MetaProvider.GetForeignKeys(GetConnectionInfo(), databaseName, parentObject);
		}

		#endregion

		/// <summary>
		/// Turns an unhandled reader processor error into an AdmServerException thrown from the
		/// event handler.
		/// </summary>
		internal static void OnReaderError(object sender, UnhandledErrorEventArgs e)
		{
			throw CreateException(e.ErrorInfo.Message, e.ErrorInfo.BuildException());
		}

	}
}
