/*
 * Loads data into Salesforce through a bulk API client, creating one bulk job per filled
 * container. OnInitialize opens a connection only long enough to build the shared SfClient, and it
 * resets JobList. Each SendDataToDatabase then creates a CSV job for the configured operation,
 * uploads the container's whole text, marks the upload complete and records the job in JobList.
 * Later, OnClose and OnTerminate walk JobList with the same client. They either report final
 * counts and write failed rows to an error file, or terminate the jobs. SfClient and JobList are
 * needed by every later call and are set only in OnInitialize.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.Salesforce;
using Salesforce.Ado.Net;
using Salesforce.BulkApi;

namespace Selmerel.Transfer
{
	internal class TableWriterSalesforceBulk : TableWriterWithBulkDataContainer
    {
        /// <summary>
        /// Fixed at construction; it names the job operation and decides whether an external id
        /// field is sent.
        /// </summary>
        private readonly SfJobOperation Operation;
        /// <summary>
        /// One entry per submitted container; OnClose and OnTerminate act on these jobs after
        /// loading ends.
        /// </summary>
        private List<SfJobInfo> JobList;
        /// <summary>
        /// Created in OnInitialize and shared by every job call; it stays null if construction
        /// failed there.
        /// </summary>
        private SfBulkApiClientv2 SfClient;
        private const long SalesforceLengthLimit = 10000000L;

        public TableWriterSalesforceBulk(TableWriterContext context, SfJobOperation operation) : base(context)
        {
            Operation = operation;
        }

        protected override IBulkLoadDataContainer CreateContainer()
        {
            return new BulkLoadFileSalesforce(WriterContext);
        }

        /// <summary>
        /// Requests termination of each recorded job, then runs the base termination. Any exception
        /// is traced instead of thrown, and one raised before base.OnTerminate also skips it and
        /// the remaining jobs.
        /// </summary>
        protected override void OnTerminate()
        {
            try
            {
                foreach (var item in JobList)
                {
                    var job = item;
                    if (job != null)
                    {
                        TraceWriter.WriteJobTrace(TraceEvent.Generic, Selmerel.Localization.Localizable.Messages.TerminatingSalesforceBulkLoadJob.Text, null);
                        job = AsyncHelpers.RunAndResult(() => SfClient.UpdateStatusTerminate(job));
                    }
                }
                base.OnTerminate();
            }
            catch(Exception ex)
            {
                TraceWriter.WriteJobTrace(ex.Message, TraceSeverity.Error, TraceEvent.Generic, null);
            }
        }

        /// <summary>
        /// Runs base.OnClose first, then finalises each job whose state is not Closed. While
        /// terminating, the job is aborted. Otherwise its status is refreshed and its counts
        /// traced, and if any rows failed, those rows are written to an error file.
        /// </summary>
        protected override void OnClose()
        {
            try
            {
                base.OnClose();
                var errorFilePath = string.Empty;

                foreach (var item in JobList)
                {
                    var job = item;
                    if (job != null && job.State != Selmerel.Localization.Localizable.Strings.Closed)
                    {
                        if (IsTerminating)
                        {
                            job = AsyncHelpers.RunAndResult(() => SfClient.UpdateStatusTerminate(job));
                        }
                        else
                        {
                            job = AsyncHelpers.RunAndResult(() => SfClient.GetJobStatus(job));
                            // The batch total traced is the size of JobList, so it is the same for
                            // every job rather than a per-job figure.
                            TraceWriter.WriteJobTrace(TraceEvent.Generic, string.Format(Selmerel.Localization.Localizable.Messages.CompletingSalesforceBulkLoadJob_TotalBatchesP0.Text, JobList.Count), null);
                            TraceWriter.WriteJobTrace(TraceEvent.Generic, string.Format(Selmerel.Localization.Localizable.Messages.SalesforceBulkLoadJobCompleted_TotalBatchesP0_TotalRecordsP1_RecordsFailedP2.Text, JobList.Count, job.NumberRecordsProcessed, job.NumberRecordsFailed), null);

                            if (job.NumberRecordsFailed != 0)
                            {
                                // The file name joins the monitoring name, writer name and
                                // monitoring id, so every failing job appends its rows to the same
                                // file, the one path traced.
                                errorFilePath = FilePath.Combine(TempFileManager.TempDirectory, $"{FilePath.GetFileNameWithoutExtension(Context.MonitoringInfo.Name)}_{Name}_{Context.MonitoringInfo.Id}.csv");
                                AsyncHelpers.RunAndWait(() => SfClient.WriteErrorFile(job, errorFilePath));
                            }
                        }
                    }
                }

                // The path is traced once after all jobs, and only when some job reported failed
                // records.
                if (!string.IsNullOrEmpty(errorFilePath))
                {
                    TraceWriter.WriteTraceWithFilePath(TraceEvent.Generic, Selmerel.Localization.Localizable.Messages.ErrorRecordInformationWrittenTo.Text, errorFilePath);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Must run before any send, since it creates JobList and SfClient; the connection is
        /// needed only while the client is built and is released in the finally.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            var con = (SfConnection)AcquireConnection();
            con.Open();
            JobList = new List<SfJobInfo>();

            try
            {
                SfClient = new SfBulkApiClientv2(con);
            }
            catch(Exception ex)
            {
                // A failure to build the client is traced and not rethrown, which leaves SfClient
                // null.
                TraceWriter.WriteJobTrace(ex.Message, TraceSeverity.Error, TraceEvent.Generic, null);
            }
            finally
            {
                if (con != null)
                {
                    ReleaseConnection(con);
                }
            }
        }

        /// <summary>
        /// Each container becomes its own bulk job: create it, upload, mark it complete, trace the
        /// row count, then keep the job for OnClose.
        /// </summary>
        protected override void SendDataToDatabase(IBulkLoadDataContainer file, IDbConnection connection)
        {
            try
            {
                var job = CreateJob();
                if(job == null)
                {
                    // A null job stops this batch; like any failure here, it is rethrown as a
                    // TransferException carrying only the message.
                    throw new Exception(Selmerel.Localization.Localizable.Messages.SalesforceUnableCreateJob.Text);
                }
                job = UploadFileToJob(file, job);

                TraceWriter.WriteJobTrace(TraceEvent.Generic, string.Format(Selmerel.Localization.Localizable.Messages.SalesforceBulkLoadBatchSubmited_TotalRecordsP0.Text, file.WrittenCount), null);
                JobList.Add(job);
            }
            catch(Exception ex)
            {
                throw new TransferException(ex.Message, null);
            }
            finally
            {
                // The container is closed whether or not the upload succeeded.
                file.Close();
            }

        }

        /// <summary>
        /// Requires the container to expose its content as a string; the whole CSV text is sent in
        /// one upload, then the job is marked complete and the updated job info is returned.
        /// </summary>
        private SfJobInfo UploadFileToJob(IBulkLoadDataContainer file, SfJobInfo job)
        {
            var delimitedFile = (IBulkLoadDataContainerString)file;
            AsyncHelpers.RunAndWait(() => SfClient.UploadDataToSaleForce(delimitedFile.GetString(), job));            
            return AsyncHelpers.RunAndResult(() => SfClient.UpdateStatusComplete(job));
        }

        /// <summary>
        /// Blocks on the async client. The operation name is lowercased, so Upsert becomes
        /// "upsert". Only an upsert sends an external id field: the first key field name, or null
        /// when there is none.
        /// </summary>
        private SfJobInfo CreateJob()
        {
            var request = new SfJobRequest
            {
                ContentType = SfJobContentType.CSV.GetName(),
                Operation = Operation.GetName().ToLower(),
                Object = WriterContext.DbInfo.TableInfo.Name
            };

            if (Operation == SfJobOperation.Upsert)
            {
                request.ExternalIdFieldName = WriterContext.KeyFieldNames.FirstOrDefault();
            }

            return SfClient.CreateJob(request).GetAwaiter().GetResult();
        }

        /// <summary>
        /// CSV container for bulk jobs: a header row is written first, nulls become empty text, and
        /// timestamps use the round-trip "o" format.
        /// </summary>
        internal class BulkLoadFileSalesforce : BulkLoadDataContainerDelimitedFile
        {
            public BulkLoadFileSalesforce(TableWriterContext context) : base(context)
            {
            }

            protected override void SetDelimitedWriterOptions(DelimitedLayout layout)
            {
                // Base options are applied first, so the settings below override them.
                base.SetDelimitedWriterOptions(layout);

                var options = layout.WriterOptions;
                options.NullText = string.Empty;
                options.FirstRowContainsHeaders = true;

                layout.SetFormat(DataType.TimeStamp, "o");
            }
        }
    }
}
