using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Builds the chain of a dataflow document: one chain item per action, wired through the
    /// dependency graph of its maps and links, and sorted into the starting, context, singleton
    /// and shared connection lists the pipeline runs from.
    /// </summary>
    internal class DataflowChainBuilder : FlowChainBuilderBase
    {
        private readonly DataflowMonitoringInfo MonitoringInfo;

        /// <summary>
        /// The document context is made at once, so callers can verify the document before the
        /// chain is built.
        /// </summary>
        public DataflowChainBuilder(FlowDocument document, Job job = null)
            : base(document)
        {
            Job = job;
            DocumentContext = new FlowDocumentContext(document, nameof(DataflowChainBuilder), job) { UserInfo = job?.UserInfo };
        }

        public DataflowChainBuilder(Job job, long jobId, DataflowMonitoringInfo monitoringInfo)
            : base(job, monitoringInfo)
        {
            MonitoringInfo = monitoringInfo;
        }

        /// <summary>
        /// The chain this builder makes is always a DataflowChain.
        /// </summary>
        public new DataflowChain Build(bool forVerification = false) => (DataflowChain)base.Build(forVerification);

        private TraceWriter TraceWriter => Job?.TraceWriter ?? MonitoringInfo?.TraceWriter ?? TraceWriter.Null;

        protected override IFlowChain BuildChain(bool forVerification = false, bool checkCircularDependency = true)
        {
            return CreateChain(checkCircularDependency);
        }

        /// <summary>
        /// Builds the chain for a preview of one action. The paths that the preview reads from
        /// that action count as used, so the action is not taken for one without outgoing maps.
        /// </summary>
        public DataflowChain BuildChain(string previewAction = null, ObjectPath[] previewActionPathsUsedAsSource = null, bool forVerification = false)
        {
            if (Document == null)
            {
                LoadDocument();
            }

            DocumentContext ??= new FlowDocumentContext(Document, nameof(DataflowChainBuilder), Job) { UserInfo = Job?.UserInfo };

            var chain = CreateChain(true);

            if (previewAction != null && previewActionPathsUsedAsSource != null)
            {
                var dependency = chain.Graph.Dependencies.Get(previewAction);

                foreach (var path in previewActionPathsUsedAsSource)
                {
                    dependency.PathsUsedAsSource.AddIfNotPresent(path, path);
                }
            }

            return chain;
        }

        private DataflowChain CreateChain(bool checkCircularDependency)
        {
            var graph = new DataflowDependencyGraph(DocumentContext, TraceWriter);

            if (checkCircularDependency)
            {
                var circularStart = graph.GetCircularStart();

                if (circularStart != null)
                {
                    throw new TransferException(string.Format(Messages.ThereIsACircularReferenceInDocumentStartingAtP0.Text, circularStart));
                }
            }

            var chain = new DataflowChain(DocumentContext, graph, MonitoringInfo);
            var sequence = graph.GetSequence();

            // Items keep the order of the document's actions, the order in which the monitoring
            // info lists them.
            foreach (DataflowChainItemBase item in graph.ChainItems)
            {
                chain.AllItems.Add(item);
                // Destinations such as the database writer learn from these paths which fields are mapped. They
                // take them as the maps wrote them (without the document's default node), validated against
                // the step's inbound meta, as a data-model source takes its source paths.
                if (item.Action.NeedsDestinationPaths)
                {
                    var destinationPaths = graph.GetDestinationPaths(item.Action.Name)
                        .Select(path => new ObjectPath(path.ToStringWithoutDefault())).ToArray();
                    destinationPaths.ForEach(path => path.Validate(item.Action.InboundMeta));
                    item.Action.ProcessDestinationPaths(destinationPaths);
                }

                if (item.Action.IsContextParameterOrSingleton)
                {
                    chain.ContextItems.Add(item);
                }

                if (item.Action.IsSingleton)
                {
                    chain.SingletonItems.Add(item);
                }

                AddSharedConnection(chain.AllConnectionChainItems, item);
            }

            // Context items (a Variables action) are initialized as context items, not fed as readers.
            foreach (var item in sequence.TopItems.Where(item => !item.Action.IsContextParameterOrSingleton))
            {
                chain.StartingItems.Add(item);
            }

            chain.DbDestinationsWithConstraint = new ProcessorChainItemList(chain.AllItems.Where(item => item.Action.IsDbDestinationWithConstraint));

            return chain;
        }

        private static void AddSharedConnection(AllConnectionChainItems connections, DataflowChainItemBase item)
        {
            switch (item.Action.ItemData)
            {
                case DataflowItemDataSharedConnection:
                    connections.AddItemToChain(ServerSharedConnectionType.Database, item);
                    break;
                case DataflowItemDataSharedWebConnection:
                    connections.AddItemToChain(ServerSharedConnectionType.CloudFile, item);
                    break;
                case Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection:
                    connections.AddItemToChain(ServerSharedConnectionType.RestApi, item);
                    break;
                case DataflowItemDataSharedMcpConnection:
                    connections.AddItemToChain(ServerSharedConnectionType.Mcp, item);
                    break;
            }
        }
    }
}
