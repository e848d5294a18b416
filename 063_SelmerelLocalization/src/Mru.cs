/*
 * Holds English labels for several kinds of item, such as dataflows, schedules, workflows and AI
 * flows, as string fields that code reads instead of literals. Some values carry an ampersand that
 * marks the access key, for example "R&eport Models" makes e the key, while others, such as
 * "APIs", have none.
 */
namespace Selmerel.Localization
{
    /// <summary>
    /// Like Menu, the text lives in public instance fields, so each instance starts with these
    /// English defaults and can be changed one field at a time.
    /// </summary>
    public class Mru
    {
        public string AnalyticsWorkbench = "&Analytics Workbench";

        public string ConfigFile = "Deployment Confi&g File";

        public string Dataflow = "&Dataflows";

        public string DataMart = "&Data Mart";

        public string DataModel = "Data &Models";

        public string Dataprep = "&Dataprep";

        public string Catalog = "&Catalog";

        public string DataSynchronizationBatches = "&Data Synchronization Batches";

        public string DeploymentConfigs = "&DeploymentConfigs";

        public string EdiCustomRepository = "EDI Custom Reporitory";

        public string EdiTradingPartnerProfile = "EDI Trade Partner Profile";

        public string EventListener = "Event Listener";

        public string EventSubscriber = "Event Subscriber";

        /// <summary>
        /// This holds the same text as Menu.FilesAmp but is a separate field in a separate class.
        /// </summary>
        public string Files = "&Files";

        public string LoadSettings = "&Load Setting";

        public string ReportModels = "R&eport Models";

        public string RestApi = "APIs";

        public string AiToolFlow = "AI Tool Flows";

        /// <summary>
        /// Schedule has no access key, while Schedules marks S. They are distinct fields with
        /// different text.
        /// </summary>
        public string Schedule = "Schedule";

        public string Schedules = "&Schedules";

        public string Server = "&Server";

        public string Session = "&Session";

        public string SharedAction = "&SharedAction";

        public string TransferBatches = "Transfer &Batches";

        public string TransferProfiles = "Transfer Profiles";

        public string Transfers = "Transfers";

        public string VirtualDataModel = "&Virtual Data Models";

        public string VisualizationDashboard = "&VisualizationDashboard";

        public string Workflow = "&Workflows";

        public string LLMGeneration = "LLM Generation";

        public string AiTemplate = "Prompt Templates";

        public string AiFlow = "AI Flows";

        public string McpTest = "MCP Test";

        public string PromptAgent = "Agents";
    }
}
