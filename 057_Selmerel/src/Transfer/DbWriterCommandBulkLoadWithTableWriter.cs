using Selmerel.Core;

namespace Selmerel.Transfer;

internal abstract class DbWriterCommandBulkLoadWithTableWriter : DbWriterCommandBase
{
    private ITableWriterWithBulkDataContainer TableWriter;

    protected DbWriterCommandBulkLoadWithTableWriter(CommandSetBase commandSet) : base(commandSet)
    {
    }

    protected abstract ITableWriterWithBulkDataContainer CreateTableWriter(TableWriterContext context);

    protected override void OnInitialize()
    {
        base.OnInitialize();
        var context = CreateTableWriterContext();
        TableWriter = CreateTableWriter(context);
        // Errors raised by the table writer are forwarded as this command's own unhandled
        // exceptions.
        TableWriter.UnhandledException += (_, info) => { RaiseUnhandledException(info); };

        if (TableWriter is ISupportsWriteCompleteNotification writeCompleteListener)
        {
            writeCompleteListener.WriteCompleted += (_, args) => { RaiseWriteCompleted(args.Record); };
        }

        TableWriter.Initialize();
    }

    public override void Execute(RecordObject record)
    {
        // Records with errors are skipped only when DoNotProcessRecordsWithErrors is set; they are
        // still reported as completed below.
        if (!RecordHasErrors(record) || !Layout.WriterOptions.DoNotProcessRecordsWithErrors)
        {
            TableWriter.Write(record);
        }

        // A writer that sends its own completion notices reports records after writing them;
        // otherwise every record is reported here straight away.
        if (TableWriter is not ISupportsWriteCompleteNotification)
            RaiseWriteCompleted(record);
    }

    private bool RecordHasErrors(RecordObject record)
    {
        // CheckForNulls adds messages to the record, so ErrorCount must be read after this call.
        Layout.CheckForNulls(record, false);

        return record.Messages.ErrorCount > 0;
    }

    protected override void OnCompleteWriting()
    {
        TableWriter?.Close();
        base.OnCompleteWriting();
    }

    protected override void OnTerminate()
    {
        TableWriter?.Terminate();
        base.OnTerminate();
    }
}
