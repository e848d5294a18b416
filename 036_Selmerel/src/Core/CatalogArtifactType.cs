namespace Selmerel.Core
{
    /// <summary>
    /// Some display texts differ from member names: RestApiConnection shows "Api Connection",
    /// TemplateAgent shows "Prompt Agent", and CatDsc shows "Template Category Description".
    /// Lookups by display text therefore cannot rebuild member names. Values are implicit and
    /// follow declaration order, so insert new members only at the end to keep stored numbers
    /// stable. ApiEndpoint is zero and is the default.
    /// </summary>
    public enum CatalogArtifactType
    {
        [EnumDescription("Api Endpoint")]
        ApiEndpoint,

        [EnumDescription("Capi Endpoint")]
        CapiEndpoint,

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

        [EnumDescription("Prompt Agent")]
        TemplateAgent,

        [EnumDescription("Helper Agent")]
        HelperAgent,

        [EnumDescription("Ai Tool Flow")]
        AiToolFlow,

        [EnumDescription("Template Category Description")]
        CatDsc

    }
}
