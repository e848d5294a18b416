using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Runs the SQL statement of a run-SQL step against the step's database.
/// </summary>
public class RunSqlStatementProcessor : TaskProcessorBase
{
    private readonly WorkflowItemDataRunSqlStatement _data;

    public RunSqlStatementProcessor(WorkflowRuntimeContext context, WorkflowItemDataRunSqlStatement data)
        : base(context, data.Name)
    {
        _data = data;
    }

    /// <summary>
    /// A failure is reported to the workflow, and the task completes either way.
    /// </summary>
    protected override void StartTask()
    {
        try
        {
            Context?.TraceWriter?.WriteActionTraceSql(TraceEvent.Sql, Name, _data.SqlCommandText);
            _data.DbInfo.GetProvider().ExecuteNonQuery(_data.SqlCommandText, _data.DbInfo);
        }
        catch (Exception ex)
        {
            RaiseUnhandledException(new ErrorInfo(ex));
        }
        finally
        {
            RaiseCompleted();
        }
    }
}
