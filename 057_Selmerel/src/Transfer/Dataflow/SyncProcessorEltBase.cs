/*
 * Base for ELT sync processors that, after the temp table is fully loaded, run SQL inside the
 * database. EndOfInput starts BuildAndRunSqlScripts only when input is complete. ExecuteNonQuery
 * runs one statement on the shared connection using the configured timeout and can trace how many
 * rows it affected.
 */
using System.Data;
using Selmerel.Core;

namespace Selmerel.Transfer.Dataflow;

internal abstract class SyncProcessorEltBase : SetProcessorWithTempTableBase
{
    protected SyncProcessorEltBase(DataflowRuntimeContext context, IHasDbWriteStrategy sync)
        : base(context, sync)
    {
        Context = context;

        // Used as the temp table's name prefix, since the base sets TableNamePrefix from
        // TempTableName.
        TempTableName = "Scd";
    }

    public override void EndOfInput(FlowDocumentItemAction[] completedPrecedingActions, bool endOfInputComplete)
    {
        base.EndOfInput(completedPrecedingActions, endOfInputComplete);
        // Calls without complete input only flush the temp table, and no SQL runs.
        if (endOfInputComplete)
            BuildAndRunSqlScripts();
    }

    protected abstract void BuildAndRunSqlScripts();

    protected int ExecuteNonQuery(string commandText, IDbTransaction transaction, string? traceMessage = null)
    {
        using var command = Provider.CreateCommand(commandText, Connection, transaction);
        command.CommandTimeout = DbInfo.CommandTimeOut;

        int recordsAffected = Provider.ExecuteNonQuery(command);

        if (!string.IsNullOrWhiteSpace(traceMessage))
        {
            // A negative count, which providers return when they cannot report affected rows, is
            // traced as Unknown; the message replaces {0} with this text.
            var message = recordsAffected < 0 ? "Unknown" : recordsAffected.ToString();
            var ti = new TraceItem()
            {
                Message = string.Format(traceMessage, message),
                Level = FileTraceLevel.Info,
                Severity = TraceSeverity.Info,
                AdditionalInfoType = AdditionalInfoType.SqlStatement,
                SqlStatement = commandText
            };

            Context.TraceWriter.Write(ti);
        }

        return recordsAffected;
    }
}
