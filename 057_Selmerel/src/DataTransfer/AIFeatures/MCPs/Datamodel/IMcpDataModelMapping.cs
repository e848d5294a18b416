using System;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.AIFeatures.MCPs.Datamodel
{
    /// <summary>
    /// MCP tools for building and editing data-model-to-data-model mapping documents.
    /// </summary>
    public interface IMcpDataModelMapping : IMcpClientService, IMcpService
    {
        /// <summary>
        /// Creates a new mapping document, configures the connection paths on its layout for data model to data model transfers, and sets up the function parameters.
        /// </summary>
        Task<McpToolResponse> CreateAndConfigureMappingDocument(string documentName, string useCase, string sourceModelPath, string targetModelPath, string sourceSystemKey = null);

        /// <summary>
        /// A null entityName applies no entity filter.
        /// </summary>
        Task<McpToolResponse> GetEntityMappingGroups(string entityName = null);

        /// <summary>
        /// Array form of UpdateEntityMappingGroup, for changing several groups in one call.
        /// </summary>
        Task<McpToolResponse> UpdateEntityMappingGroups(EntityMappingGroupArray[] mappingGroups);

        Task<McpToolResponse> UpdateEntityMappingGroup(EntityMappingGroupArray mappingGroup);

        /// <summary>
        /// Checks the current mappings and reports through the tool response.
        /// </summary>
        Task<McpToolResponse> VerifyMappings();

        /// <summary>
        /// Every parameter is optional. A null value is passed as null, so only the values given
        /// are set.
        /// </summary>
        Task<McpToolResponse> UpdateConfig(string useCase = null, string sourcePath = null, string sourceSystemKey = null, string targetModelPath = null);

        /// <summary>
        /// Atomically updates an expression for a specific field mapping in the target entity.
        /// This single action updates the expression, source columns, and formula type together.
        /// The expression must be non-empty and the field must have an existing expression.
        /// </summary>
        /// <param name="targetEntity">The target entity name</param>
        /// <param name="targetField">The target field name within the entity</param>
        /// <param name="sourceColumns">Array of source column names used in the expression</param>
        /// <param name="expression">The new expression string (must be non-empty)</param>
        Task<McpToolResponse> UpdateFieldMappingExpression(string targetEntity, string targetField, string[] sourceColumns, string expression);

        /// <summary>
        /// Sets a lookup on one target field, where UpdateFieldMappingExpression sets an
        /// expression.
        /// </summary>
        Task<McpToolResponse> UpdateFieldMappingLookup(string targetEntity, string targetField, MapLookupArray lookup);

        /// <summary>
        /// Refreshes the mapping document with all the latest changes.
        /// </summary>
        Task<McpToolResponse> RefreshMappings();

        /// <summary>
        /// Builds mappings between two models. entityMappings, combined with
        /// filterByEntityMappings, can limit generation to the listed entities.
        /// </summary>
        Task<McpToolResponse> GenerateAndUpdateDataModelMappings(string sourceModelPath, string targetModelPath, DataModelDesigner.Interfaces.EntityMap[] entityMappings = null, bool filterByEntityMappings = false);

        /// <summary>
        /// Generates a database copy workflow tailored for the configured data model to data model mapping.
        /// </summary>
        Task<McpToolResponse> GenerateDbCopyWorkflow(string workflowName = null);
    }
}
