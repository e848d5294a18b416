/*
 * Runs an SCD merge in the database: incoming rows are first written into a temp table, then SQL
 * built by ScdEltHelper merges that table into the target. The base classes open the connection
 * and create the temp table during initialization, and Process fills it one row at a time. Once
 * input is complete, BuildAndRunSqlScripts runs all DML commands inside a single transaction.
 */
using Selmerel.Core;
using Selmerel.Transfer;
using System.Data;
using static Selmerel.Localization.Localizable;
using RecordObject = Selmerel.Transfer.RecordObject;

namespace Selmerel.Transfer.Dataflow;

internal class ScdProcessorElt : SyncProcessorEltBase
{
    private readonly DataflowItemDataScd Scd;

    /// <summary>
    /// Set in OnInitialize after the temp table exists, because the helper needs the temp table's
    /// full name.
    /// </summary>
    private ScdEltHelper Helper = null!;

    /// <summary>
    /// Position of the surrogate key field in the record, or -1 when the layout has none.
    /// </summary>
    private int SurrogateKeyIndex;

    public ScdProcessorElt(DataflowRuntimeContext context, DataflowItemDataScd scd)
        : base(context, scd)
    {
        Scd = scd;
    }

    protected override void CreateTempTableLayout()
    {
        // This helper only builds the layout and has no temp table name yet, so it is given null
        // and then dropped.
        TempTableLayout = new ScdEltHelper(Scd, null!).CreateTempTableLayout();

        // The business key fields become the temp table's key fields when the base class builds
        // its table options.
        Keys = Layout.Fields
                     .Cast<DbLayoutField>()
                     .Where(field => field.ScdFieldType == ScdFieldType.BusinessKey)
                     .ToList();
    }

    protected override void OnInitialize()
    {
        // The base call opens the connection and creates the temp table, so
        // TempTable.FullTableName can be read on the next line.
        base.OnInitialize();

        Helper = new ScdEltHelper(Scd, TempTable.FullTableName);

        SurrogateKeyIndex = Scd.DbLayout.DbFields.FirstOrDefault(item => item.ScdFieldType == ScdFieldType.SurrogateKey)?.Index ?? -1;
    }

    public override void Process(IDataflowTask task)
    {
        // Reuses a cached record for the temp layout rather than allocating a new one for each
        // row.
        var tempRecord = Context.GetFromCacheOrCreate(TempTableLayout);

        tempRecord.SetValues(task.Mapped.GetValues());

        // Clears any incoming surrogate key so that no source value for it reaches the temp table.
        if (SurrogateKeyIndex >= 0)
        {
            tempRecord.SetValue(SurrogateKeyIndex, null);
        }

        TempTable.AddRecord(tempRecord);
    }

    protected override void BuildAndRunSqlScripts()
    {
        void Execute(SqlCommandWithDescription cwd, IDbTransaction transaction) =>
            cwd.Run(Scd.DbInfo, TraceWriter, Connection, transaction);

        try
        {
            // Every merge statement runs on this transaction, so a failure part way through leaves
            // the target with none of the changes.
            using var transaction = Provider.BeginTransaction(Connection, "Scd", IsolationLevel.Unspecified);

            Context.AddTrace(Messages.BeginTransaction.Text);

            var sqlCommandWithDescriptions = Helper.BuildDmlCommands();

            foreach (var cwd in sqlCommandWithDescriptions)
            {
                Execute(cwd, transaction);
            }

            // Commit runs only after every command succeeds; if an exception occurs, the
            // transaction is disposed at the end of the using scope without a commit.
            transaction.Commit();

            Context.AddTrace(Messages.CommitTransaction.Text);
            Context.AddTrace(Messages.SCDMergeCompletedSuccessfully.Text);
        }
        catch (Exception e)
        {
            Context.AddTrace(Messages.RollbackTransaction.Text, TraceSeverity.Error);
            // The error is reported through the processor's unhandled exception path and is not
            // rethrown.
            RaiseUnhandledException(e);
        }
    }
}
