/*
 * Maps the generic database-provider contract onto a Salesforce connection. The constructor
 * declares which features the base class may use, and the name builders return plain object and
 * field names. Insert, Update, Upsert and Delete each block on an SfRestHelperV2 call and turn its
 * per-record results into RowResult entries through BuildRowStatus, SetStatus and SetErrors.
 * Schema loading maps Salesforce metadata columns onto table and column flags, and it keeps loaded
 * tables in a static cache keyed by connection string until ClearCache is called. ErrorDetail
 * holds the error details that the write paths return.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using Newtonsoft.Json;
using Selmerel.Salesforce;
using Newtonsoft.Json.Linq;
using Salesforce.Ado.Net;
using SObject = Salesforce.Ado.Net.SalesforceRestV1.SObject;

namespace Selmerel.Database
{
    public class SalesforceDbProvider : DbProviderBase, ISupportsInternalDataModel
    {
        public string LicenseCode => "Salesforce";

        /// <summary>
        /// Writes go through bulk insert and upsert. DDL, DML, non-query commands, transactions,
        /// parallel writes and truncation are switched off, while filtering, external ids, foreign
        /// keys, updatable fields and calculated fields are reported as supported.
        /// </summary>
        public SalesforceDbProvider(IDbProviderDriver driver) : base(driver)
        {
            Name = "Salesforce";

            SupportsDdl = false;
            SupportsSynchronization = false;
            SupportsBulkInsert = true;

            //Salesforce.Ado.Net library does not support array insert
            SupportsArrayInsert = false;
            SupportsArrayInsertBatchSize = false;
            _ProviderType = DataProviderType.Salesforce;

            SupportsDdl = false;
            SupportsDml = false;
            SupportsIndexes = false;
            SupportsNonQuery = false;
            SupportsTransactions = false;
            SupportsParallelWrites = false;
            SupportsParameterizedQuery = false;

            NeedsDatabaseForConnection = false;
            SupportsTruncate = false;

            SupportsFiltering = true;
            SupportsExternalId = true;
            SupportsForeigKey = true;
            SupportsUpdateableField = true;
            SupportsCalculatedField = true;

            RunsOqlDirectly = true;

            SupportsUpsert = true;
        }

        public override int DefaultPort => 0;

        //Salesforce has a limit of 32 characters for column/table name
        public override int MaxColumnNameLength => 32;
        public override int MaxTableNameLength => 32;

        public override bool SupportsSequenceObjects => false;

        public override bool SupportsSystemGeneratedKeys => false;

        /// <summary>
        /// Always returns null, which matches SupportsSystemGeneratedKeys being false.
        /// </summary>
        public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
            string table = null, string column = null)
        {
            return null;
        }

        /// <summary>
        /// Only works for an SfConnection, because the cast throws for any other DbConnection; the
        /// model comes from the connection's data model context.
        /// </summary>
        public IDataModel GetModel(System.Data.Common.DbConnection connection)
        {
            return ((SfConnection)connection).DataModelContext.Model;
        }

        /// <summary>
        /// Opens a connection only to read the model, and the using declaration disposes that
        /// connection when the method returns.
        /// </summary>
        public IDataModel GetModel(DatabaseInfo dbInfo)
        {
            using var connection = (SfConnection) CreateAndOpenConnection(dbInfo);

            return GetModel(connection);
        }

        public override string GetTruncateTableScript(TableInfo tableInfo)
        {
            return string.Empty;
        }

        /// <summary>
        /// Only the user and the optional proxy and deleted-record flags appear in the text. For
        /// example, user "u", proxy "p" and RetrieveDeleted true give "Salesforce REST: UserId=u
        /// WebProxy=p Retrieve Deleted".
        /// </summary>
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            var detail = "Salesforce REST: UserId=" + info.User;

            if (!string.IsNullOrEmpty(info.WebProxy))
                detail += " WebProxy=" + info.WebProxy;

            if (info.RetrieveDeleted)
                detail += " Retrieve Deleted";

            return detail;
        }

        /// <summary>
        /// Shared by every provider instance. It maps a connection string to the tables already
        /// loaded for it, and each table is looked up by name.
        /// </summary>
        private static readonly Dictionary<string, NamedObjectList<Table>> _Cached = new Dictionary<string, NamedObjectList<Table>>();

        /// <summary>
        /// Held by GetTableSchema while it reads and fills the cache.
        /// </summary>
        private readonly object _Locker = new object();

        /// <summary>
        /// Empties the cache so that the next GetTableSchema call for any table loads the schema
        /// again.
        /// </summary>
        public static void ClearCache()
        {
            _Cached.Clear();
        }

        /// <summary>
        /// Names pass through unquoted, and the schema argument is ignored by every builder below.
        /// </summary>
        public override string BuildColumnName(string columnName)
        {
            return columnName;
        }

        public override string BuildTableName(string schema, string tableName)
        {
            return tableName;
        }

        /// <summary>
        /// Joins table and column with a dot and drops the schema, so table "Orders" and column
        /// "Total" give "Orders.Total".
        /// </summary>
        public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName,
            string columnName)
        {
            return tableName + "." + columnName;
        }

        public override string BuildTableName(TableInfo info)
        {
            return info.Name;
        }

        public override string BuildColumnName(string tableName, string columnName)
        {
            return columnName;
        }

        public override string BuildTableName(string tableName)
        {
            return tableName;
        }

        public override string BuildFullColumnName(string schema, string tableName, string columnName)
        {
            return tableName + "." + columnName;
        }

        #region Core DB Operation methods

        /// <summary>
        /// Returns an empty array without a server call when there are no objects. Because the
        /// length check sits inside the try, a null array also ends up as a DbProviderException.
        /// </summary>
        public RowResult[] Insert(SObject[] objects, SfConnection connection, string TableName)
        {
            try
            {
                if (objects.Length == 0)
                {
                    return Array.Empty<RowResult>();
                }

                // GetAwaiter().GetResult() blocks the caller and rethrows the helper's own
                // exception rather than an AggregateException, and the catch below wraps it with
                // the same message.
                var resultList = SfRestHelperV2.Insert(objects, connection, TableName).GetAwaiter().GetResult();
                // The explicit action overwrites whatever SetStatus derived from the result, so
                // every returned row reads Insert.
                return BuildRowStatus(resultList, RowResult.DbAction.Insert);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Matches records through the external id field. Like Insert, it short-circuits on an
        /// empty array and wraps any failure in a DbProviderException.
        /// </summary>
        public RowResult[] Update(string externalIdField, SObject[] objects, SfConnection connection, string TableName)
        {
            try
            {
                if (objects.Length == 0)
                {
                    return Array.Empty<RowResult>();
                }

                var resultList = SfRestHelperV2.Update(objects, connection, TableName, externalIdField).GetAwaiter().GetResult();
                return BuildRowStatus(resultList, RowResult.DbAction.Update);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Uses the overload of BuildRowStatus without an action, so each successful row reports
        /// Insert or Update depending on whether the server created the record.
        /// </summary>
        public RowResult[] Upsert(string externalIdField, SObject[] objects, SfConnection connection, string TableName)
        {
            try
            {
                if (objects.Length == 0)
                {
                    return Array.Empty<RowResult>();
                }

                var resultList = SfRestHelperV2.Upsert(objects, connection, TableName, externalIdField).GetAwaiter().GetResult();
                return BuildRowStatus(resultList);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        /// <summary>
        /// The ids go to the helper together with the external id field name; TableName is not
        /// passed on.
        /// </summary>
        public RowResult[] Delete(string externalIdField, string[] ids, SfConnection connection, string TableName)
        {
            try
            {
                if (ids.Length == 0)
                {
                    return Array.Empty<RowResult>();
                }

                var resultList = SfRestHelperV2.Delete(ids, connection, externalIdField).GetAwaiter().GetResult();
                return BuildRowStatus(resultList, RowResult.DbAction.Delete);
            }
            catch (Exception ex)
            {
                throw new DbProviderException(ex.Message, ex);
            }
        }

        #endregion

        /// <summary>
        /// Produces one RowResult per request result, in the same order, so index i of the output
        /// describes object i of the input when the helper keeps the order.
        /// </summary>
        private RowResult[] BuildRowStatus(List<SfRequestResult> resultList)
        {
            var results = new List<RowResult>();
            foreach (var requestResult in resultList)
            {
                var rowResult = new RowResult();
                SetStatus(rowResult, requestResult);
                results.Add(rowResult);
            }

            return results.ToArray();
        }

        /// <summary>
        /// SetStatus runs first and the action is assigned after it, so the caller's action
        /// replaces the Created-based one on every row.
        /// </summary>
        private RowResult[] BuildRowStatus(List<SfRequestResult> Results, RowResult.DbAction action)
        {
            List<RowResult> results = new List<RowResult>();
            foreach (var requestResult in Results)
            {
                var rowResult = new RowResult();
                SetStatus(rowResult, requestResult);
                rowResult.Action = action;
                results.Add(rowResult);
            }

            return results.ToArray();
        }

        /// <summary>
        /// A failed result gets Status Failed and its errors, and it returns before Action and Id
        /// are touched. A successful result takes Insert when Created is true, Update otherwise,
        /// and the record Id.
        /// </summary>
        private void SetStatus(RowResult result, SfRequestResult requestResult)
        {
            if (!requestResult.Success)
            {
                result.Status = RowStatus.Failed;
                SetErrors(result, requestResult.Errors);

                return;
            }

            result.Action = requestResult.Created ? RowResult.DbAction.Insert : RowResult.DbAction.Update;
            result.Id = requestResult.Id;
        }

        /// <summary>
        /// Converts each SfError into an ErrorDetail from its status code, message and field list,
        /// and creates the Errors list only when the first error arrives.
        /// </summary>
        private void SetErrors(RowResult result, SfError[] errors)
        {
            result.Status = RowStatus.OK;

            if (errors == null)
            {
                return;
            }

            foreach (var error in errors)
            {
                if (result.Errors == null)
                    result.Errors = new List<ErrorDetail>();

                var errorDetail = new ErrorDetail(error.StatusCode.ToString(), error.ErrorMessage, error.Field);

                result.Errors.Add(errorDetail);
            }

            result.Status = RowStatus.Failed;
        }

        protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo,
            IDbConnection connection)
        {
            // IS_READABLE becomes IsQueryable and IS_WRITEABLE becomes IsUpdateable; other schema
            // columns are not read here.
            return new TableInfo(Convert.ToString(row["TABLE_NAME"]))
            {
                IsQueryable = Convert.ToBoolean(row["IS_READABLE"]),
                IsUpdateable = Convert.ToBoolean(row["IS_WRITEABLE"])
            };
        }

        /// <summary>
        /// Left empty because CreateColumnFromSchemaRow marks primary keys from each column's
        /// PRIMARY_KEY flag.
        /// </summary>
        public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, System.Data.Common.DbConnection connection,
            Table table)
        {
        }

        protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo,
            IDbConnection connection)
        {
            // The base builds the common column and this override adds the Salesforce flags; LABEL
            // is stored as the column's Description.
            var c = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);

            if (row["PRIMARY_KEY"] != null && Convert.ToBoolean(row["PRIMARY_KEY"]))
            {
                c.IsPrimaryKey = true;
            }

            c.IsExternalId = Convert.ToBoolean(row["EXTERNAL_ID"]);
            c.Description = row["LABEL"] == null ? null : Convert.ToString(row["LABEL"]);
            c.IsCalculated = Convert.ToBoolean(row["CALCULATED"]);
            c.IsFilterable = Convert.ToBoolean(row["FILTERABLE"]);
            c.IsCreateable = Convert.ToBoolean(row["CREATEABLE"]);
            c.IsUpdateable = Convert.ToBoolean(row["UPDATEABLE"]);

            return c;
        }

        /// <summary>
        /// The first request for a table name on a connection string loads it through the base and
        /// stores it. Later requests for that name return the same Table object.
        /// </summary>
        protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection, DatabaseInfo dbInfo,
            bool isView)
        {
            var lockTakenLocker = false;
            try
            {
                Monitor.Enter(_Locker, ref lockTakenLocker);
                // The cache is read and written only under the lock. The per-connection list is
                // created before any lookup so the indexer reads below find a key.
                if (_Cached.ContainsKey(connection.ConnectionString) == false)
                    _Cached[connection.ConnectionString] = new NamedObjectList<Table>();

                if (_Cached[connection.ConnectionString].Contains(tableInfo.Name))
                {
                    return _Cached[connection.ConnectionString][tableInfo.Name];
                }

                // The base load runs while the lock is held, so concurrent schema requests wait
                // for it to finish rather than loading the same table twice.
                var table = base.GetTableSchema(tableInfo, connection, dbInfo, isView);

                _Cached[connection.ConnectionString][tableInfo.Name] = table;

                return table;
            }
            finally
            {
                if (lockTakenLocker) Monitor.Exit(_Locker);
            }
        }

        public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
        {
            // Converts to UTC first, then writes the round-trip "o" format, which carries
            // fractional seconds and a zone marker.
            return dateTime.ToUniversalTimeWithMinMaxCheck().ToString("o");
        }

        public override string GetDateString(DateTime dateTime)
        {
            // Uses the date part of the UTC value, so a local time near midnight can land on the
            // neighbouring day.
            return dateTime.ToUniversalTimeWithMinMaxCheck().ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// The user name is the only required field; null, empty and whitespace-only values all
        /// throw.
        /// </summary>
        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if (string.IsNullOrWhiteSpace(info.User))
                throw new CPException(Localizable.Messages.UserNameIsNotProvided.Text);
        }
    }

    /// <summary>
    /// Outcome of one record written through the provider: its action, server Id, status and any
    /// errors.
    /// </summary>
    public class RowResult
    {
        public DbAction Action;
        public string ErrorField;
        public List<ErrorDetail> Errors;
        public string Id;
        public RowStatus Status;

        /// <summary>
        /// A shared instance with every field at its default value.
        /// </summary>
        public static readonly RowResult Success = new RowResult();

        public enum DbAction
        {
            Insert,
            Update,
            Delete
        }
    }
    /// <summary>
    /// Carries the code, message and affected field names of one error; SetErrors fills Code from
    /// the Salesforce status code.
    /// </summary>
    public class ErrorDetail
    {
        public string Code;
        public string[] Fields;
        public string Message;

        public ErrorDetail()
        {
        }

        public ErrorDetail(string code, string message, string[] fields)
        {
            Code = code;
            Message = message;
            Fields = fields;
        }
    }
}
