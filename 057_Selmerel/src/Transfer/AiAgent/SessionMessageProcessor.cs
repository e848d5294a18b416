/*
 * Feeds agent messages one at a time to a handler on a single background loop, and lets each
 * caller await the outcome of its own message. EnqueueMessage wraps a message with a completion
 * source and writes it to an unbounded channel. ProcessMessages, started from the constructor,
 * reads the channel in order. When the session has an AiFlowProcess, the loop also takes one node
 * envelope from WaitingForInputChannel before handling, so each message is paired with one node
 * waiting for input. Dispose stops the loop and cancels the senders of messages still queued.
 */
using System;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Selmerel.Core;

namespace Selmerel.Transfer.AiAgent
{
    internal class SessionMessageProcessor : ProcessorBase
    {
        /// <summary>
        /// Completion tells the sender the outcome: true, the handler's exception, or cancellation.
        /// </summary>
        private record MessageEnvelope(AiAgentMessage? Message, TaskCompletionSource<bool> Completion);

        private readonly Channel<MessageEnvelope> _messageChannel;
        private readonly CancellationTokenSource _processorCts;

        private readonly Task _processingTask;

        private readonly AsyncAutoResetEvent _idleSignal;

        private readonly Func<bool> _isAgentIdle;
        private readonly Func<AiAgentMessage, Task> _messageHandler;

        private readonly TraceWriter _logger;
        private readonly AiAgentSession _session;
        private bool _shouldWaitForNodes;

        public SessionMessageProcessor(AiAgentSession session, CancellationToken cancellationToken, Func<bool> isAgentIdle,
            Func<AiAgentMessage, Task> messageHandler,
            TraceWriter traceWriter)
        {
            _isAgentIdle = isAgentIdle;
            _messageHandler = messageHandler;
            _logger = traceWriter;

            // Starts signaled when the agent is already idle at construction; SignalStateChange
            // sets it again only while idle.
            _idleSignal = new AsyncAutoResetEvent(_isAgentIdle(), cancellationToken);
            _session = session;

            _messageChannel = Channel.CreateUnbounded<MessageEnvelope>(new UnboundedChannelOptions
            {
                SingleReader = true
            });

            // Must exist before ProcessMessages is called, because the loop reads _processorCts
            // before its first await. _session must likewise be assigned before that call.
            _processorCts = new CancellationTokenSource();
            _processingTask = ProcessMessages();
        }

        public void SignalStateChange()
        {
            if (_isAgentIdle())
            {
                _idleSignal.Set();
            }
        }

        public async Task EnqueueMessage(AiAgentMessage message)
        {
            var envelope = new MessageEnvelope(message, new TaskCompletionSource<bool>());
#pragma warning disable CA2007 // Do not directly await a Task
            await _messageChannel.Writer.WriteAsync(envelope);
#pragma warning restore CA2007 // Do not directly await a Task
            // The caller resumes only after the handler has run for this message. A handler
            // exception is rethrown here, and a message cancelled by disposal surfaces as
            // TaskCanceledException.
            await envelope.Completion.Task;
        }
        
        public async Task ProcessMessages()
        {

            // Read once when the loop starts; a flow process attached to the session later is
            // never waited on.
            _shouldWaitForNodes = _session?.AiFlowProcess != null;
            while (!_processorCts.IsCancellationRequested)
            {
                var envelope = await _messageChannel.Reader.ReadAsync(_processorCts.Token);
                
                NodeEnvelope? nodeEnvelope = null;
                if(_shouldWaitForNodes)
                {
                    try
                    {
                        // The message just read waits here until a flow node reports it is waiting
                        // for input, so messages never run ahead of nodes.
                        nodeEnvelope = await _session.AiFlowProcess.WaitingForInputChannel.Reader.ReadAsync(_processorCts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        // The message already taken from the queue would otherwise never complete,
                        // so its sender is cancelled before the rethrow ends the loop.
                        envelope.Completion.TrySetCanceled();
                        throw;
                    }
                }

                try
                {
                    await _messageHandler(envelope.Message);
                    envelope.Completion.SetResult(true);
                    nodeEnvelope?.Completion.SetResult(true);
                }
                catch (Exception ex)
                {
                    // A failing handler does not stop the loop: the exception goes to both the
                    // sender and the paired node, and the next message is read.
                    envelope.Completion.SetException(ex);
                    nodeEnvelope?.Completion.SetException(ex);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cancelling first makes the loop's pending ReadAsync throw and the loop end.
                // Completing the writer afterwards makes later EnqueueMessage calls throw
                // ChannelClosedException instead of queuing messages nobody will read.
                _processorCts.Cancel();
                _processorCts.Dispose();
                _messageChannel.Writer.Complete();
                // Messages still queued will never be handled, so their senders are released.
                while (_messageChannel.Reader.TryRead(out var pending))
                {
                    pending.Completion.TrySetCanceled();
                }
            }

            base.Dispose(disposing);
        }
    }
}
