/*
 * A persisted row of the ResourceCatalogArtifact table for one catalog artifact. It holds the
 * artifact's path, type, deployment, file location, descriptions, data profile and quality
 * details, and AI tool metadata. Members marked PersistableColumn map to columns; those marked
 * PersistableColumnIgnore are excluded from mapping. Two static switches classify an artifact
 * type: GetArtifactCategory gives a broad catalog category, also exposed per instance through
 * ArtifactCategory, and GetAiCategoryFromType gives an AI category. Both throw
 * ArgumentOutOfRangeException for any type they do not list.
 */
using System.ComponentModel.DataAnnotations;
using Selmerel.Core.AI.Tools;
using Selmerel.DataContracts.Server;

namespace Selmerel.Core;

[Serializable]
[PersistableTable(TableName = "ResourceCatalogArtifact")]
public class ResourceCatalogArtifact : PersistableTableBase
{
    /// <summary>
    /// Flagged Xml. A new artifact starts with an empty ProfileQualityInfo rather than null.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public ProfileQualityInfo ProfileQualityInfo { get; set; } = new ProfileQualityInfo();

    /// <summary>
    /// IsActive comes from the base table type, so every new artifact starts out active.
    /// </summary>
    public ResourceCatalogArtifact()
    {
        IsActive = true;
    }
    /// <summary>
    /// Ignored by column mapping, like ProjectCatalog and ShortDescription below.
    /// </summary>
    [PersistableColumnIgnore]
    public EndpointPathSegment[] SegmentList { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string ArtifactPath { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public CatalogArtifactType ArtifactType { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public long DeploymentId { get; set; }
    
    /// <summary>
    /// Only this id is mapped. The ProjectCatalog object after it is ignored by mapping, so it must
    /// be set separately when needed.
    /// </summary>
    [PersistableColumn]
    public Guid ProjectCatalogId { get; set; }
    
    [PersistableColumnIgnore]
    public ProjectCatalog ProjectCatalog { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string Description { get; set; }

    /// <summary>
    /// Combines NotNull with the Xml flag, the same pairing the DTO uses for FilePath.
    /// </summary>
    [PersistableColumn(ColumnFlags =
        PersistableColumnFlags.NotNull | PersistableColumnFlags.Xml)]
    public FilePath FilePath { get; set; }

    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public string DataQualityDetails { get; set; }

    [PersistableColumn]
    public string AdditionalInfo { get; set; }

    /// <summary>
    /// Carries no column attribute, unlike its neighbours.
    /// </summary>
    public bool DataQualityEnabled { get; set; }


    [PersistableColumn]
    public string AlternateKey { get; set; }

    [PersistableColumn]
    public string DataProfileFlowPath { get; set; }

    [PersistableColumn]
    public string DataProfilePath { get; set; }

    /// <summary>
    /// Non-nullable, so an artifact never given a profile run holds DateTime.MinValue here.
    /// </summary>
    [PersistableColumn]
    public DateTime DataProfileLastRun { get; set; }

    [PersistableColumn]
    public string DataProfileJobName { get; set; }
    
    [PersistableColumn]
    public long SizeInBytes { get; set; }
    
    [PersistableColumn]
    public long DataQualityId { get; set; }
    
    [PersistableColumn]
    public string DataQualityInformation { get; set; }

    [PersistableColumn]
    public string BusinessTitle { get; set; }

    /// <summary>
    /// A read-only alias of Description, kept out of mapping so the text is stored only once.
    /// </summary>
    [PersistableColumnIgnore]
    public string ShortDescription => Description;

    [PersistableColumn]
    public string LongDescription { get; set; }
    
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.Xml)]
    public FunctionDefinition AIToolSignature { get; set; }

    [PersistableColumn]
    public string Keywords { get; set; }

    /// <summary>
    /// NotNull and non-nullable. GetAiCategoryFromType can derive a value that matches
    /// ArtifactType, though nothing here assigns it.
    /// </summary>
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.NotNull)]
    public AiCategory AiCategory { get; set; }
    
    /// <summary>
    /// Optional;
    /// The ID of the MCP group to which this artifact belongs.
    /// </summary>
    [PersistableColumn]
    public Guid? McpGroupId { get; set; }

    /// <summary>
    /// Recomputed from ArtifactType on every read, so reading it throws for any type
    /// GetArtifactCategory does not list. For example, an ExcelSource artifact reports Source.
    /// </summary>
    public CatalogArtifactCategory ArtifactCategory => GetArtifactCategory(ArtifactType);

