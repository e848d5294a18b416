/*
 * Loads records into a Salesforce object through the Bulk API as CSV batches. OnInitialize borrows
 * a connection only long enough to create a job for the given operation. Each full container from
 * the base writer is then sent by SendDataToDatabase as one batch of CSV text. OnClose closes the
 * job, fetches it again to trace batch, processed and failed counts, and writes any failed records
 * to a CSV file in the temp directory. Termination, or a close while terminating, terminates the
 * job instead of completing it.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using Selmerel.Core;
using Selmerel.Localization;
using Salesforce.Ado.Net.SalesforceRestV1;
using Salesforce.BulkApi.SalesforceRestV1;
using Salesforce.BulkApi;

namespace Selmerel.Transfer
{
    class TableWriterSalesforceRestV1Bulk : TableWriterWithBulkDataContainer
    {
        private const int SalesforceMaxBatchSize = 10000;
        private const long SalesforceLengthLimit = 10000000;

        readonly SfJobOperation Operation;
        /// <summary>
        /// Holds the jobInfo returned by the most recent client call, and its state is compared in
        /// OnClose. It stays null if creating the job never succeeded, and then OnClose and
        /// OnTerminate leave the job alone.
        /// </summary>
        private jobInfo Job;
        private SfBulkApiClient SfClient;

        public TableWriterSalesforceRestV1Bulk(TableWriterContext context, SfJobOperation operation)
            : base(context)
        {
            this.Operation = operation;
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileSalesforce(WriterContext);
        }

        /// <summary>
        /// Cuts a batch at whichever limit comes first. For example, 10,000 short rows cut on the
        /// count, while 8,000 rows whose length reaches 10,000,000 cut on the length.
        /// </summary>
        protected override bool BatchLimitReached => Length >= SalesforceLengthLimit || WrittenCount >= SalesforceMaxBatchSize;

        protected override void OnTerminate()
        {
            if (Job != null)
            {
                TraceWriter.WriteJobTrace(TraceEvent.Generic, Localizable.Messages.TerminatingSalesforceBulkLoadJob.Text);
                // The returned jobInfo replaces Job, so a later close sees the new state.
                Job = SfClient.TerminateJob(Job.id);
            }

            base.OnTerminate();
        }

        protected override void OnClose()
        {
            // The base close flushes the last container and waits for the writer thread, so every
            // batch is submitted before the job is closed here.
            base.OnClose();

            // Skips a job that was never created or is already in the Closed state.
            if (Job == null || Job.state == Localizable.Strings.Closed)
                return;

            if (IsTerminating)
            {
                Job = SfClient.TerminateJob(Job.id);
                return;
            }

            TraceWriter.WriteJobTrace(TraceEvent.Generic,
                string.Format(Localizable.Messages.CompletingSalesforceBulkLoadJob_TotalBatchesP0.Text, Job.numberBatchesTotal));
            Job = SfClient.CloseJob(Job.id);
            // Job is fetched again after closing, and the counts traced below and the failure
            // check come from this result.
            Job = SfClient.GetCompletedJob(Job.id);
            TraceWriter.WriteJobTrace(TraceEvent.Generic,
                string.Format(Localizable.Messages.SalesforceBulkLoadJobCompleted_TotalBatchesP0_TotalRecordsP1_RecordsFailedP2.Text, Job.numberBatchesTotal,
                    Job.numberRecordsProcessed, Job.numberRecordsFailed));
            // Failed records go to a CSV file named from the monitoring name without its
            // extension, this writer's Name and the monitoring Id.
            if (Job.numberRecordsFailed != 0)
            {
                // Generate file path to write error records
                var path = FilePath.Combine(TempFileManager.TempDirectory,
                    $"{FilePath.GetFileNameWithoutExtension(Context.MonitoringInfo.Name)}_{Name}_{Context.MonitoringInfo.Id}.csv");
                // Write error records to the file
                SfClient.WriteBatchResults(Job.id, path);
                TraceWriter.WriteTraceWithFilePath(TraceEvent.Generic, Localizable.Messages.ErrorRecordInformationWrittenTo.Text, path);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // The connection is needed only to build the client and create the job, and the
            // finally block releases it even if job creation throws.
            var conn = (SfConnection)AcquireConnection();
            try
            {
                // Create a Salesforce bulk api Job
                SfClient = new SfBulkApiClient(conn, Encoding.UTF8);
                var request = new SfCreateJobRequest
                {
                    ContentType = SfJobContentType.CSV,
                    Operation = Operation,
                    Object = WriterContext.DbInfo.TableInfo.Name
                };

                if (Operation == SfJobOperation.Upsert)
                {
                    // Upsert uses the first key field as the external id field, and with no key
                    // fields FirstOrDefault leaves it null.
                    request.ExternalIdFieldName = WriterContext.KeyFieldNames.FirstOrDefault();
                }

                Job = SfClient.CreateJob(request);
            }
            finally
            {
                if (conn != null)
                    ReleaseConnection(conn);
            }
        }

        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            // CreateContainer supplies BulkLoadFileSalesforce, and its whole content is read as
            // one string and sent as a single batch.
            var csvFile = (IBulkLoadDataContainerString)file;

            // Send Data
            var request = new SfCreateBatchRequest
            {
                JobId = Job.id,
                BatchContentType = SfBatchContentType.Csv,
                BatchContents = csvFile.GetString()
            };

            var batchInfo = SfClient.CreateBatch(request);

            TraceWriter.WriteJobTrace(TraceEvent.Generic, string.Format(Localizable.Messages.SalesforceBulkLoadBatchSubmited_TotalRecordsP0.Text, file.WrittenCount));
        }

        internal class BulkLoadFileSalesforce : BulkLoadDataContainerDelimitedFile
        {
            public BulkLoadFileSalesforce(TableWriterContext context)
                : base(context)
            {
            }

            /// <summary>
            /// Nulls are written as empty text and a header row comes first, since Bulk API CSV
            /// maps columns by header name. Date fields use the "s" sortable pattern, such as
            /// yyyy-MM-ddTHH:mm:ss.
            /// </summary>
            protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
            {
                base.SetDelimitedWriterOptions(layout);

                var options = layout.WriterOptions;
                options.NullText = string.Empty;
                options.FirstRowContainsHeaders = true;
                layout.SetFormat(DataType.Date, "s");
            }
        }
    }
}
