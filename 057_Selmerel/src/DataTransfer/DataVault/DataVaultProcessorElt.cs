/*
 * Loads a Data Vault target from dataflow records in two stages. Records pass through a layout
 * expression processor into a temp table whose layout DataVaultLoader builds.
 * BuildAndRunSqlScripts then runs the raw vault inserts in one transaction and, only after that
 * commit, loads each business vault entity the loader marks as needed in its own transaction.
 * CreateTempTableLayout must run before OnInitialize, and failing commands are reported through
 * the base class rather than thrown.
 */
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.DataVault;
using Selmerel.Localization;

namespace Selmerel.DataTransfer.DataVault;

internal class DataVaultProcessorElt : SyncProcessorEltBase
{
    /// <summary>
    /// Created in CreateTempTableLayout, this processor evaluates the layout's field expressions on
    /// each incoming record.
    /// </summary>
    private LayoutExpressionProcessor? _layoutProcessor;

    private DataflowItemDataDvLoad DataVault { get; }
    private DataVaultLoader Loader { get; }

    public DataVaultProcessorElt(DataflowRuntimeContext context, DataflowItemDataDvLoad dataVault)
        : base(context, dataVault)
    {
        DataVault = dataVault;
        Loader = new DataVaultLoader(DataVault);
        // This is the initial name only; OnInitialize overwrites both this and the loader's name
        // with the created table's full name.
        TempTableName = "DataVaultTempTable";
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        
        // Runs after base.OnInitialize so that TempTable exists, and keeps the loader and this
        // class on the same full table name.
        Loader.TempTableName = TempTableName = TempTable!.FullTableName;
        Loader.SetTempTableInfos(Loader.EntityInsertInfos, TempTableLayout!);
        
        // Throws if CreateTempTableLayout has not run yet, because the processor is built there.
        if (_layoutProcessor == null)
        {
            throw new InvalidOperationException();
        }
        _layoutProcessor.Initialize();
    }

    protected override void CreateTempTableLayout()
    {
        TempTableLayout = GetTempTableLayout();

        _layoutProcessor = new LayoutExpressionProcessor(
            Context,
            TempTableLayout,
            FunctionList.GetFunctions(this).ToArray());
    }

    private DbLayout GetTempTableLayout()
    {
        var layout = Loader.SetupTempTable();
        Loader.SetupEntityInsertInfos(layout);

        // The anchor is the info of the loader's main entity. If either the anchor or the insert
        // infos is missing, the layout cannot be built and InvalidOperationException is thrown.
        var anchorInfo = Loader.GetInfo(Loader.MainEntityName!);
        var entityInsertInfos = Loader.EntityInsertInfos;

        if (anchorInfo == null || entityInsertInfos == null)
        {
            throw new InvalidOperationException();
        }
        
        var tempTableEltHelper = new DvTempTableEltHelper(entityInsertInfos, anchorInfo);
        
        // Only fields of type LdtsField get an expression, computed by DvTempTableEltHelper, and
        // each such field is also recorded in FieldsSetInTempTable.
        var scdFieldTypesThatNeedExpressions = new[] { ScdFieldType.LdtsField };
        
        foreach (var field in layout.DbFields)
        {
            if (scdFieldTypesThatNeedExpressions.Contains(field.ScdFieldType))
            {
                field.Expression = tempTableEltHelper.GetFieldValueExpression(field)?.Expression;
                entityInsertInfos.FieldsSetInTempTable.Add(field.ColumnName);
            }
        }

        // The RsrcField gets no expression here, but it is still recorded in FieldsSetInTempTable
        // as filled in the temp table.
        var rsrcField = layout.Fields.Cast<DbLayoutField>().FirstOrDefault(f => f.ScdFieldType == ScdFieldType.RsrcField);
        if (rsrcField != null)
        {
            entityInsertInfos.FieldsSetInTempTable.Add(rsrcField.ColumnName);
        }

        return layout;
    }

