/*
 * Resolves shared connections by name for a running job and manages the lifetime of the shared
 * database connections. Item-data lookups for database, cloud file, REST API and MCP connections
 * check the job-wide connection chain items first and then the document context's own connection
 * sets. Only the database lookup throws for an unknown name. The others return null:
 * GetApiConnectInfo passes that null on, while GetCloudFileInfo and GetMcpConnectInfo require the
 * name to resolve. OnInitialize initializes each shared database chain item and registers its
 * SharedConnection processor by name, and OnClose and OnTerminate forward to the same items.
 * Nothing in this class adds to the cloud, REST API or MCP dictionaries, so their Get methods find
 * only entries added through those public properties.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Workflow;
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core.Files;

namespace Selmerel.Transfer
{
    public class SharedConnectionManager : ProcessorBase, ISharedConnectionManager, ISharedCloudConnectionManager, ISharedRestApiConnectionManager, ISharedMcpConnectionManager
    {
        /// <summary>
        /// Processor name used when no monitoring info is supplied.
        /// </summary>
        private const string STR_None = "None";

        /// <summary>
        /// Filled only by OnInitialize, keyed by chain item name.
        /// </summary>
        public Dictionary<string, SharedConnection>
            Connections { get; } =
            new Dictionary<string, SharedConnection>();

        public Dictionary<string, IFSConnection>
            CloudFileConnections { get; } =
            new Dictionary<string, IFSConnection>();

        public Dictionary<string, Selmerel.Transfer.Dataflow.DataflowItemDataSharedMcpConnection>
            McpConnections { get; } =
            new Dictionary<string, Selmerel.Transfer.Dataflow.DataflowItemDataSharedMcpConnection>();

        public Dictionary<string, Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection>
            RestApiConnections { get; } =
            new Dictionary<string, Selmerel.DataTransfer.REST.DataflowItemDataSharedRestApiConnection>();


        /// <summary>
        /// Use to send trace messages to
        /// </summary>
        /// <param name="monitoringInfo"></param>
        /// <see cref="JobMonitoringInfoBase.TraceWriter"/> - if not null
        /// <see cref="TraceWriter.Null"/> - if null
        internal SharedConnectionManager(JobMonitoringInfoBase monitoringInfo, 
            AllConnectionChainItems allConnectionChainItems, 
            FlowDocumentContext docContext) : base(monitoringInfo == null ? STR_None : monitoringInfo.Name)
        {

            _sharedConnectionItems = allConnectionChainItems;

            // A null monitoring info yields TraceWriter.Null, so tracing code here needs no null
            // check.
            _TraceWriter = monitoringInfo == null ? TraceWriter.Null : monitoringInfo.TraceWriter;
            MonitoringInfo = monitoringInfo;
            DocumentContext = docContext;
        }
        
        private readonly FlowDocumentContext DocumentContext;
        private readonly JobMonitoringInfoBase MonitoringInfo;
        private readonly AllConnectionChainItems _sharedConnectionItems;

        private TraceWriter _TraceWriter;
        public override TraceWriter TraceWriter
        {
            get => _TraceWriter;
            set => _TraceWriter = value;
        }

        public DatabaseInfo GetDbInfo(string connectionName, string purpose)
        {
            // Blank names are rejected before lookup. When a purpose is given, the message names
            // it; otherwise the generic message is used.
            if (string.IsNullOrWhiteSpace(connectionName))
            {
                if (string.IsNullOrWhiteSpace(purpose))
                    throw new TransferException(Localizable.Messages.DatabaseConnectionIsNotProvided.Text);
                else
                    throw new TransferException(string.Format(Localizable.Messages.DatabaseConnectionForP0IsNotProvided.Text, purpose));
            }

            // Throws for a name found in neither the chain items nor the document context.
            var c = GetSharedConnectionItemData(connectionName);
            return c.DbInfo;
        }

        public FtpConnectInfo GetCloudFileInfo(string connectionName)
        {
            var c = GetCloudConnectionItemData(connectionName);
            return c.WebInfo;
        }

        public RestApiConnectInfo GetApiConnectInfo(string connectionName)
        {
            var c = GetApiConnectionItemData(connectionName);
            // Returns null for an unknown name, because this item-data lookup does not throw.
            return c?.ApiConnectInfo;
        }

        public Selmerel.DataContracts.AI.MCP.McpConnectInfo GetMcpConnectInfo(string connectionName)
        {
            var c = GetMcpConnectionItemData(connectionName);
            return c.McpConnectInfo;
        }

        public bool IsSingleInstance(string connectionName)
        {
            var sharedConnectionItemData = GetSharedConnectionItemData(connectionName);
            // Throws like GetDbInfo for an unknown name. The result reflects the item's
            // ShareConnectionInstanceAmongDestinations setting.
            return sharedConnectionItemData.ShareConnectionInstanceAmongDestinations;
        }

        public SharedConnection GetConnection(string name)
        {
            // Only connections registered in OnInitialize are found, so calling this before
            // initialization throws for any name.
            if (!Connections.TryGetValue(name, out var con))
                throw new TransferException(string.Format(Localizable.Messages.SharedConnectionP0NotFound.Text, name));

            return con;
        }
         
        public IFSConnection GetCloudFileConnection(string name)
        {
            if (!CloudFileConnections.TryGetValue(name, out var con))
                throw new TransferException(string.Format(Localizable.Messages.SharedCloudConnectionP0NotFound.Text, name));

            return con;
        }
        
        /// <summary>
        /// Returns the stored item data typed as object, so callers cast it to the type they
        /// expect.
        /// </summary>
        public object GetRestApiConnection(string name)
        {
            if (!RestApiConnections.TryGetValue(name, out var con))
                throw new TransferException(string.Format(Localizable.Messages.SharedRestApiConnectionP0NotFound.Text, name));

            return con;
        }

        /// <summary>
        /// Same pattern as GetRestApiConnection, reading McpConnections.
        /// </summary>
        public object GetMcpConnection(string name)
        {
            if (!McpConnections.TryGetValue(name, out var con))
                throw new TransferException(string.Format(Localizable.Messages.SharedMcpConnectionP0NotFound.Text, name));

            return con;
        }

        private DataflowItemDataSharedConnection GetSharedConnectionItemData(string connectionName)
        {
            DataflowItemDataSharedConnection result = null;

            // Job-wide chain items take precedence over a document-local connection with the same
            // name.
            if (_sharedConnectionItems.SharedDatabaseConnections.Contains(connectionName))
            {
                var a = _sharedConnectionItems.SharedDatabaseConnections[connectionName].Action;
                // The cast assumes the chain item's ItemData is a
                // DataflowItemDataSharedConnection, and throws InvalidCastException for any other
                // type.
                result = (DataflowItemDataSharedConnection)a.ItemData;
            }
            else if (DocumentContext != null && DocumentContext.DbConnections.ContainsKey(connectionName))
            {
                result = DocumentContext.DbConnections[connectionName];
            }
            else
                throw new TransferException(string.Format(Localizable.Messages.SharedConnectionP0NotFound.Text, connectionName));
            return result;
        }

        private DataflowItemDataSharedWebConnection GetCloudConnectionItemData(string connectionName)
        {
            DataflowItemDataSharedWebConnection result = null;

            if (_sharedConnectionItems.SharedCloudConnections.Contains(connectionName))
            {
                var a = _sharedConnectionItems.SharedCloudConnections[connectionName].Action;
                result = (DataflowItemDataSharedWebConnection)a.ItemData;
            }
            else if (DocumentContext != null && DocumentContext.FileConnections.ContainsKey(connectionName))
            {
                result = DocumentContext.FileConnections[connectionName];
            }
            // An unknown name returns null rather than throwing, unlike the database lookup.
            return result;
        }

        private IHasRestApiConnectInfo GetApiConnectionItemData(string connectionName)
        {
            IHasRestApiConnectInfo result = null;

            if (_sharedConnectionItems.SharedRestApiConnections.Contains(connectionName))
            {
                var a = _sharedConnectionItems.SharedRestApiConnections[connectionName].Action;
                result = (IHasRestApiConnectInfo)a.ItemData;
            }
            else if (DocumentContext != null && DocumentContext.RestApiConnections.ContainsKey(connectionName))
            {
                result = DocumentContext.RestApiConnections[connectionName];
            }
            // Same order as the other lookups: chain items first, then the document's REST API
            // connections, and otherwise null.
            return result;
        }

        private Transfer.Dataflow.DataflowItemDataSharedMcpConnection GetMcpConnectionItemData(string connectionName)
        {
            Transfer.Dataflow.DataflowItemDataSharedMcpConnection result = null;

            if (_sharedConnectionItems.SharedMcpConnections.Contains(connectionName))
            {
                var a = _sharedConnectionItems.SharedMcpConnections[connectionName].Action;
                result = (Transfer.Dataflow.DataflowItemDataSharedMcpConnection)a.ItemData;
            }
            else if (DocumentContext != null && DocumentContext.McpConnections.ContainsKey(connectionName))
            {
                result = DocumentContext.McpConnections[connectionName];
            }
            // MCP names resolve the same way, and an unknown name returns null.
            return result;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            foreach (DataflowChainItemBase c in _sharedConnectionItems.SharedDatabaseConnections)
            {
                c.Initialize(null, MonitoringInfo, false);
                // The processor is stored with an as-cast, so a processor of another type is
                // registered as null. A name that is already present makes Dictionary.Add throw.
                Connections.Add(c.Name, c.Processor as SharedConnection);
            }
        }

        protected override void OnClose()
        {
            foreach (DataflowChainItemBase c in _sharedConnectionItems.SharedDatabaseConnections)
            {
                // Each shared database item is closed before the manager's own close runs.
                c.Close();
            }

            base.OnClose();
        }

        protected override void OnTerminate()
        {
            // Termination is forwarded to each item first, the same way as close.
            foreach (DataflowChainItemBase c in _sharedConnectionItems.SharedDatabaseConnections)
            {
                c.Terminate();
            }

            base.OnTerminate();
        }
    }
}
