namespace Selmerel.Transfer
{
    /// <summary>
    /// Values are explicit up to 26 and are likely stored, so keep them as they are; add new
    /// members only at the end.
    /// </summary>
    public enum FlowActionTemplateType
    {
        // Unknown/initialization default
        Unknown = 0,

        // Dataflow-level action templates
        SingleTransformation = 1,
        Context = 2,
        Source = 3,
        Destination = 4,

        // Just a set of transformations - not a dataflow
        SetTransformation = 5,

        WorkflowAction = 6,
        Profile = 7,
        Resource = 8,

        /// <summary>
        /// Subflow input
        /// </summary>
        SubflowInput = 9,

        /// <summary>
        /// Subflow output
        /// </summary>
        SubflowOutput = 10,

        /// <summary>
        /// Subflow
        /// </summary>
        Subflow = 11,

        /// <summary>
        /// Subflow input for R.
        /// </summary>
        RDataflowInput = 12,

        /// <summary>
        /// AI tool flow input
        /// </summary>
        AiToolFlowInput = 13,

        /// <summary>
        /// AI tool flow output
        /// </summary>
        AiToolFlowOutput = 14,

        /// <summary>
        /// Subflow output for R.
        /// </summary>
        RDataflowOutput = 15,
        
        /// <summary>
        /// Workflow Event like the source
        /// </summary>
        Event = 16,

        DbLoader = 17,

        DataModelEntity = 18,
        
        VirtualDataModelEntityCache = 19,

        DataModelBuiltInEntity = 20,
        Annotation = 21,
        Visualization = 22,
        Analytics = 23,
        PreAnalyticsTesting = 24,
        PostAnalyticsTesting = 25,
        DashboardTiles = 26,
        /// <summary>
        /// Implicit values follow on: RESTAsset 27, BackgroundTask 28, RDataflowErrorHandler 29,
        /// AiFlow 30. Putting a member above them would renumber them.
        /// </summary>
        RESTAsset,
        BackgroundTask,
        
        /// <summary>
        /// Error flow input for R.
        /// </summary>
        RDataflowErrorHandler,

        AiFlow,
        ScriptMap,
        PredictMap,
        SaveAIModel,
        PredictWithAIModel,
        External,
        Notification,
        Parameter,
        System,
        ServerlessDeployment,
        ServerlessIntegration,

        /// <summary>
        /// A wide sentinel meaning every template type, not a union of the values above.
        /// </summary>
        All = 0xFFFFFF,

        /// <summary>
        /// An action built from an OpenAPI definition, as REST regression test documents hold.
        /// </summary>
        OpenAPI,
        AiTasks,
        ForEachSummaryWriter,
        Processing,
        Aggregate,
        AiAgent,
        AnalyticsTestDiagnostics,
        BeginGroup,
        Card,
        Cleanse,
        ClusterAggregate,
        Concatenate,
        Container,
        Control,
        ControlFlow,
        CustomDestination,
        CustomMap,
        CustomSource,
        DBTransaction,
        DataCleanse,
        DataComparison,
        DataModel,
        Database,
        DatabaseQuery,
        DbLookup,
        DbTable,
        DestinationOrigin,
        ETL,
        ErpSource,
        ErpTemplate,
        ExplanatoryModel,
        Extension,
        FileLayout,
        Function,
        GenericMapping,
        Group,
        HttpResponse,
        IntegrationTask,
        Log,
        MongoDBSource,
        NickName,
        OleDb,
        PdfFormWriterDestination,
        PolybaseExport,
        PostgreSQLCopyToCSV,
        ProjectSettingsConfiguration,
        RestEndpointErrorHandler,
        RestInput,
        RestOutput,
        Rules,
        SharedErpConnection,
        Skip,
        Sort,
        Standard,
        StartNode,
        Statement,
        StructureTemplate,
        Table,
        Testing,
        TestingResult,
        TransformationWorkflow,
        Validate,
        VirtualModel,
        VirtualModelEntity,
        XmlDenormalizationTransformation,
        XmlFlatteningTransformation
    }
}
