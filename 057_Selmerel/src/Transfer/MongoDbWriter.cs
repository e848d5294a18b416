/*
 * Writes records into a MongoDB collection through a helper and passes rejected records on to the
 * next step. Open gets the client, creates the helper and either drops and recreates or truncates
 * the collection; if both options are set, recreation wins. Each Write takes the record two
 * reference levels down, hands it to the helper, then builds a reject-port output and raises task
 * completion with it. Close calls the helper's FinishWriting, so Open must run first. Record error
 * traces are capped at five, followed by one summary trace.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using MongoDB.Driver;
using System.Linq;

namespace Selmerel.Transfer
{
    /// <summary>
    /// The MongoDbWriter class is responsible for writing data to MongoDB.
    /// </summary>
    public class MongoDbWriter : BaseWriter
    {
        /// <summary>
        /// Counts records with errors passed to WriteRecordErrorTrace; it keeps rising past the
        /// limit, so the summary line matches only once.
        /// </summary>
        private int errorTracesWritten;
        private const int maxErrorTracesToWrite = 5;

        private DataflowItemDataDestinationMongoDb ItemData { get; set; }
        private MongoClient client { get; set; }
        private MongoDbWriterHelper Helper { get; set; }

        public MongoDbWriter(IFlowRuntimeContext context, DataflowItemDataDestinationMongoDb itemData)
            : base(itemData.Layout, itemData.DbWriterOptions)
        {
            Context = context;
            ItemData = itemData;
            Options.DoNotProcessRecordsWithErrors = itemData.DoNotProcessRecordsWithErrors;
        }

        public override void Open()
        {
            client = ItemData.GetConnection().MongoClient;
            Helper = new MongoDbWriterHelper(ItemData);

            if (ItemData.DbWriterOptions.CreateNewTable)
            {
                Helper.DropAndCreateCollection(client);
                TraceWriter.WriteJobTrace(TraceEvent.InitialMessage, Localizable.Messages.MongoCollectionDroppedAndCreated.WithParams(ItemData._mongoCollectionName));
            }
            else if (ItemData.DbWriterOptions.TruncateCollection)
            {
                Helper.TruncateCollection(client);
                TraceWriter.WriteJobTrace(TraceEvent.InitialMessage, Localizable.Messages.MongoCollectionTruncate.WithParams(ItemData._mongoCollectionName));
            }

            _IsOpen = true;
        }

        protected override void Write(RecordObject record)
        {
            if (IsTerminating) return;

            // The incoming record's first reference holds a record whose own first reference is
            // the one written; the casts throw if that nesting is different.
            Helper.Write(client, (RecordObject)((RecordObject)record.Referenced[0]).Referenced[0], TraceWriter);
            record = BuildOutput(record);
            // Completion is raised even when BuildOutput returned null because nothing was
            // rejected.
            RaiseTaskCompleted(record);
        }

        private RecordObject BuildOutput(RecordObject mapped)
        {
            var output = DbWriteProcessorBase.BuildOutput(mapped, ItemData, (int)DestPortsForMongoDb.Rejected);
            if (output is not null)
            {
                // The rejected output gets the reject port's metadata and is placed at the
                // Rejected index of a new record built on the outbound metadata.
                output.Meta = ItemData.OutboundMeta.GetReferencedAt((int)DestPortsForMongoDb.Rejected);
                var reject = new RecordObject(ItemData.OutboundMeta);
                reject.SetReferenced(output, (int)DestPortsForMongoDb.Rejected);
                return reject;
            }

            return null;
        }

        protected override void WriteRecordErrorTrace(RecordObject record, string message = null, System.Exception ex = null)
        {
            if (!record.HasErrors) return;
            // Example: error records 1 to 5 are traced in full, the sixth writes only the summary,
            // and the seventh onward write nothing.
            if (++errorTracesWritten <= maxErrorTracesToWrite)
            {
                var rejected = record.Referenced[0] as RecordObject;
                rejected = rejected.Referenced[0] as RecordObject;
                
                // The inner record's messages are used if it has errors, otherwise those of the
                // outer record.
                rejected = rejected.HasErrors ? rejected : record;
                
                var messageInfo = rejected.Messages.Errors.FirstOrDefault() ?? rejected.Messages.First();

                message = Name + " - " + (message ?? messageInfo.Message);
                // Prefers the message's own ErrorInfo; otherwise one is built from the exception
                // and also stored on the writer's ErrorInfo, or null when no exception was given.
                var errorInfo = messageInfo.ErrorInfo ?? (ErrorInfo = ex == null ? null : new ErrorInfo(ex));

                TraceWriter.Write(new TraceItem
                {
                    ErrorInfo = errorInfo,
                    ActionName = Name,
                    Message = message,
                    Severity = TraceSeverity.Error,
                    TraceEvent = TraceEvent.RecordError
                });
            }
            else
            {
                if (errorTracesWritten == maxErrorTracesToWrite + 1)
                {
                    TraceWriter.Write(new TraceItem
                    {
                        ActionName = Name,
                        Message = $"{Name}: Record level errors found. First {maxErrorTracesToWrite} errors were written to trace. Please use Record Level Log transformation to get detailed error information for each record. ",
                        Severity = TraceSeverity.Error,
                        TraceEvent = TraceEvent.RecordError
                    });
                }
            }
        }

        protected override void OnClose()
        {
            // Relies on the client and helper created in Open.
            Helper.FinishWriting(client, TraceWriter);
            _IsOpen = false;
        }
    }
}
