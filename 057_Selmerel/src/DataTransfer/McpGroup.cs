/*
 * A persisted MCP group record that can also list and run its tools. The Persistable attributes
 * map the properties onto the McpGroup table with Id as primary key and Name as title, and they
 * exclude Host. GetAvailableToolsAsync needs Host. It queries catalog artifacts of the McpTool
 * type whose group is this Id and returns their tool signatures. ExecuteToolAsync passes a
 * function straight to the host's MCP server.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer
{
    [PersistableTable("McpGroup")]
    public class McpGroup : IMcpGroup
    {
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey)]
        public Guid Id { get; set; }
        [PersistableColumnIgnore]
        public IServerComponentHost Host { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.Title)]
        public string Name { get; set; }
        [PersistableColumn]
        public string Description { get; set; }
        [PersistableColumn]
        public bool IsActive { get; set; }
        [PersistableColumn]
        public string CreatedBy { get; set; }
        [PersistableColumn]
        public string UpdatedBy { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.CreateDtTm)]
        public DateTime CreateDtTm { get; set; }
        [PersistableColumn(ColumnFlags = PersistableColumnFlags.UpdateDtTm)]
        public DateTime UpdateDtTm { get; set; }

        public Task<IEnumerable<FunctionDefinition>> GetAvailableToolsAsync()
        {
            // Host is excluded from persistence, so it must be assigned on an instance before its
            // tools can be listed.
            if (Host == null)
                throw new InvalidOperationException("McpGroup Host is not set");

            var persister = new ResourceCatalogArtifactPersister(Host.DbInfo);

            var filter = new CatalogArtifactFilter
            {
                ArtifactType = CatalogArtifactType.McpTool,
                McpGroupId = Id
            };

            using (var connection = Host.CreateAndOpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                var artifacts = persister.Query(filter, connection, transaction);
                // Artifacts with no AIToolSignature are skipped; the sequence is wrapped in an
                // already completed task, so the work runs synchronously on the caller's thread.
                var tools = artifacts
                    .Where(artifact => artifact.AIToolSignature != null)
                    .Select(artifact => artifact.AIToolSignature);

                return Task.FromResult(tools);
            }
        }

        public Task<McpToolResponse> ExecuteToolAsync(FunctionDefinition function)
        {
            return Host.McpServer.ExecuteToolAsync(function);
        }
    }
}
