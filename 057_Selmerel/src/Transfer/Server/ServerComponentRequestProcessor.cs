/*
 * Runs a persisted queue of server requests. Enqueue saves a request through a write connection,
 * and each Pulse drains the queue in batches and hands every request to the host. On start the
 * queue is cleared, so leftover requests are dropped and only counted in an info event. Failures
 * while saving, dequeuing, clearing or processing are raised as error events instead of being
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Transfer.Server
{
    /// <summary>
    /// Processes server requests that are stored in the queue.
    /// </summary>
    internal class ServerComponentRequestProcessor : ServerComponentBase, IServerComponentRequestProcessor
    {
        /// <summary>
        /// At most 10 requests are asked for per dequeue, and at most 4 of them run at once.
        /// </summary>
        private const int BatchSize = 10;
        private const int MaxDegreeOfParallelism = 4;

        private readonly ServerRequestPersister _persister;

        public ServerComponentRequestProcessor(IServerComponentHost host, ErrorInfo errorInfo) : base(host, errorInfo)
        {
            _persister = new ServerRequestPersister(host);
        }

        protected override DateTime TableLastModified => Host.LastUpdateDates.ServerRequestQueue;

        protected override ServerComponentTypes ComponentType => ServerComponentTypes.RequestProcessor;

        protected override bool IsDisabledForCloud => true;

        /// <summary>
        /// A failed save reaches the caller only as an error event, never as an exception.
        /// </summary>
        public void Enqueue(ServerRequest request) => Insert(request);

        private void Insert(ServerRequest request)
        {
            try
            {
                using var connection = Host.CreateAndOpenConnection(HostConnectionUsage.WriteWait);
                _persister.Save(request, connection);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        private IReadOnlyList<ServerRequest> DequeuePendingBatch()
        {
            try
            {
                return _persister.DequeueBatch(BatchSize);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }

            // An empty batch after an error ends the current Pulse loop instead of retrying
            // straight away.
            return Array.Empty<ServerRequest>();
        }

        protected override void OnStart()
        {
            base.OnStart();

            try
            {
                var deleted = _persister.ClearAll();
                if (deleted > 0)
                {
                    RaiseInfoEvent(Localizable.Messages.DeletedP0PendingRequestsFromServerRequestQueueForServerP1.Text, deleted, Host.Name);
                }
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _persister?.DisposeCommands();
            }

            base.Dispose(disposing);
        }

        protected override void Pulse()
        {
            IReadOnlyList<ServerRequest> batch;

            // Keeps dequeuing until a batch comes back empty. If the persister hands out 23
            // pending requests as batches of 10, 10 and 3, the next, empty batch stops the loop.
            while ((batch = DequeuePendingBatch()).Count > 0)
            {
                ProcessBatchInParallel(batch);
            }
        }

        private void ProcessBatchInParallel(IReadOnlyList<ServerRequest> requests)
        {
            // Cancelling the master token makes Parallel.ForEach throw OperationCanceledException
            // out of Pulse, and requests of the batch that have not started are then not
            // processed.
            var parallelOptions = new ParallelOptions
            {
                MaxDegreeOfParallelism = MaxDegreeOfParallelism,
                CancellationToken = JaldaLinContext.MasterCancellationToken.Token
            };

            Parallel.ForEach(requests, parallelOptions, ProcessRequestSafely);
        }

        private void ProcessRequestSafely(ServerRequest request)
        {
            try
            {
                Host.ProcessServerRequest(request);
            }
            catch (Exception ex)
            {
                RaiseErrorEvent(ex);
            }
        }
    }
}
