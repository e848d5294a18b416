/*
 * Declares the data-model designer's tool surface for MCP clients: every interface extends
 * IMcpClientService and groups asynchronous operations on entities, attributes, model mappings,
 * filter expressions, relationships, views and whole data models. Every method returns
 * Task<McpToolResponse>, so each tool's answer reaches the caller as that single type, whatever it
 * holds. [Required] from DataAnnotations marks the arguments a call has to supply, and many of the
 * other parameters default to null. Many entity, attribute and relationship tools choose their
 * targets through a filter expression string, and IFilterExpressionGenerator pairs a
 * FilterExpressionContext with a natural-language instruction.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Selmerel.Core.AI.MCP.Models;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Attributes;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.AI.MCP;
using ScdFieldType = Selmerel.Core.ScdFieldType;

namespace DataModelDesigner.Interfaces
{
    /// <summary>
    /// Entity tools choose their targets in two styles: a filter expression string
    /// (AddEntitiesToViewByFilter, DeleteEntities, ChangeEntityTypes and others) or an explicit
    /// array of entity names (AddEntitiesToViewByEntityNames, ChangeEntityType, AddSurrogateKey).
    /// Near-identical pairs exist, so check which style a caller uses before changing one of them.
    /// </summary>
    public interface IEntityOperations : IMcpClientService
    {
        public Task<McpToolResponse> AddEntities([Required] Entity[] entities);

        public Task<McpToolResponse> AddEntitiesToViewByFilter([Required] string viewName, string entityFilterExpression);

        public Task<McpToolResponse> AddEntitiesToViewByEntityNames([Required] string viewName, [Required] string[] entityNames);

        /// <summary>
        /// The filter expression here and in AddEntitiesToViewByFilter carries no Required mark,
        /// while DeleteEntities marks its filter as Required.
        /// </summary>
        public Task<McpToolResponse> RemoveEntitiesFromView([Required] string viewName, string entityFilterExpression);

        public Task<McpToolResponse> DeleteEntities([Required] string entityFilterExpression);

        public Task<McpToolResponse> ChangeEntityTypes([Required] string entityFilterExpression, [Required] string newType);

        /// <summary>
        /// On these two readers the filter is optional and defaults to null, and there is no
        /// dataModelPath, unlike the GetModel readers below.
        /// </summary>
        public Task<McpToolResponse> GetDetailedEntities(string entityFilterExpression = null);

        public Task<McpToolResponse> GetEntitySummaries(string entityFilterExpression = null);
                
        /// <summary>
        /// GetModelDetailedEntities, GetModelSchemaFormat and GetModelEntityList share one
        /// parameter list: an optional dataModelPath and filter, both null by default, and
        /// useLogicalNames, which is true by default.
        /// </summary>
        public Task<McpToolResponse> GetModelDetailedEntities(string dataModelPath = null, string entityFilterExpression = null, bool useLogicalNames=true);

        public Task<McpToolResponse> GetModelSchemaFormat(string dataModelPath = null, string entityFilterExpression = null, bool useLogicalNames = true);

        public Task<McpToolResponse> GetModelEntityList(string dataModelPath = null, string entityFilterExpression = null, bool useLogicalNames = true);

        public Task<McpToolResponse> MergeEntities([Required] string sourceEntity, [Required] string targetEntity);

        public Task<McpToolResponse> RenameEntity([Required] string currentName, [Required] string newName, string dataModelPath = null);

        public Task<McpToolResponse> GetSelectedEntityDetails();

        /// <summary>
        /// Counterpart of ChangeEntityTypes that takes an explicit name array instead of a filter
        /// expression; in both, the new type is passed as a string.
        /// </summary>
        public Task<McpToolResponse> ChangeEntityType([Required] string[] entityNames, [Required] string newEntityType);
        
        public Task<McpToolResponse> AddSurrogateKey([Required] string[] entityNames);

        public Task<McpToolResponse> CreateFactCDCAuditField(string entityName);

        public Task<McpToolResponse> MarkCDCAuditField([Required] EntityFieldPair[] entityFieldPairs);

        /// <summary>
        /// Three separate required arrays; nothing in the signature ties their lengths or order to
        /// one another.
        /// </summary>
        public Task<McpToolResponse> AddRowIdentifier(
            [Required] string[] dimensionEntityNames,
            [Required] string[] fieldNames,
            [Required] ScdFieldType[] scdFieldTypes);

        public Task<McpToolResponse> GetEntityAncestryWithAttributes([Required] string entityName, string dataModelPath = null);

        /// <summary>
        /// maxParentLevel defaults to 1 when omitted, and dataModelPath is optional in both
        /// ancestry readers.
        /// </summary>
        public Task<McpToolResponse> GetFlattenedEntityAncestry([Required] string entityName, int maxParentLevel = 1, string dataModelPath = null);

    }

    /// <summary>
    /// Attribute tools. The first four locate entities through a required filter expression, while
    /// ModifyScdAttributes and MarkFactTransactionDateKey name their tables directly.
    /// </summary>
    public interface IAttributeOperations : IMcpClientService
    {
        public Task<McpToolResponse> AddAttributes([Required] string entityFilterExpression, [Required] Attribute[] attributes);

        public Task<McpToolResponse> DeleteAttributes([Required] string entityFilterExpression, [Required] string attributeFilterExpression);

        /// <summary>
        /// renameType defaults to RenameType.Logical and dataModelPath to null.
        /// </summary>
        public Task<McpToolResponse> RenameAttribute([Required] string entityFilterExpression, [Required] string currentName, [Required] string newName, string dataModelPath = null, RenameType renameType = RenameType.Logical);

        public Task<McpToolResponse> ModifyAttribute([Required] string entityFilterExpression, [Required] string attributeName, [Required] AttributeModification modification);
        public Task<McpToolResponse> ModifyScdAttributes([Required] string[] dimensionTables, [Required] ScdFieldType scdType, [Required] string[] trackingFields);

        /// <summary>
        /// This is the only member in this document that carries McpTool, set with isDynamic true
        /// and showInMenu false.
        /// </summary>
        [McpTool(isDynamic:true, showInMenu: false)]
        public Task<McpToolResponse> MarkFactTransactionDateKey([Required] string factTableName, [Required] string transactionDateFieldName);
    }

    public interface IModelMappings : IMcpClientService
    {
        /// <summary>
        /// Both model paths are required; entityMappings is optional and is null when omitted.
        /// </summary>
        public Task<McpToolResponse> GenerateDataModelMappings(
            [Required] string sourceModelPath, 
            [Required] string targetModelPath, 
            EntityMap[] entityMappings = null);
    }
    
    public interface IFilterExpressionGenerator : IMcpClientService
    {
        public Task<McpToolResponse> LearnCreatingFilterExpression(FilterExpressionContext context, string naturalLanguageInstruction);
    }

    /// <summary>
    /// Relationship tools offered to an MCP client (RelationshipOperation implements them).
    /// </summary>
    public interface IRelationshipOperations : IMcpClientService
    {
        public Task<McpToolResponse> AddRelationships([Required] Relationship[] relationships);
        /// <summary>
        /// Deleting and both toggles identify relationships with three required values: a filter
        /// expression plus the parent and child field names.
        /// </summary>
        public Task<McpToolResponse> DeleteRelationships([Required] string relationshipFilterExpression, [Required] string parentFieldName, [Required] string childFieldName);
        public Task<McpToolResponse> GetRelationshipsBetweenEntities([Required] string parentEntityName, [Required] string childEntityName);
        public Task<McpToolResponse> GetRelationshipsByFilter(string relationshipFilterExpression = null);
        public Task<McpToolResponse> SuggestRelationshipsByFieldNames(string entityFilterExpression = null);
        public Task<McpToolResponse> ToggleRelationshipIdentifyingStatus([Required] string relationshipFilterExpression, [Required] string parentFieldName, [Required] string childFieldName, [Required] bool makeIdentifying);
        public Task<McpToolResponse> ToggleRelationshipMandatoryStatus([Required] string relationshipFilterExpression, [Required] string parentFieldName, [Required] string childFieldName, [Required] bool makeMandatory);
    }

    /// <summary>
    /// View tools offered to an MCP client (ViewOperation implements them).
    /// </summary>
    public interface IViewOperations : IMcpClientService
    {
        public Task<McpToolResponse> GetViewList();
        public Task<McpToolResponse> AddView([Required] string viewName, string description = null);
        public Task<McpToolResponse> DeleteView([Required] string viewName);
        /// <summary>
        /// viewName is optional and defaults to null, whereas every other view tool that takes a
        /// view name requires it.
        /// </summary>
        public Task<McpToolResponse> AutoLayoutView(string viewName = null);
        public Task<McpToolResponse> GetViewInfo([Required] string viewName);
        public Task<McpToolResponse> CreateViewFromLogicalGroup([Required] string groupName, [Required] string[] entityNames);
    }

    /// <summary>
    /// Data-model tools offered to an MCP client (ModelOperation implements them).
    /// </summary>
    public interface IModelOperations : IMcpClientService
    {
        public Task<McpToolResponse> AddModelDescription([Required] string description);
        public Task<McpToolResponse> GetModelDescription();
        public Task<McpToolResponse> GetDataModelDatabaseInfo(string dataModelPath = null);
        public Task<McpToolResponse> CreateDimensionalModel(string[] dimensionTables, string[] factTables);
        public Task<McpToolResponse> CreateDataVaultModel();
        public Task<McpToolResponse> GetDataModelSchema();
        public Task<McpToolResponse> GetDeploymentList();
        public Task<McpToolResponse> VerifyDataModel(string dataModelPath = null, string viewName = null);
        public Task<McpToolResponse> OpenDatabaseConnectionDialog();
        public Task<McpToolResponse> ReverseEngineerEntities();
        /// <summary>
        /// All three paths are required: the model to union from, the model to union into and the
        /// output path.
        /// </summary>
        public Task<McpToolResponse> UnionOfDataModels([Required] string unionFromDataModelPath, [Required] string UnionInToDataModelPath, [Required] string OutputDataModelPath);
        public Task<McpToolResponse> ConsolidateDataModel();
        public Task<McpToolResponse> ForwardEngineerEntities(bool createOnly = true);
        public Task<McpToolResponse> CreateDataModelCopy(string postfix = null);
        public Task<McpToolResponse> DetectPrimaryKeysWithProfiling([Required] Entity[] entities);
        /// <summary>
        /// The entities array is required, as in DetectPrimaryKeysWithProfiling, and
        /// entityPairsToProfile is optional.
        /// </summary>
        public Task<McpToolResponse> DetectRelationshipsWithProfiling([Required] Entity[] entities, EntityPairForProfiling[] entityPairsToProfile = null);
        public Task<McpToolResponse> BindDataModelToConnection([Required] string relativeConnectionName);
        public Task<McpToolResponse> ChangeSchema([Required] string[] entityNames, [Required] string newSchemaName);
        /// <summary>
        /// Two DeployDataModel overloads are declared. The second one adds an optional
        /// dataModelPath, and every parameter of both overloads is optional.
        /// </summary>
        public Task<McpToolResponse> DeployDataModel(string deploymentName = null);
        public Task<McpToolResponse> PopulateDateDimension();
        public Task<McpToolResponse> DeployDataModel(string deploymentName = null, string dataModelPath = null);
    }
}
