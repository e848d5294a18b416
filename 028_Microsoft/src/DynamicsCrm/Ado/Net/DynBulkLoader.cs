/*
 * Loads rows into a table through the platform's asynchronous data import. Construction creates an
 * import map, from element indexes or from a configuration file, and keeps its id. Each
 * PerformLoad then creates an import and an import file through ImportBuilder and runs parse,
 * transform and import in turn. It returns per-row errors from the import log when any row failed.
 * The import file is deleted after each load, while the import map lives until Close; a load of
 * data objects first writes them to a CSV file with DynCsvFileBuilder.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Microsoft.Crm.Sdk.Messages;
using Microsoft.PowerPlatform.Dataverse.Client;
using Microsoft.Xrm.Sdk;
using Microsoft.Xrm.Sdk.Metadata;
using Microsoft.Xrm.Sdk.Query;
using Microsoft.Xrm.Sdk.Types;
using QueryExpression = Microsoft.Xrm.Sdk.Query.QueryExpression;
using Selmerel.Core;
using System.Threading;
using Selmerel.Localization;
using TableInfo = Selmerel.Core.TableInfo;
using ConditionExpression = Microsoft.Xrm.Sdk.Query.ConditionExpression;
using FilterExpression = Microsoft.Xrm.Sdk.Query.FilterExpression;
using Task = System.Threading.Tasks.Task;

namespace DynamicsCrm.Ado.Net
{
    public class DynBulkLoader : BulkOperationBase
    {
        /// <summary>
        /// Table column positions to map; when null, Initialize builds the map from
        /// Options.ConfigFilePath instead.
        /// </summary>
        private readonly int[] ElementIndexes;

        private readonly bool IsUpdate;

        private readonly BulkInsertOptions Options;

        private readonly Table Table;

        private IOrganizationService Service;

        private bool _Closed;
        private Guid importMapId;

        /// <summary>
        /// Options-based constructor: ElementIndexes stays null, so the map comes from the
        /// configuration file named in options.
        /// </summary>
        public DynBulkLoader(DynConnection connection, BulkInsertOptions options, bool isUpdate = false)
            : base(connection)
        {
            Connection = connection;
            Options = options;
            IsUpdate = isUpdate;
            Table = connection.GetTable(new TableInfo { Name = options.TableName });

            Initialize();     
        }

        /// <summary>
        /// Index-based constructor: Options stays null, and LookupEntityNames is indexed by table
        /// column position; it is assigned before Initialize so the map builder sees it.
        /// </summary>
        public DynBulkLoader(DynConnection connection, string tableName, int[] elementIndexes, string[] lookupEntityNames, bool isUpdate = false)
            : base(connection)
        {
            Table = connection.GetTable(new TableInfo { Name = tableName });
            ElementIndexes = elementIndexes;
            IsUpdate = isUpdate;
            LookupEntityNames = lookupEntityNames;

            Initialize();     
        }

        public string[] LookupEntityNames { get; set; }

        public void Initialize()
        {
            Service = Connection.CrmOrganizationService;

            var builder = new ImportMapBuilder(Connection, Table.Name) { LookupEntityNames = LookupEntityNames };

            if (ElementIndexes != null)
            {
                importMapId = builder.Build(ElementIndexes);
            }
            else
            {
                importMapId = builder.Build(Options.ConfigFilePath);
            }
        }
        
        public ImportRecordResultInfo[] Execute(int itemCount)
        {
            return PerformLoad(Options.DataFilePath, itemCount);
        }

        public ImportRecordResultInfo[] PerformLoad(string filePath, int itemCount)
        {
            // The property pattern also yields false when Options is null, as with the index-based
            // constructor.
            var enableDedup = Options is { EnableDeduplication: true };

            var builder = new ImportBuilder(Connection, Table.Name, IsUpdate, enableDedup);
            try
            {
                var importId = builder.Build(importMapId, filePath);

                ExecuteImport(importId);

                return RetrieveImportLog(builder.ImportFileId);
            }
            catch (FaultException<OrganizationServiceFault> ex)
            {
                var fault = ex.Detail;
                throw new DynException(fault.Message, ex);
            }
            catch (Exception ex)
            {
                throw new DynException(ex.Message, ex);
            }
            finally
            {
                builder.Close();
            }

        }

        /// <summary>
        /// Parse, transform and import must run in this order on the same import. Each step is
        /// asynchronous and has to be waited for.
        /// </summary>
        private void ExecuteImport(Guid importId)
        {
            var request = new ParseImportRequest
            {
                ImportId = importId
            };
            var parseResponse = (ParseImportResponse)Service.Execute(request);
            WaitForCompletion(parseResponse.AsyncOperationId);

            // Execute the transform request.
            var transformImportRequest = new TransformImportRequest
            {
                ImportId = importId
            };
            var transformResponse = (TransformImportResponse)Service.Execute(transformImportRequest);
            WaitForCompletion(transformResponse.AsyncOperationId);

            var fileImportTask = new ImportRecordsImportRequest { ImportId = importId };
            var response = (ImportRecordsImportResponse)Service.Execute(fileImportTask);
            var asyncOperationId = response.AsyncOperationId;

            WaitForCompletion(asyncOperationId);
        }

        /// <summary>
        /// Sleeps one second before each statecode read and loops until Completed; after Cancel it
        /// returns without waiting or throwing, and there is no time limit.
        /// </summary>
        private void WaitForCompletion(Guid asyncOperationId)
        {
            var columnSet = new ColumnSet("statecode");
            while (!IsCancelled)
            {
                Thread.Sleep(1000);

                var asyncOperation = Service.Retrieve("asyncoperation", asyncOperationId, columnSet);

                if (((AsyncOperation)asyncOperation).StateCode.Value == AsyncOperationState.Completed)
                    break;
            }
        }

        /// <summary>
        /// The CSV builder reports its row count through totalRows, which is passed on as the item
        /// count.
        /// </summary>
        public ImportRecordResultInfo[] PerformLoad(IEnumerable<IDataObject> objects, string entityName,
                                                    int[] modifiedIndexes)
        {
            var builder = new DynCsvFileBuilder(Table, IsUpdate);
            var filePath = builder.Build(objects, modifiedIndexes, out var totalRows);
            return PerformLoad(filePath, totalRows);
        }

        private ImportRecordResultInfo[] RetrieveImportLog(Guid importFileId)
        {
            var result = ImportFileResultInfo.Load(Connection, importFileId);
            // Row errors are fetched only when some rows failed: TotalCount 10 with SuccessCount 8
            // loads the import log, while 10 of 10 returns an empty array.
            return result.SuccessCount != result.TotalCount ? ImportFileResultInfo.LoadRowLevelErrorInfo(Connection, importFileId) : Array.Empty<ImportRecordResultInfo>();
        }

        public void Close()
        {
            // Deletes the import map at most once; _Closed stops a second delete, and an empty id
            // means no map was created.
            if (importMapId != Guid.Empty && !_Closed)
            {
                Service.Delete("importmap", importMapId);
                _Closed = true;
            }
        }
    }
}