    /// <summary>
    /// Seven connection kinds collapse to Connection, while MCPConnection keeps McpConnection. The
    /// four file and database sources plus CatDsc map to Source. ApiEndpoint and Portal both map to
    /// Endpoint, but CapiEndpoint has its own category. AiAgent, AiChatAgent and HelperAgent map to
    /// AiFlow, and the three prompt and template types map to AiTemplate. Any other value,
    /// including an undefined number cast to the enum, throws ArgumentOutOfRangeException.
    /// </summary>
    public static CatalogArtifactCategory GetArtifactCategory(CatalogArtifactType artifactType)
    {
        return artifactType switch
        {
            CatalogArtifactType.ApiEndpoint => CatalogArtifactCategory.Endpoint,
            CatalogArtifactType.RestApiConnection => CatalogArtifactCategory.Connection,  
            CatalogArtifactType.CloudConnection => CatalogArtifactCategory.Connection,  
            CatalogArtifactType.DatabaseConnection => CatalogArtifactCategory.Connection,  
            CatalogArtifactType.VirtualMachineInstance => CatalogArtifactCategory.Connection,
            CatalogArtifactType.EmailConnection => CatalogArtifactCategory.Connection,  
            CatalogArtifactType.LLMConnection => CatalogArtifactCategory.Connection,
            CatalogArtifactType.LLMSharedConnection => CatalogArtifactCategory.Connection,
            CatalogArtifactType.SharedAction => CatalogArtifactCategory.SharedAction,
            CatalogArtifactType.Dataflow => CatalogArtifactCategory.Dataflow,
            CatalogArtifactType.Subflow => CatalogArtifactCategory.Subflow,
            CatalogArtifactType.Workflow => CatalogArtifactCategory.Workflow,
            CatalogArtifactType.Datamodel => CatalogArtifactCategory.DataModel,
            CatalogArtifactType.DatamodelEntity => CatalogArtifactCategory.DataModelEntity,
            CatalogArtifactType.DatabaseSource => CatalogArtifactCategory.Source,
            CatalogArtifactType.DelimitedSource => CatalogArtifactCategory.Source,
            CatalogArtifactType.ExcelSource => CatalogArtifactCategory.Source,
            CatalogArtifactType.FixedLengthSource => CatalogArtifactCategory.Source,
            CatalogArtifactType.CatDsc => CatalogArtifactCategory.Source,
            CatalogArtifactType.ReportModel => CatalogArtifactCategory.ReportModel,
            CatalogArtifactType.Cmd => CatalogArtifactCategory.Cmd,
            CatalogArtifactType.Uri => CatalogArtifactCategory.Uri,
            CatalogArtifactType.Portal => CatalogArtifactCategory.Endpoint,
            CatalogArtifactType.CapiEndpoint => CatalogArtifactCategory.CapiEndpoint,
            CatalogArtifactType.AiAgent => CatalogArtifactCategory.AiFlow,
            CatalogArtifactType.MCPConnection => CatalogArtifactCategory.McpConnection,
            CatalogArtifactType.PromptTemplate => CatalogArtifactCategory.AiTemplate,
            CatalogArtifactType.TemplateAgent => CatalogArtifactCategory.AiTemplate,
            CatalogArtifactType.MasterPrompt => CatalogArtifactCategory.AiTemplate,
            CatalogArtifactType.AiToolFlow => CatalogArtifactCategory.AiToolFlow,
            CatalogArtifactType.AiChatAgent => CatalogArtifactCategory.AiFlow,
            CatalogArtifactType.HelperAgent => CatalogArtifactCategory.AiFlow,
            _ => throw new ArgumentOutOfRangeException(nameof(artifactType), artifactType, null)
        };
    }
    
    /// <summary>
    /// Eleven runnable types (flows, shared actions, agents and prompt templates) become Task. The
    /// five source types become Source. Nine connection types become Connection, including
    /// CapiEndpoint, which GetArtifactCategory keeps apart. ApiEndpoint, Portal, Datamodel,
    /// DatamodelEntity, ReportModel, Cmd and Uri are unlisted and throw
    /// ArgumentOutOfRangeException, so callers covering every type must handle that.
    /// </summary>
    public static AiCategory GetAiCategoryFromType(CatalogArtifactType artifactType)
    {
        return artifactType switch
        {
            CatalogArtifactType.SharedAction => AiCategory.Task,
            CatalogArtifactType.Dataflow => AiCategory.Task,
            CatalogArtifactType.Subflow => AiCategory.Task,
            CatalogArtifactType.Workflow => AiCategory.Task,
            CatalogArtifactType.AiAgent => AiCategory.Task,
            CatalogArtifactType.AiChatAgent => AiCategory.Task,
            CatalogArtifactType.PromptTemplate => AiCategory.Task,
            CatalogArtifactType.MasterPrompt => AiCategory.Task,
            CatalogArtifactType.TemplateAgent => AiCategory.Task,
            CatalogArtifactType.HelperAgent => AiCategory.Task,
            CatalogArtifactType.AiToolFlow => AiCategory.Task,
            CatalogArtifactType.DatabaseSource => AiCategory.Source,
            CatalogArtifactType.DelimitedSource => AiCategory.Source,
            CatalogArtifactType.ExcelSource => AiCategory.Source,
            CatalogArtifactType.FixedLengthSource => AiCategory.Source,
            CatalogArtifactType.CatDsc => AiCategory.Source,
            CatalogArtifactType.CapiEndpoint => AiCategory.Connection,
            CatalogArtifactType.RestApiConnection => AiCategory.Connection,
            CatalogArtifactType.CloudConnection => AiCategory.Connection,
            CatalogArtifactType.DatabaseConnection => AiCategory.Connection,
            CatalogArtifactType.LLMConnection => AiCategory.Connection,
            CatalogArtifactType.MCPConnection => AiCategory.Connection,
            CatalogArtifactType.EmailConnection => AiCategory.Connection,
            CatalogArtifactType.VirtualMachineInstance => AiCategory.Connection,
            CatalogArtifactType.LLMSharedConnection => AiCategory.Connection,
            _ => throw new ArgumentOutOfRangeException(nameof(artifactType), artifactType, "Artifact type does not map to an AI category")
        };
    }
    
}
