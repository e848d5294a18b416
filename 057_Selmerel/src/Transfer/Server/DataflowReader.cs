using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using System.Collections.Concurrent;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// A class representing a DataflowReader that can read records from a source.
    /// </summary>
    public abstract class DataflowReader : ProcessorBase, IRecordReader
    {
        /// <summary>
        /// Cancellation token source used to cancel the reading of records.
        /// </summary>
        private readonly CancellationTokenSource CancelTokenSource;

        /// <summary>
        /// Blocking collection containing items to be returned.
        /// </summary>
        private readonly BlockingCollection<IDataObject> ItemsToReturn;

        private IServerComponentHost _host;

        /// <summary>
        /// A collection of parameters used in the DataflowReader.
        /// </summary>
        public List<ParameterInfoBase> Parameters;

        /// <summary>
        /// Represents a reader pipeline that reads data from a dataflow.
        /// </summary>
        private DataflowPipelineServerPreview Pipeline;

        public FlowDocumentItemAction PreviewAction;

        /// <summary>
        /// JobOptions is an abstract property that returns an instance of the JobOptions class.
        /// It is used to store and retrieve options related to a job.
        /// </summary>
        protected abstract JobOptions JobOptions { get; }

        /// Represents a DataflowReader that can read records from a data source.
        protected DataflowReader(IServerComponentHost host = null)
        {
            _host = host;
            CancelTokenSource = JaldaLinContext.CreateTaskTokenSource();
            ItemsToReturn = new BlockingCollection<IDataObject>();
            Parameters = new List<ParameterInfoBase>();
        }

        protected string DataflowPath { get; set; }

        public IMetaObject Meta { get; protected set; }

        /// <summary>
        /// Gets the current record being processed.
        /// </summary>
        /// <value>The current record.</value>
        public IDataObject CurrentRecord { get; private set; }

        public bool Read()
        {
            try
            {
                // Once the pipeline has called CompleteAdding and every queued record has been
                // taken, the reader reports end of data without blocking.
                if (ItemsToReturn.IsCompleted) return false;

                // Blocks until the pipeline adds a record, adding completes, or the reader is
                // cancelled by terminate or close; the last two leave through the catch blocks
                // below.
                CurrentRecord = ItemsToReturn.Take(CancelTokenSource.Token);

                return true;
            }
            catch (InvalidOperationException)
            {
                // Take throws InvalidOperationException when adding completes while it waits,
                // which is a normal end of data.
                return false; // Queue is completed or closed / canceled
            }
            catch (OperationCanceledException)
            {
                // Cancellation by OnTerminate or OnClose ends reading quietly rather than as an
                // error.
                return false; // Queue is completed or closed / canceled
            }
            catch (Exception ex)

            {
                // Any other failure is reported through the processor's error channel, and reading
                // stops.
                RaiseUnhandledException(ex);
                return false;
            }
        }

        /// <summary>
        /// Builds the Dataflow Document, which is used for Server-side Flow Execution.
        /// </summary>
        protected abstract DataflowDocument BuildDataflow();

        /// <summary>
        /// Returns the archive path and configuration path, which are used to create a Dataflow Document.
        /// </summary>
        protected abstract (string ArchivePath, string ConfigPath) GetArchiveAndConfigPaths();

        /// <summary>
        /// Initializes a Job instance using the given DataflowDocument.
        /// </summary>
        /// <param name="dataflow">The DataflowDocument to use for initializing the Job instance.</param>
        /// <returns>A new Job instance initialized with the given DataflowDocument.</returns>
        private Job InitializeJob(DataflowDocument dataflow)
        {
            var archiveAndConfigPaths = GetArchiveAndConfigPaths();

            var previewSettings = CreatePreviewSettings();

            DataPreviewSettings CreatePreviewSettings()
            {
                return new DataPreviewSettings
                {
                    ActionName = dataflow.PreviewAction.Name,
                    PreviewType = DataPreviewType.ActionPreview,
                    MaxRecordsToProcess = 0
                };
            }

            return CreateJob();

            Job CreateJob()
            {
                var job = new Job(dataflow, dataflow.Name)
                {
                    IsPreview = true,
                    PreviewSettings = previewSettings,
                    CancellationTokenSource = JaldaLinContext.CreateTaskTokenSource(),
                    JobOptions = JobOptions,
                    ArchivePath = archiveAndConfigPaths.ArchivePath ?? dataflow.ArchivePath,
                    ConfigFilePath = archiveAndConfigPaths.ConfigPath
                };

                // An archive already loaded on the document is reused; otherwise one is created
                // from the job's archive path.
                job.Archive = dataflow?.Archive ?? LorlaviaArchive.Create(job.ArchivePath);

                return job;
            }
        }

        /// <summary>
        /// Performs initialization tasks.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            var dataflow = BuildDataflow();
            // BuildDataflow returns null after reporting its own error, so initialization stops
            // without starting a pipeline.
            if (dataflow is null) return;

            var job = InitializeJob(dataflow);
            var monitoringInfo = new DataflowMonitoringInfo();

            if (_host != null)
            {
                monitoringInfo.Host = job.Host = _host;
            }

            // Copies the resolved archive back onto the document so the pipeline and the job share
            // one archive.
            dataflow.ArchivePath = job.ArchivePath;
            dataflow.Archive = job.Archive;

            Pipeline = (DataflowPipelineServerPreview)DataflowPipelineServerPreview.Create(dataflow, dataflow.PreviewAction.Name, job, monitoringInfo);
            Pipeline.UnhandledException += Pipeline_UnhandledException;
            // Handlers are attached before Start so that no record or completion raised by the run
            // is missed.
            Pipeline.ReturnRecord += Pipeline_ReturnRecord;
            Pipeline.Completed += Pipeline_Completed;
            Pipeline.Initialize();
            Pipeline.Start();
            // Blocks the initializing thread until the pipeline finishes or reports an error, so a
            // failure surfaces from OnInitialize rather than from Read.
            WaitForCompletion(job);
        }

        private void WaitForCompletion(Job job)
        {
            while (!Pipeline.IsCompleted)
            {
                // An error leaves the loop early, since the pipeline may not reach IsCompleted
                // after failing.
                if (Pipeline.ErrorInfo != null) break;
                Task.Delay(100).Wait();
            }

            PostCompletion(job);
        }

        /// <summary>
        /// Method that handles the completion logic after a job has been executed.
        /// </summary>
        private void PostCompletion(Job job)
        {
            if (Pipeline.ErrorInfo != null)
            {
                // Cancels the job's own token source, which is separate from the reader's, before
                // surfacing the error.
                job.CancellationTokenSource.Cancel();
                throw new TransferException(Pipeline.ErrorInfo);
            }
        }

        private void Pipeline_Completed(object sender, EventArgs e)
        {
            // Lets Read drain the remaining records and then return false instead of blocking
            // forever.
            ItemsToReturn.CompleteAdding();
        }

        /// <summary>
        /// Handles the ReturnRecord event of the Pipeline. This method is called when a record is ready to be returned to the client.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">An instance of ReturnRecordEventArgs containing event data.</param>
        private void Pipeline_ReturnRecord(object sender, ReturnRecordEventArgs e)
        {

            // Records that arrive after termination are dropped.
            if (IsTerminating) return;

            try
            {
                IDataObject row = e.Processed;

                // Add with the token also unblocks if cancellation happens during the add; the
                // exception is routed to the error handler.
                if (!CancelTokenSource.IsCancellationRequested)
                    ItemsToReturn.Add(row, CancelTokenSource.Token);
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        /// <summary>
        /// Handles the UnhandledException event of the Pipeline object by re-raising the exception.
        /// </summary>
        private void Pipeline_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        /// <summary>
        /// Cancels the reading of records on termination.
        /// </summary>
        protected override void OnTerminate()
        {
            // Cancelled first so that a Read blocked in Take is released before the base
            // termination runs.
            CancelTokenSource.Cancel();
            base.OnTerminate();
        }

        /// <summary>
        /// Release unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">Whether the object is being disposed or not.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();

            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is called to perform disposal of resources used.
        /// </summary>
        protected override void OnClose()
        {
            CancelTokenSource?.Cancel();
            // Cancels reading before disposing the pipeline, so no consumer waits on a pipeline
            // that is going away.
            Pipeline?.Dispose();
            base.OnClose();
        }
    }
}
