/*
 * Runs a dataflow pipeline in real time from the document's first Source action. When the source
 * supports an event listener, a loop reads records from the Reader on background tasks; otherwise
 * a ReaderEventProcessor polls the source and raises an event for each record. Both paths take a
 * token from ProcessTokens before starting work on a record and add one back afterwards, so the
 * tokens available bound how many records are processed at once. Each record runs inside a
 * TransactionScope with a five-minute timeout, and a failure goes either to ProcessResponse or to
 * the job trace.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;

namespace Selmerel.Transfer.Dataflow
{
    class DataflowPipelineRtEvent : DataflowPipelineRtBase
    {
        protected readonly FlowDocumentItemAction InputAction;
        private DataflowChainItemBase ChainItem;
        private IReader Reader;
        /// <summary>
        /// Set by Stop (also reached through OnClose); the listener loop and NeedsToStop check it.
        /// </summary>
        private bool StopRequested;
        /// <summary>
        /// Counts transactions that had no record; any record resets it, and more than 10 slows the
        /// listener loop.
        /// </summary>
        private int FailedAttempts;
        private PollingEventProcessorBase EventProcessor;
        /// <summary>
        /// Holds the context of the most recently started record; HandleTransactionError reads its
        /// InputObject.
        /// </summary>
        private RtTransactionContext TransactionContext;

        public DataflowPipelineRtEvent(IServerComponentHost host, DataflowMonitoringInfo info, Job job, long jobId, DataflowChain chain) : base(info, job, jobId, chain)
        {
            InputAction = GetInputAction(Document);
            Host = host;
        }

        public DataflowPipelineRtEvent(RDataflowDocument document)
        {
            Document = document;
            InputAction = GetInputAction(Document);
        }

        /// <summary>
        /// Returns the first action in document order whose template type is Source, or null when
        /// there is none.
        /// </summary>
        private static FlowDocumentItemAction GetInputAction(DataflowDocument document)
        {
            foreach (FlowDocumentItemAction action in document.Actions)
            {
                if (action.ItemData.TemplateType == FlowActionTemplateType.Source)
                {
                    return action;
                }
            }
            return null;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Both the chain item and its reader are looked up in Chain.AllItems by the input
            // action's name.
            ChainItem = Chain.AllItems[InputAction.Name];
            Reader = (IReader)Chain.AllItems[InputAction.Name].Processor;

        }


        public virtual void Stop()
        {
            StopRequested = true;
        }

        protected override void OnStart()
        {
            try
            {
                // Event-listener sources use the token-driven read loop; all other sources are
                // polled.
                if (InputAction.ItemData is ISupportsEventListener)
                {
                    RunListenerQueueLoop();
                    return;
                }

                RunSourcePollingLoop();
            }

            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }

        }

        private void RunListenerQueueLoop()
        {
            try
            {
                // The loop runs on its own task, so OnStart returns immediately.
                var listener = new Task(ProcessRecordsThread, Cancellation.Token);
                listener.Start();
            }
            catch (OperationCanceledException)
            {
            }
        }

        private void ProcessRecordsThread()
        {
            // Each pass waits for a free token, then reads and processes one record on a separate
            // task; that token is added back by ProcessNextRecord or ProcessNextTransaction.
            while (!StopRequested && !Cancellation.Token.IsCancellationRequested)
            {
                WaitIfIdle();
                ProcessTokens.Take(Cancellation.Token);
                Task.Factory.StartNew(ProcessNextRecord, Cancellation.Token);
            }

            if (StopRequested)
                Close();
        }

        private void RunSourcePollingLoop()
        {
            int pollingInterval = 0;

            if (Job.Subscriber != null)
                pollingInterval = Job.Subscriber.PollingIntervalSeconds;

            // A missing or non-positive subscriber interval falls back to 5 seconds; for example 0
            // becomes 5 and 30 stays 30.
            if (pollingInterval <= 0) pollingInterval = 5;
            
            EventProcessor = new ReaderEventProcessor(InputAction.ItemData as DataflowItemDataSource, ChainItem.BuildContext(MonitoringInfo), pollingInterval);
            EventProcessor.UnhandledException += EventProcessor_UnhandledException;
            EventProcessor.EventOccurred += EventProcessor_EventOccurred;


            // Both handlers are attached before the processor is initialized and started.
            EventProcessor.Initialize();
            EventProcessor.Start();
        }



        private void EventProcessor_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e);
        }

        private void EventProcessor_EventOccurred(object sender, EventProcessorEventArgs e)
        {
            // Null records are ignored, as are all records once stopping. Taking a token blocks
            // the event thread until a slot is free, and a cancellation during that wait is
            // swallowed.
            if (e.Record != null && !NeedsToStop)
            {
                // Request permission to proceed with the processing of a new message.
                try
                {
                    ProcessTokens.Take(Cancellation.Token);
                    Task.Factory.StartNew(() => ProcessNextTransaction((RecordObject)e.Record), Cancellation.Token);
                }
                catch (OperationCanceledException)
                {
                }
            }
        }

        private void WaitIfIdle()
        {
            // After more than 10 consecutive empty reads, each loop pass first sleeps 500 ms.
            if (FailedAttempts > 10) Thread.Sleep(500);
        }

        protected override void OnClose()
        {
            // The input item is marked completed before the base close, and Stop then ends the
            // listener loop.
            ChainItem.IsChainItemCompleted = true;

            base.OnClose();

            Stop();
        }

        /// <summary>
        /// The caller already took one token, and every path gives exactly one back: a stop adds it
        /// here, a failed read adds it and rethrows, and a successful read leaves it to
        /// ProcessNextTransaction.
        /// </summary>
        private void ProcessNextRecord()
        {
            try
            {
                if (NeedsToStop)
                {
                    ProcessTokens.Add(0);
                    return;
                }

                RecordObject record;
                try
                {
                    record = Reader.Process();
                }
                catch
                {
                    // Returns the token taken for this call, since no record was read.
                    ProcessTokens.Add(0);
                    throw;
                }

                ProcessNextTransaction(record);
            }
            catch (Exception e)
            {
                RaiseUnhandledException(e);
            }
        }

        private bool NeedsToStop => IsTerminating || StopRequested || Cancellation.IsCancellationRequested;

        private void ProcessNextTransaction(RecordObject record)
        {
            try
            {
                ProcessTransaction(record);
            }
            finally
            {
                // In finally, so the token is added back even when processing throws.
                ProcessTokens.Add(0, Cancellation.Token);
            }
        }

        /// <summary>
        /// No-op hook, called with null after each record and with the exception when a transaction
        /// fails.
        /// </summary>
        protected virtual void ProcessResponse(Exception ex = null) {}

        private void ProcessTransaction(RecordObject record)
        {
            try
            {
                using (var scope = new TransactionScope(TransactionOption, new TimeSpan(0, 5, 0)))
                {
                    // A null record still completes the scope but counts as a failed attempt.
                    if (record != null)
                    {
                        ProcessRecord(record);
                    }
                    else
                    {
                        Interlocked.Increment(ref FailedAttempts);
                    }

                    scope.Complete();
                }
            }
            catch (Exception ex)
            {
                // With an output action outside preview, the failure goes to ProcessResponse;
                // otherwise it is written to the job trace.
                if (OutputAction != null && !Document.IsPreviewDocument)
                {
                    ProcessResponse(ex);
                }
                else
                {
                    HandleTransactionError(TransactionContext.InputObject, ex);
                }
            }
        }

        private TransactionScopeOption TransactionOption
        {
            get
            {
                // Without a subscriber that asks for distributed transactions, the scope
                // suppresses any ambient transaction.
                if (Job?.Subscriber == null || !Job.Subscriber.UseDistributedTransaction)
                {
                    return TransactionScopeOption.Suppress;
                }

                return TransactionScopeOption.RequiresNew;
            }
        }

        /// <summary>
        /// Creates a new transaction context for each record and stores it both on the task and in
        /// the shared field. The starting item processes the record at index 0, and RunTask then
        /// hands it to the following steps. Connections close in finally, and ProcessResponse runs
        /// even when processing throws.
        /// </summary>
        protected DataflowTask ProcessRecord(RecordObject record)
        {
            FailedAttempts = 0;
            var task = SharedResources.TaskPool.Take(ChainItem, record);
            task.Processed = record;
            try
            {
                task.TransactionContext
                    = TransactionContext = new RtTransactionContext(task.Instance, Chain) { InputObject = record };

                try
                {
                    TransactionContext[ChainItem.Name].Process(record, 0, null);
                    RunTask(task);
                }
                finally
                {
                    task.TransactionContext.CloseAllConnections();
                }

            }
            finally
            {
                ProcessResponse();
            }

            return task;
        }

        private void HandleTransactionError(object record, Exception ex)
        {
            MonitoringInfo.TraceWriter.WriteJobTrace(string.Format(Localization.Localizable.Messages.TransactionError_P0.Text, ex.Message),
                TraceSeverity.Error,(TraceEvent) 1060);
        }

        protected override void OnTerminate()
        {
            EventProcessor?.Stop();

            // Polling stops first, then cancelling the token ends the token waits in both paths
            // before the base termination runs.
            Cancellation.Cancel();
            base.OnTerminate();
        }
    }
}
