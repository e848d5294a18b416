namespace Selmerel.Localization
{
    /// <summary>
    /// Captions of the dockable windows and of the menu groups that hold them.
    /// </summary>
    public class DockWin
    {
        public string AiAgents = "AI Agents";
        public string AiTemplateGroup = "Prompts";
        public string DataModelGroup = "Data Model";
        public string DataModelProperties = "Data Model Properties";
        public string DataPrepGroup = "Data Prep";
        public string DataPreview = "Data Preview";
        public string DataServicesGroup = "Data Services";
        public string DataSourceBrowser = "Data Source Browser";
        public string DataSourceGroup = "Data Source";
        public string DatamodelBrowser = "Data Model Browser";
        public string DeploymentBrowser = "Deployment Browser";
        public string DocumentationChatBotControl = "Documentation Chat";
        public string GettingStartedBrowser = "Getting Started";
        public string GettingStartedBrowser2 = "Getting Started";
        public string GitBranchesBrowser = "Git Branches Browser";
        public string GitChangesBrowser = "Git Changes Browser";
        public string GitGroup = "Git";
        public string History = "History";
        public string JobProgress = "Job Progress";
        public string JobsGroup = "Jobs";
        public string LineageBuilder = "Lineage Builder";
        public string LineageImpactBrowser = "Lineage Impact Browser";
        public string LoadSettingsBrowser = "Load Settings Browser";
        public string NotificationsControl = "Notifications";
        public string NotificationsGroup = "Notifications";
        public string PreviewRawData = "Raw Data Preview";
        public string ProjectExplorer = "Project Explorer";
        public string ProjectFindAll = "Find Results";
        public string ProjectGroup = "Project";
        public string PromptBuilderSchemaBrowser = "Prompt Builder Schema Browser";
        public string Properties = "Properties";
        public string QAGroup = "QA";
        public string QueryPreview = "SQL Preview";
        public string QuickProfile = "Quick Profile";
        public string RESTApiBrowser = "REST API Browser";
        public string ReportMinerGroup = "Report Miner";
        public string ReportProperties = "Report Properties";
        public string ReportSchemaBrowser = "Report Schema Browser";
        public string SelmerelDeployedAgent = "Deployed Agents";
        public string SelmerelInsights = "Selmerel Insights";
        public string ServerExplorer = "Server Explorer";
        public string ServerGroup = "Server";
        public string SourceControl = "Source Control";
        public string SqlSnippets = "SQL Snippets";
        public string ThumbNail = "Overview";
        public string Toolbox = "Toolbox";
        public string ToolWindowsGroup = "Tool Windows";
        public string TraceComparison = "Trace Comparison";
        public string TransferGroup = "Transfer";
        public string TransferNavigation = "Transfer Navigation";
        public string Verify = "Verify";
        public string VirtualModelBrowser = "Virtual Model Browser";
        public string VisualizationBrowser = "Visualization Browser";
    }
}