    public override void Process(RecordObject obj)
    {
        // Expressions are applied first so that computed field values are already on the record
        // when the base class handles it.
        _layoutProcessor?.Process(obj);
        base.Process(obj);
    }

    /// <summary>
    /// All raw vault inserts share one transaction. A failing command is reported and the loop goes
    /// on, and any failure rolls back the whole raw vault load.
    /// </summary>
    protected override void BuildAndRunSqlScripts()
    {
        try
        {
            Context.AddTrace(Localizable.Messages.LoadingRawVault.Text, TraceSeverity.Metadata);

            using var tx = Provider.BeginTransaction(Connection,
                Localizable.Strings.RawVault, System.Data.IsolationLevel.Unspecified);

            var errorOccurred = false;

            foreach (var sql in Loader.BuildInsertToDvTableCommands())
            {
                try
                {
                    // The affected-row count is logged using the message template, which carries
                    // the command's description.
                    ExecuteNonQuery(GenerateSqlScript(sql), tx, "{0} items affected while executing " + sql.Description);
                }
                catch (Exception ex)
                {
                    RaiseUnhandledExceptionWithCommand(ex, sql);
                    errorOccurred = true;
                }
            }

            if (errorOccurred)
            {
                tx.Rollback();
                return;
            }
            
            tx.Commit();
            Context.AddTrace(Localizable.Messages.RawVaultLoadedSuccessfully.Text, TraceSeverity.MajorLevel1);
            // Runs only after the raw vault commit. An exception from the business vault stage
            // reaches the outer catch, but the raw vault data stays committed.
            LoadBusinessVault();
        }
        catch (Exception ex)
        {
            // Errors outside the command loop, such as failing to start the transaction, are
            // reported here instead of propagating.
            RaiseUnhandledException(ex);
        }
    }

    private void RaiseUnhandledExceptionWithCommand(Exception ex, SqlCommandWithDescription command)
    {
        var errorinfo = new ErrorInfo(ex)
        {
            AdditionalData = "Command: " + command.Description,
        };

        RaiseUnhandledException(errorinfo);
    }

    private string GenerateSqlScript(SqlCommandWithDescription sql)
    {
        // A command entry with a null Command yields an empty string as its script.
        if (sql.Command != null)
        {
            return DbInfo.CreateSqlCodeGenerator(sql.Command).GenerateSql();
        }

        return string.Empty;
    }

    private void LoadBusinessVault()
    {
        bool pitLoadNeeded = Loader.IsEntityLoadNeeded(DataModelEntityType.PointInTime);
        bool bridgeLoadNeeded = Loader.IsEntityLoadNeeded(DataModelEntityType.Bridge);
        bool effSatLoadNeeded = Loader.IsEntityLoadNeeded(DataModelEntityType.EffectivitySatellite);
        bool statusTrackingSatNeeded = Loader.IsEntityLoadNeeded(DataModelEntityType.StatusTrackingSatellite);

        // The business vault trace is written once, and only when at least one of the four entity
        // types needs loading.
        if (new[] { pitLoadNeeded, bridgeLoadNeeded, statusTrackingSatNeeded, effSatLoadNeeded }
            .Any(x => x))
        {
            Context.AddTrace(Localizable.Messages.LoadingBusinessVault.Text, TraceSeverity.Metadata);
        }

        var pdInfo = DataVault.DbInfo.GetProvider().PushdownInfo;

        // Loads run in a fixed order: point-in-time, bridge, effectivity satellite, then status
        // tracking satellite. Each method opens and ends its own transaction, so a failure in one
        // does not undo loads already committed.
        if (pitLoadNeeded)
        {
            LoadPointInTimeTable(pdInfo);
        }

        if (bridgeLoadNeeded)
        {
            LoadBridgeTable(pdInfo);
        }

        if (effSatLoadNeeded)
        {
            LoadEffectivitySatellite(pdInfo);
        }

        if (statusTrackingSatNeeded)
        {
            LoadStatusTrackingSatellite(pdInfo);
        }
    }

