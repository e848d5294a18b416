/*
 * Base for validators that run SQL checks against a model's database and report findings as trace
 * events. Validate hands control to the subclass's PerformValidation. Checks there usually go
 * through RunQueryAndWriteTrace, which raises TraceWritten when a query returns a value. Model,
 * DbInfo and Provider are read through ModelInfo on each access. Cancel signals the token exposed
 * as CancelToken.
 */
using System;
using System.Threading;
using Selmerel.Core;

namespace Selmerel.DataModel;

/// <summary>
/// Specifies the ModelDataValidator object.
/// </summary>
public abstract class ModelDataValidator
{
    protected readonly CancellationTokenSource CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource();
    /// <summary>
    /// A raw SQL snippet used both as a selected column and in HAVING clauses.
    /// </summary>
    protected const string CountFunction = "COUNT(*)";
    protected readonly ModelDataValidationOptions Options;
    protected readonly IDataModelInfo ModelInfo;

    protected ModelDataValidator(IDataModelInfo modelInfo, ModelDataValidationOptions options)
    {
        ModelInfo = modelInfo;
        Options = options;
    }

    protected IDbDataModel Model => ModelInfo.DataModel;

    protected DatabaseInfo DbInfo => ModelInfo.DataModel.DbInfo;

    /// <summary>
    /// GetProvider is called on every access, not cached.
    /// </summary>
    protected IDbProvider Provider => ModelInfo.DataModel.DbInfo.GetProvider();

    protected CancellationToken CancelToken => CancellationTokenSource.Token;
       
    public event EventHandler<TraceItemEventArgs> TraceWritten;
    
    protected void AddTrace(TraceItem item)
    {
        TraceWritten?.Invoke(this, new TraceItemEventArgs(item));
    }
    
    public void Validate()
    {
        PerformValidation();
    }

    public void Cancel()
    {
        CancellationTokenSource.Cancel();
    }

    protected abstract void PerformValidation();

    /// <summary>
    /// This overload generates the SQL and raises TraceWritten itself, whereas the string and
    /// ErrorInfo overloads only build the item for the caller to pass to AddTrace.
    /// </summary>
    protected void WriteTraceItem(string message, SqlQuery sql,
        TraceSeverity severity, string actionName = null)
    {
        var sqlText = DbInfo.GenerateSql(sql);
        var traceItem = WriteTraceItem(message, sqlText, severity, actionName);

        AddTrace(traceItem);
    }

    protected TraceItem WriteTraceItem(string message, string sqlText,
        TraceSeverity severity,
        string actionName = null)
    {
        var item = new TraceItem
        {
            Message = message,
            SqlStatement = sqlText,
            Severity = severity,
            TraceEvent = TraceEvent.Validate,
            ActionName = actionName
        };

        return item;
    }

    protected TraceItem WriteTraceItem(ErrorInfo errorInfo, string sqlText, TraceSeverity severity
    )
    {
        var item = new TraceItem
        {
            ErrorInfo = errorInfo,
            Message = errorInfo.Message,
            SqlStatement = sqlText,
            Severity = severity,
            TraceEvent = TraceEvent.Validate
        };

        return item;
    }

    public static void ValidateModelData(IDataModelInfo modelInfo, ModelDataValidationOptions options)
    {
        // Only the referential integrity validator is run from here, and only when the option is
        // set.
        if (options.CheckReferentialIntegrity)
        {
            var checker = new ReferentialIntegrityValidator(modelInfo, options);
            checker.Validate();
        }
    }

    protected void RunQueryAndWriteTrace(SqlQuery query, string message,
        string actionName)
    {
        // A null query is the builders' way of saying the check does not apply.
        if (query == null)
        {
            return;
        }

        var sql = DbInfo.GenerateSql(query);
        var result = Provider.ExecuteScalar(sql, DbInfo);

        // A null scalar is taken to mean no offending rows; any returned value yields one warning.
        if (result == null)
        {
            return;
        }

        AddTrace(WriteTraceItem(message, sql, TraceSeverity.Warning, actionName));
    }
}
