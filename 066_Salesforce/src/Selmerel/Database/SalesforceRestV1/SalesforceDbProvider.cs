/*
 * Adapts the Salesforce REST connection to the generic database provider. It declares what the
 * platform supports, passes table and column names through unquoted, and turns batch write results
 * into per-row RowResult objects. Insert, Update, Upsert and Delete each return an empty array for
 * empty input, call the matching SfRestHelper method, flatten every batch into rows, and wrap any
 * failure in DbProviderException. Table schemas are read through the base class but cached per
 * connection string under a lock. Column rows from the COLUMNS schema table gain Salesforce flags
 * such as external id and createable.
 */
using System.Data;
using Selmerel.Core;
using Salesforce.Ado.Net.SalesforceRestV1;

namespace Selmerel.Database.SalesforceRestV1;

using System;
using System.Collections.Generic;
using Selmerel.Localization;

using System.Data.Common;
using System.Linq;
using static global::Salesforce.Ado.Net.SalesforceRestV1.SfRestHelper;

public class SalesforceDbProvider : DbProviderBase, ISupportsInternalDataModel
{
  
  /// <summary>
  /// DML, non-query commands, transactions, truncation and parameterized queries are switched off.
  /// Bulk and array insert, upsert, external ids, foreign keys, filtering and running OQL directly
  /// are switched on.
  /// </summary>
  public SalesforceDbProvider(IDbProviderDriver driver)
    : base(driver)
  {
    Name = "Salesforce Rest V1";
    SupportsDdl = false;
    SupportsSynchronization = false;
    SupportsBulkInsert = true;
    SupportsArrayInsert = true;
    SupportsArrayInsertBatchSize = false;

    _ProviderType = DataProviderType.SalesforceRestV1;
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

  #region Properties

  public override int DefaultPort => 0;

  public override int MaxColumnNameLength => 32;

  public override int MaxTableNameLength => 32;

  public override bool SupportsSequenceObjects => false;

  public override bool SupportsSystemGeneratedKeys => false;

  /// <summary>
  /// Always null, consistent with SupportsSystemGeneratedKeys being false.
  /// </summary>
  public override long? GetSystemGeneratedKey(IDbConnection connection, IDbTransaction transaction,
    string table = null, string column = null)
  {
    return null;
  }

  /// <summary>
  /// Adds User and Password to whatever the base class already allows as parameters.
  /// </summary>
  public override ConnectInfoPropertyTypes[] ParameterableProperties
  {
    get
    {
      return base.ParameterableProperties.Concat(
        new[]
        {
          ConnectInfoPropertyTypes.User,
          ConnectInfoPropertyTypes.Password
        }).ToArray();
    }
  }

  public string LicenseCode => "SalesforceRestV1";

  #endregion

  /// <summary>
  /// Outer key is the full connection string; inner list is keyed by table name. All access goes
  /// through _Locker.
  /// </summary>
  private readonly Dictionary<string, NamedObjectList<Table>> _Cached = new();
  private readonly object _Locker = new();

  public IDataModel GetModel(DbConnection connection)
  {
    // Throws InvalidCastException if the connection is not an SfConnection.
    return ((SfConnection)connection).DataModelContext.Model;
  }

  public IDataModel GetModel(DatabaseInfo dbInfo)
  {
    // The temporary connection is disposed once the model is read, but the returned model object
    // is kept and used afterwards.
    using (var scope = (DbConnection)CreateAndOpenConnection(dbInfo))
    {
      return GetModel(scope);
    }
  }

  #region Database Operation

  public override string GetTruncateTableScript(TableInfo tableInfo)
  {
    return string.Empty;
  }

  /// <summary>
  /// With user "u1", proxy "proxy1" and RetrieveDeleted set, the result is "Salesforce : UserId=u1
  /// WebProxy=proxy1 Retrieve Deleted". The includeDatabase argument is not used.
  /// </summary>
  public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
  {
    var connectionString = "Salesforce : UserId=" + info.User;

    if (!string.IsNullOrEmpty(info.WebProxy))
    {
      connectionString += " WebProxy=" + info.WebProxy;
    }

    if (info.RetrieveDeleted)
    {
      connectionString += " Retrieve Deleted";
    }

    return connectionString;
  }

  #endregion

  public override string BuildColumnName(string columnName)
  {
    return columnName;
  }

  public override string BuildTableName(string schema, string tableName)
  {
    return tableName;
  }

  /// <summary>
  /// The schema is dropped, so table "Account" and column "Name" give "Account.Name".
  /// </summary>
  public override string BuildFullColumnName(DatabaseInfo dbInfo, string schema, string tableName, string columnName)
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

  public RowResult[] Insert(SObject[] objects, SfConnection connection, string TableName)
  {
    try
    {
      if (objects.Length == 0)
        return Array.Empty<RowResult>();

      // Batching and the HTTP calls happen inside SfRestHelper; this method only shapes its
      // result.
      var insertResult = SfRestHelper.Create(objects, connection, TableName);
      return BuildRowStatus(insertResult, RowResult.DbAction.Insert);
    }
    catch (Exception e)
    {
      throw new DbProviderException(e.Message, e);
    }
  }

  public RowResult[] Update(SObject[] objects, SfConnection connection, string TableName)
  {
    try
    {
      if (objects.Length == 0)
        return Array.Empty<RowResult>();

      var Result = SfRestHelper.Update(objects, connection, TableName);
      return BuildRowStatus(Result, RowResult.DbAction.Update);
    }
    catch (Exception e)
    {
      throw new DbProviderException(e.Message, e);
    }
  }

  public RowResult[] Upsert(string externalIdField, SObject[] objects, SfConnection connection, string TableName)
  {
    try
    {
      if (objects.Length == 0)
        return Array.Empty<RowResult>();

      var upsertResult = SfRestHelper.Upsert(externalIdField, objects, connection, TableName);
      // Uses the overload that keeps the action SetStatus derives from Created. A failed upsert
      // row therefore keeps the enum default, Insert.
      return BuildRowStatus(upsertResult);
    }
    catch (Exception e)
    {
      throw new DbProviderException(e.Message, e);
    }
  }

  /// <summary>
  /// Result rows are produced in batch order, then item order, so their positions line up with the
  /// submitted objects only if the helper preserves that order.
  /// </summary>
  private RowResult[] BuildRowStatus(List<BatchResultList> upsertResult)
  {
    List<RowResult> rowResult = new();
    foreach (BatchResultList _result in upsertResult)
    {
      for (int i = 0; i < _result.Items.Count; i++)
      {
        var result = new RowResult();
        SetStatus(result, _result.Items[i]);
        {
          rowResult.Add(result);
        }
      }
    }

    return rowResult.ToArray();
  }

  private RowResult[] BuildRowStatus(List<BatchResultList> Result, RowResult.DbAction action)
  {
    List<RowResult> rowResult = new();
    foreach (BatchResultList _result in Result)
    {
      foreach (BatchResult result in _result.Items)
      {
        var res = new RowResult();
        SetStatus(res, result);
        // Overrides the Created-based action set by SetStatus, so every row reports the requested
        // operation.
        res.Action = action;
        rowResult.Add(res);
      }
    }

    return rowResult.ToArray();
  }

  /// <summary>
  /// On failure, this sets Failed and copies the errors. On success, it sets the action from
  /// Created and the new or matched Id. Status is not assigned on success and keeps its default
  /// value.
  /// </summary>
  private void SetStatus(RowResult result, BatchResult upsertResult)
  {
    if (!upsertResult.Success)
    {
      result.Status = RowStatus.Failed;
      SetErrors(result, upsertResult.Errors);
      return;
    }

    result.Action = upsertResult.Created ? RowResult.DbAction.Insert : RowResult.DbAction.Update;

    result.Id = upsertResult.Id;
  }

  public RowResult[] Delete(string[] ids, SfConnection connection, string TableName)
  {
    try
    {
      if (ids.Length == 0)
        return Array.Empty<RowResult>();

      var Result = SfRestHelper.Delete(ids, connection, TableName);
      return BuildRowStatus(Result, RowResult.DbAction.Delete);
    }
    catch (Exception e)
    {
      throw new DbProviderException(e.Message, e);
    }
  }

  /// <summary>
  /// Produces at most one ErrorDetail from the single errors object. Null errors leave Errors null,
  /// while the caller has already marked the row Failed.
  /// </summary>
  private void SetErrors(RowResult result, BatchResultErrors errors)
  {
    if (errors == null)
      return;

    result.Errors = new List<ErrorDetail>();
    var errorDetail = new ErrorDetail(errors.StatusCode.ToString(), errors.Message, errors.Fields.ToArray());
    result.Errors.Add(errorDetail);
    result.Status = RowStatus.Failed;
  }

  protected override TableInfo CreateTableInfoFromSchemaRow(DataRow row, DatabaseInfo dbInfo, IDbConnection connection)
  {
    // Readability and writability come from the IS_READABLE and IS_WRITEABLE columns of the tables
    // schema row.
    TableInfo info = new(Convert.ToString(row["TABLE_NAME"]))
    {
      IsQueryable = Convert.ToBoolean(row["IS_READABLE"]), IsUpdateable = Convert.ToBoolean(row["IS_WRITEABLE"])
    };
    return info;
  }
  

  /// <summary>
  /// Intentionally empty: primary keys are set per column in CreateColumnFromSchemaRow from the
  /// PRIMARY_KEY flag.
  /// </summary>
  public override void PopulatePrimaryKeys(DatabaseInfo dbInfo, DbConnection connection, Table table)
  {
  }
 
  protected override TableColumn CreateColumnFromSchemaRow(DataRow row, Table table, DatabaseInfo dbInfo,
    IDbConnection connection = null)
  {
    var column = base.CreateColumnFromSchemaRow(row, table, dbInfo, connection);
    
    // PRIMARY_KEY is true only for the id-typed field, as computed in ColumnSchema.
    if (row["PRIMARY_KEY"] != null && Convert.ToBoolean(row["PRIMARY_KEY"]) == true)
    {
      column.IsPrimaryKey = true;
    }

    column.IsExternalId = Convert.ToBoolean(row["EXTERNAL_ID"]);
    column.Description = row["LABEL"] == null ? null : Convert.ToString(row["LABEL"]);
    column.IsCalculated = Convert.ToBoolean(row["CALCULATED"]);
    column.IsFilterable = Convert.ToBoolean(row["FILTERABLE"]);
    column.IsCreateable = Convert.ToBoolean(row["CREATEABLE"]);
    column.IsUpdateable = Convert.ToBoolean(row["UPDATEABLE"]);
    return column;
  }
  protected override Table GetTableSchema(TableInfo tableInfo, IDbConnection connection,
    DatabaseInfo dbInfo, bool isView = false)
  {
    // Creating the per-connection list under the lock keeps two threads from adding the same
    // connection-string key. The name is checked under the same lock, so the base schema read
    // runs once per table and connection string; entries are never evicted.
    lock (_Locker)
    {
      if (!_Cached.ContainsKey(connection.ConnectionString))
        _Cached[connection.ConnectionString] = new NamedObjectList<Table>();

      if (_Cached[connection.ConnectionString].Contains(tableInfo.Name))
        return _Cached[connection.ConnectionString][tableInfo.Name];

      // The base read runs while the lock is held, so concurrent requests for any other table wait
      // until it finishes.
      var tbl = base.GetTableSchema(tableInfo, connection, dbInfo, isView);
      _Cached[connection.ConnectionString][tableInfo.Name] = tbl;

      return tbl;
    }
  }

  public override string GetDateTimeString(DateTime dateTime, DatabaseInfo dbInfo = null)
  {
    // Salesforce only supports ISO8601 for both Date and Time.
    return dateTime.ToUniversalTimeWithMinMaxCheck().ToString("o");
  }

  /// <summary>
  /// Date-only text with no conversion to universal time, unlike GetDateTimeString.
  /// </summary>
  public override string GetDateString(DateTime dateTime)
  {
    return dateTime.ToString("yyyy-MM-dd");
  }

  public override void VerifyDatabaseInfo(DatabaseInfo info)
  {
    // Only the user name is checked here; the password is not validated by this method.
    if (String.IsNullOrWhiteSpace(info.User))
      throw new CPException(Localizable.Messages.UserNameIsNotProvided.Text);
  }
}

/// <summary>
/// One error entry per failed row: status code text, message and the names of the affected fields.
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
