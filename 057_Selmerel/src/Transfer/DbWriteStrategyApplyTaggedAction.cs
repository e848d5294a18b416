/*
 * Runs whatever action an earlier step tagged on each record: insert, update, delete, upsert, or
 * one of several skips. The port-based constructor works out from the mapped output ports which
 * database commands the strategy needs. The port-less constructor always needs insert, update and
 * delete. Upsert uses a native upsert command when one was prepared. Otherwise it checks existence
 * with the select command and then updates or inserts.
 */
using Selmerel.Core;
using Selmerel.Localization;
using WritePorts = Selmerel.Transfer.Dataflow.WritePorts;

namespace Selmerel.Transfer;

internal class DbWriteStrategyApplyTaggedAction : DbWriteStrategyWithKey
{
    /// <summary>
    /// Port flags passed by the caller. Only the port-based constructor sets them, and only
    /// IsPortMapped reads them while that constructor computes the Needs flags.
    /// </summary>
    private readonly WritePorts[] MappedElements;

    public DbWriteStrategyApplyTaggedAction(DbWriterBase writer, DbLayout layout, WritePorts[] ports, IFlowRuntimeContext context) : base(writer, layout, context)
    {
        var provider = layout.WriterOptions.DbInfo.GetProvider();

        // Local function, separate from the inherited CanUsePassthru property: it is true only
        // when the provider has native upsert and bulk insert is switched on.
        bool CanUsePassthru(IDbProvider dbProvider) => dbProvider.SupportsUpsert && Options.UseBulkInsert;

        MappedElements = ports;
        NeedsDelete = IsPortMapped(WritePorts.Delete);
        // Take a mapped Upsert port without passthru: emulating it needs update, insert and the
        // existence select. With passthru, such as a provider that supports upsert plus bulk
        // insert, only NeedsUpsert is set.
        NeedsUpdate = IsPortMapped(WritePorts.Update) || (IsPortMapped(WritePorts.Upsert) && !CanUsePassthru(provider));
        NeedsInsert = IsPortMapped(WritePorts.Insert) || (IsPortMapped(WritePorts.Upsert) && !CanUsePassthru(provider));
        NeedsSelect = IsPortMapped(WritePorts.Update) && !CanUsePassthru(provider) || (IsPortMapped(WritePorts.Upsert) && !CanUsePassthru(provider));
        // PostgreSql and Snowflake also get the upsert command when passthru is not possible.
        NeedsUpsert = (IsPortMapped(WritePorts.Upsert) && CanUsePassthru(provider)) || ((provider.ProviderType == DataProviderType.PostgreSql || provider.ProviderType == DataProviderType.Snowflake) && IsPortMapped(WritePorts.Upsert) && !CanUsePassthru(provider));
        NeedsDeleteWithTempTable = false;
    }

    public DbWriteStrategyApplyTaggedAction(DbWriterBase writer, DbLayout layout, IFlowRuntimeContext context) : base(writer, layout, context)
    {
        NeedsInsert = true;
        NeedsDelete = true;
        NeedsUpdate = true;
        NeedsSelect = false;
        NeedsDeleteWithTempTable = layout.WriterOptions.RecordNotInSourceAction == RecordNotInSourceAction.Delete;
    }

    private bool IsPortMapped(WritePorts port)
    {
        // Because HasFlag is used, a combined port value counts as mapping each flag it contains.
        return MappedElements.Any(mapped => mapped.HasFlag(port));
    }

    protected override void WriteRecord(RecordObject record)
    {
        switch (record.WriteStrategyAction)
        {
            case WriteStrategyAction.Insert:
                CommandSet.InsertRecord(record);
                break;

            case WriteStrategyAction.Update:
                CommandSet.UpdateRecord(record);
                break;

            case WriteStrategyAction.Delete:
                CommandSet.DeleteRecord(record, true);
                break;

            // The skip variants send no command, so the record is marked here and completion is
            // raised directly.
            case WriteStrategyAction.Skip:
                record.DatabaseAction = DatabaseAction.Skipped;
                RaiseWriteCompleted(record);
                break;

            case WriteStrategyAction.SkipConditionFailed:
                record.DatabaseAction = DatabaseAction.SkippedUpdateConditionFailed;
                RaiseWriteCompleted(record);
                break;

            case WriteStrategyAction.SkipIdentical:
                record.DatabaseAction = DatabaseAction.SkippedDatabaseRecordIdentical;
                RaiseWriteCompleted(record);
                break;

            case WriteStrategyAction.Upsert:
                UpsertRecord(record);
                break;

            // Error records keep their existing DatabaseAction and are only reported as complete.
            case WriteStrategyAction.Error:
                RaiseWriteCompleted(record);
                break;

            default:
                throw new TransferException(string.Format(Localizable.Messages.InvalidWriteStrategyActionP0Found_PleaseCheckThatDestinationIsPrecededByAWriteStrategy.Text, record.WriteStrategyAction), null);
        }
    }

    private void UpsertRecord(RecordObject record)
    {
        try
        {
            // A DbWriterCommandNull upsert means no native upsert was prepared, so the select
            // command checks existence instead.
            if (CommandSet.Upsert is not DbWriterCommandNull)
            {
                CommandSet.UpsertRecord(record);
                record.DatabaseAction = DatabaseAction.Upsert;
            }
            else if (RecordExists(record))
            {
                CommandSet.UpdateRecord(record);
                record.DatabaseAction = DatabaseAction.Updated;
            }
            else
            {
                CommandSet.InsertRecord(record);
                record.DatabaseAction = DatabaseAction.Inserted;
            }
        }
        catch (DbProviderException ex)
        {
            // Provider failures are attached to the record as a message carrying the SQL statement
            // instead of propagating. The record's DatabaseAction is then left unchanged.
            var message = new LogMessageInfo() { Message = ex.Message, ErrorInfo = new ErrorInfo(ex), SqlStatement = ex.AdditionalData };
            record.Messages.Add(message);
        }
    }
}
