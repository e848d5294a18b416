namespace Selmerel.Localization
{
    /// <summary>
    /// Texts of each kind of document. DocWinStr identifies the kind of an open document window, so
    /// each entry's DocWinStr differs from every other's.
    /// </summary>
    public class DocDesc
    {
        public DocumentDesc AiFlow = new() { Name = "AI Flow", Description = "AI Flow", DocWinStr = "AI Flow", NewFilePrefix = "AiFlow" };
        public DocumentDesc AiTemplate = new() { Name = "Prompt Template", Description = "Prompt Template", DocWinStr = "Prompt Template", NewFilePrefix = "PromptTemplate" };
        public DocumentDesc AiToolFlow = new() { Name = "AI Tool Flow", Description = "AI Tool Flow", DocWinStr = "AI Tool Flow", NewFilePrefix = "AiToolFlow" };
        public DocumentDesc AnalyticsWorkbench = new() { Name = "Analytics Workbench", Description = "Analytics Workbench", DocWinStr = "Analytics Workbench", NewFilePrefix = "AnalyticsWorkbench" };
        public DocumentDesc ApiConnection = new() { Name = "API Connection", Description = "API Connection", DocWinStr = "API Connection", NewFilePrefix = "ApiConnection" };
        public DocumentDesc CatalogFile = new() { Name = "Catalog", Description = "Catalog", DocWinStr = "Catalog", NewFilePrefix = "Catalog" };
        public DocumentDesc CloudConnection = new() { Name = "Cloud Connection", Description = "Cloud Connection", DocWinStr = "Cloud Connection", NewFilePrefix = "CloudConnection" };
        public DocumentDesc ConfigFile = new() { Name = "Deployment Config File", Description = "Deployment Config File", DocWinStr = "Deployment Config File", NewFilePrefix = "Config" };
        public DocumentDesc DataModel = new() { Name = "Data Model", Description = "Data Model", DocWinStr = "Data Model", NewFilePrefix = "DataModel" };
        public DocumentDesc DataModelMapping = new() { Name = "Data Model Mapping", Description = "Data Model Mapping", DocWinStr = "Data Model Mapping", NewFilePrefix = "DataModelMapping" };
        public DocumentDesc DatabaseConnection = new() { Name = "Database Connection", Description = "Database Connection", DocWinStr = "Database Connection", NewFilePrefix = "DatabaseConnection" };
        public DocumentDesc Dataflow = new() { Name = "Dataflow", Description = "Dataflow", DocWinStr = "Dataflow", NewFilePrefix = "Dataflow" };
        public DocumentDesc Dataprep = new() { Name = "Data Prep", Description = "Data Prep", DocWinStr = "Data Prep", NewFilePrefix = "Dataprep" };
        public DocumentDesc EdiPartner = new() { Name = "EDI Partner Profile", Description = "EDI Partner Profile", DocWinStr = "EDI Partner Profile", NewFilePrefix = "EdiPartner" };
        public DocumentDesc EdiRepository = new() { Name = "EDI Repository", Description = "EDI Repository", DocWinStr = "EDI Repository", NewFilePrefix = "EdiRepository" };
        public DocumentDesc FileBrowser = new() { Name = "File Browser", Description = "File Browser", OutputWindow = "File Browser" };
        public DocumentDesc LLMTemplateFile = new() { Name = "LLM Template", Description = "LLM Template", DocWinStr = "LLM Template", NewFilePrefix = "LlmTemplate" };
        public DocumentDesc Listener = new() { Name = "Listener", Description = "Listener", DocWinStr = "Listener", NewFilePrefix = "Listener" };
        public DocumentDesc LoadSettings = new() { Name = "Load Settings", Description = "Load Settings", DocWinStr = "Load Settings", NewFilePrefix = "LoadSettings" };
        public DocumentDesc McpTest = new() { Name = "MCP Test", Description = "MCP Test", DocWinStr = "MCP Test", NewFilePrefix = "McpTest" };
        public DocumentDesc Profile = new() { Name = "Profile", Description = "Profile", DocWinStr = "Profile", NewFilePrefix = "Profile" };
        public DocumentDesc ProjectFile = new() { Name = "Project", Description = "Project", DocWinStr = "Project", NewFilePrefix = "Project" };
        public DocumentDesc PromptAgent = new() { Name = "Agent", Description = "Agent", DocWinStr = "Agent", NewFilePrefix = "Agent" };
        public DocumentDesc RealTimeDataflow = new() { Name = "Real Time Dataflow", Description = "Real Time Dataflow", DocWinStr = "Real Time Dataflow", NewFilePrefix = "RealTimeDataflow" };
        public DocumentDesc ReportModel = new() { Name = "Report Model", Description = "Report Model", DocWinStr = "Report Model", NewFilePrefix = "ReportModel" };
        public DocumentDesc RestTest = new() { Name = "REST Test", Description = "REST Test", DocWinStr = "REST Test", NewFilePrefix = "RestTest" };
        public DocumentDesc Schedule = new() { Name = "Schedule", Description = "Schedule", DocWinStr = "Schedule", NewFilePrefix = "Schedule" };
        public DocumentDesc Schedules = new() { Name = "Schedules", Description = "Schedules", DocWinStr = "Schedules", NewFilePrefix = "Schedules" };
        public DocumentDesc Session = new() { Name = "Session", Description = "Session", DocWinStr = "Session", NewFilePrefix = "Session" };
        public DocumentDesc SharedAction = new() { Name = "Shared Action", Description = "Shared Action", DocWinStr = "Shared Action", NewFilePrefix = "SharedAction" };
        public DocumentDesc SqlFile = new() { Name = "SQL File", Description = "SQL File", DocWinStr = "SQL File", NewFilePrefix = "Query" };
        public DocumentDesc Subflow = new() { Name = "Subflow", Description = "Subflow", DocWinStr = "Subflow", NewFilePrefix = "Subflow" };
        public DocumentDesc Subscriber = new() { Name = "Subscriber", Description = "Subscriber", DocWinStr = "Subscriber", NewFilePrefix = "Subscriber" };
        public DocumentDesc SynonymFile = new() { Name = "Synonym File", Description = "Synonym File", DocWinStr = "Synonym File", NewFilePrefix = "Synonym" };
        public DocumentDesc TextFile = new() { Name = "Text File", Description = "Text File", DocWinStr = "Text File", NewFilePrefix = "Text" };
        public DocumentDesc Transfer = new() { Name = "Transfer", Description = "Transfer", DocWinStr = "Transfer", NewFilePrefix = "Transfer" };
        public DocumentDesc VirtualDataModel = new() { Name = "Virtual Data Model", Description = "Virtual Data Model", DocWinStr = "Virtual Data Model", NewFilePrefix = "VirtualDataModel" };
        public DocumentDesc VisualizationDashboard = new() { Name = "Visualization Dashboard", Description = "Visualization Dashboard", DocWinStr = "Visualization Dashboard", NewFilePrefix = "VisualizationDashboard" };
        public DocumentDesc Workflow = new() { Name = "Workflow", Description = "Workflow", DocWinStr = "Workflow", NewFilePrefix = "Workflow" };
        public DocumentDesc Workflow2 = new() { Name = "Workflow2", Description = "Workflow", DocWinStr = "Workflow2", NewFilePrefix = "Workflow" };
    }
}
