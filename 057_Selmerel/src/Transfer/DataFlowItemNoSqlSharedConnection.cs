/*
 * Describes a NoSQL connection kept as a shared flow resource, reporting the NoSql
 * shared-connection type and the Resource template.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the definition of a NoSQL Connection as shared resource.
    /// </summary>
    [FlowTemplateName("SharedNoSqlConnection")]
    public class DataFlowItemNoSqlSharedConnection : DataflowItemDataBase, IHasDbInfo, ISharedResource
    {
        public ServerSharedConnectionType SharedConnectionType => ServerSharedConnectionType.NoSql;
        
        /// <summary>
        /// A new item starts with MongoDB as the provider and IsNoSql already true.
        /// </summary>
        [ParameterContainer(13)]
        public DatabaseInfo DbInfo { get; set; } = new DatabaseInfo
        {
            NoSqlProvider = NoSqlProviderType.MongoDb, IsNoSql = true
        };

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Resource;
    }

}