    private void LoadStatusTrackingSatellite(DbProviderPushdownInfo pdInfo)
    {
        using var tx = Provider.BeginTransaction(Connection,
            DataModelEntityType.StatusTrackingSatellite.GetDescription(), System.Data.IsolationLevel.Unspecified);
        // All commands share this transaction. If any command fails, the remaining ones still run,
        // and then the whole transaction is rolled back.
        var loadCommand = Loader.BuildStatusSatLoadCommands(pdInfo);

        var errorOccurred = false;

        foreach (var command in loadCommand)
        {
            try
            {
                ExecuteNonQuery(
                    GenerateSqlScript(command), tx, "{0} items affected while executing " + command.Description);
            }
            catch (Exception ex)
            {
                RaiseUnhandledExceptionWithCommand(ex, command);
                errorOccurred = true;
            }
        }

        if (errorOccurred)
        {
            tx.Rollback();
            return;
        }

        tx.Commit();
    }

    private void LoadEffectivitySatellite(DbProviderPushdownInfo pdInfo)
    {
        using var tx = Provider.BeginTransaction(Connection,
            DataModelEntityType.EffectivitySatellite.GetDescription(), System.Data.IsolationLevel.Unspecified);
        var loadCommand = Loader.BuildEffectivitySatelliteLoadCommands(pdInfo);

        var errorOccurred = false;

        foreach (var command in loadCommand)
        {
            try
            {
                ExecuteNonQuery(
                    GenerateSqlScript(command), tx, "{0} items affected while executing " + command.Description);
            }
            catch (Exception ex)
            {
                RaiseUnhandledExceptionWithCommand(ex, command);
                errorOccurred = true;
            }
        }

        if (errorOccurred)
        {
            tx.Rollback();
            return;
        }

        tx.Commit();
        Context.AddTrace(Localizable.Messages.EffectivitySatLoadedSuccessfully.Text, TraceSeverity.MajorLevel1);
    }

    private void LoadBridgeTable(DbProviderPushdownInfo pdInfo)
    {
        using var tx = Provider.BeginTransaction(Connection,
            DataModelEntityType.Bridge.GetDescription(), System.Data.IsolationLevel.Unspecified);
        var loadCommand = Loader.BuildBridgeLoadCommands(pdInfo);

        var errorOccurred = false;

        foreach (var command in loadCommand)
        {
            try
            {
                ExecuteNonQuery(
                    GenerateSqlScript(command), tx, "{0} items affected while executing " + command.Description);

                // A success trace is written after each command, and once more after the commit
                // below.
                Context.AddTrace(Localizable.Messages.BridgeLoadedSuccessfully.Text, TraceSeverity.MajorLevel1);
            }
            catch (Exception ex)
            {
                RaiseUnhandledExceptionWithCommand(ex, command);
                errorOccurred = true;
            }
        }

        // On failure this returns without calling Commit or Rollback, leaving the open transaction
        // to the using declaration's dispose.
        if (errorOccurred)
        {
            return;
        }

        tx.Commit();
        Context.AddTrace(Localizable.Messages.BridgeLoadedSuccessfully.Text, TraceSeverity.MajorLevel1);
    }

    private void LoadPointInTimeTable(DbProviderPushdownInfo pdInfo)
    {
        using var tx = Provider.BeginTransaction(Connection,
            DataModelEntityType.PointInTime.GetDescription(), System.Data.IsolationLevel.Unspecified);
        // The point-in-time load is a single command. On failure it is reported and nothing is
        // committed.
        var loadCommand = Loader.BuildPointInTimeLoadCommands(pdInfo);

        try
        {
            ExecuteNonQuery(
                GenerateSqlScript(loadCommand), tx, "{0} items affected while executing " + loadCommand.Description);
            tx.Commit();
            Context.AddTrace(Localizable.Messages.PointInTimeLoadedSuccessfully.Text, TraceSeverity.MajorLevel1);
        }
        catch (Exception ex)
        {
            RaiseUnhandledExceptionWithCommand(ex, loadCommand);
        }
    }
}
