/*
 * Catalog artifact kinds numbered implicitly by position, from ApiEndpoint at 0 to WorkflowV2 at
 * 85, so inserting or reordering a member shifts the value of every member after it. The first 32
 * members have their attribute on the line above, and the next 40 have it on the same line. The
 * last fourteen carry no EnumDescription at all. Most descriptions split the member name into
 * words, but several use different wording.
 */
namespace Selmerel.Core
{
    public enum CatalogArtifactType
    {
        /// <summary>
        /// ApiEndpoint, being 0, is the default value of this type.
        /// </summary>
        [EnumDescription("Api Endpoint")]
        ApiEndpoint,

        [EnumDescription("Capi Endpoint")]
        CapiEndpoint,

        /// <summary>
        /// The description differs from the member name here: RestApiConnection reads "Api
        /// Connection", so a lookup by name and a lookup by description do not match.
        /// </summary>
        [EnumDescription("Api Connection")]
        RestApiConnection,

        [EnumDescription("Cloud Connection")]
        CloudConnection,

        [EnumDescription("Database Connection")]
        DatabaseConnection,

        [EnumDescription("LLM Connection")]
        LLMConnection,

        [EnumDescription("MCP Connection")]
        MCPConnection,

        [EnumDescription("Shared Action")]
        SharedAction,

        [EnumDescription("Dataflow")]
        Dataflow,

        [EnumDescription("Subflow")]
        Subflow,

        [EnumDescription("Workflow")]
        Workflow,

        /// <summary>
        /// Datamodel and DatamodelEntity use a lowercase m, while their descriptions read "Data
        /// Model"; Enum.Parse matches case-sensitively by default, so "DataModel" does not parse to
        /// this member unless ignoreCase is set.
        /// </summary>
        [EnumDescription("Data Model")]
        Datamodel,

        [EnumDescription("Data Model Entity")]
        DatamodelEntity,

        [EnumDescription("Database Source")]
        DatabaseSource,

        [EnumDescription("Delimited Source")]
        DelimitedSource,

        [EnumDescription("Excel Source")]
        ExcelSource,

        [EnumDescription("Report Model")]
        ReportModel,

        [EnumDescription("CMD")]
        Cmd,

        /// <summary>
        /// Here Portal is 18 and Uri is 19, whereas in CatalogArtifactCategory Uri is 12 and Portal
        /// is 13, and Cmd is 17 here but 11 there; an integer cast from one of these enums
        /// therefore names a different member in the other.
        /// </summary>
        [EnumDescription("Portal")]
        Portal,

        [EnumDescription("URI")]
        Uri,

        [EnumDescription("FixedLength Source")]
        FixedLengthSource,

        [EnumDescription("Email Connection")]
        EmailConnection,

        [EnumDescription("Virtual Machine Instance")]
        VirtualMachineInstance,

        [EnumDescription("LLM Shared Connection")]
        LLMSharedConnection,

        [EnumDescription("Ai Agent")]
        AiAgent,

        [EnumDescription("Ai Chat Agent")]
        AiChatAgent,

        [EnumDescription("Prompt Template")]
        PromptTemplate,

        [EnumDescription("Master Prompt")]
        MasterPrompt,

        /// <summary>
        /// TemplateAgent's description reads "Prompt Agent", which does not match its member name.
        /// </summary>
        [EnumDescription("Prompt Agent")]
        TemplateAgent,

        [EnumDescription("Helper Agent")]
        HelperAgent,

        [EnumDescription("Ai Tool Flow")]
        AiToolFlow,

        /// <summary>
        /// CatDsc, value 31, has a description that spells out its short member name.
        /// </summary>
        [EnumDescription("Template Category Description")]
        CatDsc,
        /// <summary>
        /// McpTool continues the implicit count at 32; each member from here to APIExternal, at 71,
        /// has its attribute on the same line.
        /// </summary>
        [EnumDescription("Mcp Tool")]McpTool,
        [EnumDescription("Task Flow Work Flow")]TaskFlowWorkFlow,
        [EnumDescription("Task Flow Parameter Set")]TaskFlowParameterSet,
        [EnumDescription("Stored Procedure")]StoredProcedure,
        [EnumDescription("Shared Rest Api")]SharedRestApi,
        [EnumDescription("Shared Mcp Connection")]SharedMcpConnection,
        [EnumDescription("Report Model Schema")]ReportModelSchema,
        [EnumDescription("Report Model Api Flow Uri Artifact")]ReportModelApiFlowUriArtifact,
        [EnumDescription("Quality And Profile Report Model")]QualityAndProfileReportModel,
        [EnumDescription("Prompt Library")]PromptLibrary,
        [EnumDescription("Prompt Flow")]PromptFlow,
        [EnumDescription("Process Flow")]ProcessFlow,
        [EnumDescription("Module")]Module,
        [EnumDescription("Hierarchical Layout Model")]HierarchicalLayoutModel,
        [EnumDescription("Hierarchical File")]HierarchicalFile,
        [EnumDescription("Flow Document")]FlowDocument,
        [EnumDescription("Flow")]Flow,
        [EnumDescription("Fixed Schema")]FixedSchema,
        [EnumDescription("Fixed Flat File Api Flow Uri Artifact")]FixedFlatFileApiFlowUriArtifact,
        [EnumDescription("File Folder")]FileFolder,
        [EnumDescription("Excel Schema")]ExcelSchema,
        [EnumDescription("Excel Flat File Api Flow Uri Artifact")]ExcelFlatFileApiFlowUriArtifact,
        [EnumDescription("ETL Dataflow")]ETLDataflow,
        [EnumDescription("Delimited Schema")]DelimitedSchema,
        [EnumDescription("Delimited Flat File Api Flow Uri Artifact")]DelimitedFlatFileApiFlowUriArtifact,
        [EnumDescription("Dataflow Task")]DataflowTask,
        [EnumDescription("Database Table")]DatabaseTable,
        [EnumDescription("Database Schema")]DatabaseSchema,
        [EnumDescription("Database Endpoint")]DatabaseEndpoint,
        [EnumDescription("Database Api Flow Uri Artifact")]DatabaseApiFlowUriArtifact,
        [EnumDescription("Data Destination Connection")]DataDestinationConnection,
        [EnumDescription("Cloud Storage")]CloudStorage,
        [EnumDescription("Chat Agent Flow")]ChatAgentFlow,
        [EnumDescription("Capi Set")]CapiSet,
        [EnumDescription("Api Publishing")]ApiPublishing,
        [EnumDescription("Ai Tool Dataflow")]AiToolDataflow,
        [EnumDescription("Ai Agent Flow")]AiAgentFlow,
        [EnumDescription("Ai Agent Definition")]AiAgentDefinition,
        [EnumDescription("API External Exception")]APIExternalException,
        [EnumDescription("API External")]APIExternal,
        /// <summary>
        /// From AgentTemplateResource, at 72, to the end there is no EnumDescription, so no
        /// description text is attached to these members.
        /// </summary>
        AgentTemplateResource,
        AiStudioAgentResource,
        AiFlow_Deprecated,
        CloudShareConnection,
        DbShareConnection,
        FolderResource,
        PdfModel,
        Project,
        RagFlow,
        RestShareConnection,
        SolutionExplorerFolder,
        SourceTemplate,
        UncFile,
        /// <summary>
        /// WorkflowV2 is the highest value, 85; adding new members after it leaves every existing
        /// value unchanged.
        /// </summary>
        WorkflowV2

    }
}
