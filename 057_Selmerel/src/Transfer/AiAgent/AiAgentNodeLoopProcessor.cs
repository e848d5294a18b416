/*
 * Runs a loop node one step per visit. Each visit first gives the reader the session and
 * initializes it. It then reads one record and stores it in session state under the node's name. A
 * null record, or arriving through the Break port, marks the loop complete. GetSuccessors then
 * routes to Break, closing and resetting the reader, and otherwise routes to Next. The parallel
 * variant hands each record to a new processor for the first Next target and keeps routing back to
 * itself. Once the reader runs dry, it waits for the pool and gathers all return values into that
 * target's state.
 */
using Selmerel.Core;
using Betalgo.Ranul.OpenAI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Selmerel.Transfer.AiAgent
{
    internal class AiFlowItemDataLoopProcessor : AiAgentNodeProcessor, IProvidesSuccessors, IHasParallelFlag
    {
        readonly IReader _reader;
        /// <summary>
        /// Shared between Process and GetSuccessors. It is set by a Break arrival or an exhausted
        /// reader, and cleared only when GetSuccessors takes the Break route.
        /// </summary>
        protected bool IsLoopComplete { get; set; }
        public AiFlowItemDataLoopProcessor(AiProcessContext context, AiAgentNode node, IReader reader) : base(context, node)
        {
            // Reader failures are re-raised as this processor's own unhandled exceptions.
            reader.UnhandledException += (_, args) =>
            {
                RaiseUnhandledException(args);
            };

            if (_reader is not INeedsSession)
            {
                _reader?.Initialize();
            }

            _reader = reader;


        }

        protected override Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
        {
            Process(session, previousNode);
            return Task.CompletedTask;
        }

        protected RecordObject Process(AiAgentSession session, AiAgentNode previousNode)
        {
            // Runs on every visit. The readers' once-only guards keep repeated initialization from
            // restarting them.
            InitializeReader(session);

            // Runs before the read, so an arrival on Break already marks completion. The reader is
            // still read once on that visit.
            UpdateCurrentState(previousNode);

            var record = _reader.Process();

            // The OR keeps a Break-driven completion even when the read still returns a record.
            IsLoopComplete = IsLoopComplete || record == null;

            // State changes only for a record with non-empty metadata. A null or empty record
            // leaves the previous iteration's value in place.
            if (record?.Meta?.IsEmpty() == false)
            {
                session.Context.State[Node.Name] = record;
                
            }

            return record;
        }

        void InitializeReader(AiAgentSession session)
        {
            if (_reader is INeedsSession needsSession)
            {
                needsSession.Session = session;
            }
            _reader.Initialize();
        }

        protected virtual void UpdateCurrentState(AiAgentNode previousNode)
        {
            if (previousNode == null)
            {
                throw new InvalidOperationException("Previous node cannot be null for loop node");
            }

            // Finds the link by matching item data names. First throws if no incoming link starts
            // at the previous node.
            var incomingLink = Node.IncomingLinks.First(l => l.Start.ItemData.Name == previousNode.ItemData.Name);
            IsLoopComplete = incomingLink.IncomingLink switch
            {
                "StartOrContinue" => false,
                "Break" => true,
                _ => throw new InvalidOperationException("Invalid incoming link condition")
            };
        }

        public virtual IEnumerable<string> GetSuccessors(AiAgentContext context)
        {
            // Example: when the reader returns null, the port is Break, the reader is closed and
            // reset, and the flag is cleared. The next StartOrContinue arrival then begins a fresh
            // run.
            string outPort = IsLoopComplete ? "Break" : "Next";

            if (IsLoopComplete)
            {
                _reader.Close();
                _reader.Reset();
                IsLoopComplete = false;
            }

            var links = Node.OutgoingLinks.Where(link => link.Condition == outPort);
            return links.Select(link => link.End.Name);
        }

        protected override void OnTerminate()
        {
            _reader.Terminate();
            base.OnTerminate();
        }

        public virtual bool IsParallel => ((AiFlowItemDataLoop)Node.ItemData).AllowParallelExecution;
    }

    /// <summary>
    /// Instead of sending each record down Next, it routes back to itself after each read and runs
    /// the Next target for that record inside a bounded pool.
    /// </summary>
    internal class AiFlowItemDataLoopProcessorParallel : AiFlowItemDataLoopProcessor
    {
        readonly AiAgentProcessorPool _pool;

        public AiFlowItemDataLoopProcessorParallel(AiProcessContext context, AiAgentNode node, IReader reader) : base(context, node, reader)
        {
            _pool = new AiAgentProcessorPool(((AiFlowItemDataLoop)node.ItemData).MaxParallelExecutions);
            _pool.UnhandledException += (_, args) =>
            {
                RaiseUnhandledException(args);
            };
            _pool.Initialize();
        }

        protected override async Task ProcessNode(AiAgentSession session, AiAgentNode previousNode, object additionalData = null)
        {
            // Once termination has begun, no further records are read or dispatched.
            if (IsTerminating)
            {
                return;
            }

            var record = Process(session, previousNode);

            var nodes = Node.OutgoingLinks.Where(link => link.Condition == "Next");
            // First throws if there is no Next link. The cast requires the Next target to be an
            // agent-call node.
            var node = (AiFlowItemDataAgentCall)nodes.Select(link => link.End.ItemData).First();
            
            if (record != null)
            {
                // Each record gets its own processor. Its pre-Python step runs synchronously
                // before the pool schedules it, and the pool runs at most MaxParallelExecutions at
                // once.
                var processor = node.CreateParallelProcessor(Context, node.Name);
                processor.UnhandledException += (_, args) => RaiseUnhandledException(args);
                processor.Initialize();
                processor.ExecutePrePython(session);
                _pool.AddProcessor(processor, session, Node);
            }
            else
            {
                await _pool.WaitForAll();

                var returnNode = new CDataObject(node.StateLayout);

                foreach (var value in _pool.GetReturnValues())
                {
                    // Each return value becomes a child under the first child layout of the
                    // target's state, copying referenced slots 0 and 1. Order follows the bag, not
                    // the order the records were submitted.
                    var item = new CDataObject((returnNode.Meta.Children[0] as BaseLayout));
                    item.SetReferenced(value.Referenced[0], 0);
                    item.SetReferenced(value.Referenced[1], 1);

                    returnNode.Children[0].Add(item);
                }

                session.Context.State[node.Name] = returnNode;
            }
        }

        public override IEnumerable<string> GetSuccessors(AiAgentContext context)
        {
            if (IsLoopComplete)
            {
                return base.GetSuccessors(context);
            }

            // Until the reader is exhausted the node names itself as successor, so the next visit
            // reads the next record.
            return [Node.Name];
        }

        /// <summary>
        /// The incoming port is ignored here; the loop completes only when the reader returns null.
        /// </summary>
        protected override void UpdateCurrentState(AiAgentNode previousNode)
        {

        }

        protected override void OnTerminate()
        {
            _pool.Terminate();
            base.OnTerminate();
        }

        public override bool IsParallel => true;
    }
}
