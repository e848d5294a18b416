using System.IO;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Runs the SQL script file of a run-SQL-file step against the step's database.
/// </summary>
public class RunSqlFileProcessor : TaskProcessorBase
{
    private readonly IFlowItemDataRunSqlFile _data;

    public RunSqlFileProcessor(IFlowRuntimeContext context, IFlowItemDataRunSqlFile data)
        : base(context, data.Name)
    {
        _data = data;
    }

    /// <summary>
    /// Runs the step's own script file; a failure is reported to the workflow, and the task
    /// completes either way.
    /// </summary>
    protected override void StartTask()
    {
        try
        {
            Run(_data.FilePath.UncPath);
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

    /// <summary>
    /// Runs the script file named in the record's FilePath field; failures are thrown to the caller.
    /// </summary>
    public void StartTask(RecordObject input)
    {
        Run(input.GetString(RunSql.STR_FilePath));
    }

    private void Run(string filePath)
    {
        string script;
        using (var reader = new StreamReader(CreateReadStream(filePath, Context?.DocumentContext)))
        {
            script = reader.ReadToEnd();
        }

        Context?.TraceWriter?.WriteActionTraceSql(TraceEvent.Sql, Name, script);
        _data.DbInfo.GetProvider().ExecuteNonQuery(script, _data.DbInfo);
    }
}
