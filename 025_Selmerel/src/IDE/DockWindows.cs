/*
 * Holds the string names of the IDE's dockable windows, plus static shortcuts that forward
 * activate and hide requests to IdeManager.Instance.
 */
using Selmerel.Licensing;

namespace Selmerel.IDE
{
    public static class DockWindows
    {
        /// <summary>
        /// A window is addressed by these string values, not by the constant names, so renaming a
        /// constant is harmless but changing a value changes which window Activate and Hide reach.
        /// </summary>
        public const string Verify = "VerifyOutput";
        public const string BatchBrowser = "BatchBrowser";
        public const string PendingChanges = "PendingChanges";
        public const string ShowHistory = "ShowHistory";
        public const string Project = "ProjectExplorer";
        public const string Statistics = "DataStatistics";
        public const string Visualization = "DataVisualization";
        public const string StatisticsTests = "StatisticsTests";
        public const string Preview = "DataPreview";
        public const string DataPrepCommandProperties = "DataPrepCommand";
        public const string AnalyticsTest = "AnalyticsTest";
        public const string LineageBuilder = "LineageBuilder";
        public const string DmBrowser = "DatamodelBrowser";
        public const string VmBrowser = "VirtualModelBrowser";
        public const string LsBrowser = "LoadSettingsBrowser";
        public const string ReportBrowser = "ReportBrowser";
        public const string PromptTreeBrowser = "PromptTreeBrowser";
        public const string DbBrowser = "DbBrowser";
        public const string DataSourceBrowser = "DataSourceBrowser";
        /// <summary>
        /// DbBrowser2 has its own value, so it addresses a different window from DbBrowser.
        /// </summary>
        public const string DbBrowser2 = "DbBrowser2";
        public const string ServerBrowser = "ServerBrowser";
        public const string SqlSnippets = "SqlSnippets";
        public const string Toolbox = "WorkflowToolbox";
        public const string PropertiesBrowser = "PropertiesBrowser";
        public const string DataPrepVisualization = "DataPrepVisualization";
        public const string ExpandedVisualization = "DataPrepExpandedVisualization";
        /// <summary>
        /// The value is Trace rather than the constant's own name, so search for that string when
        /// tracing this window.
        /// </summary>
        public const string RegressionResult = "Trace";
        public const string TraceComparison = "TraceComparison";
        public const string JobProgress = "TransferProgressAndLog";
        public const string TestProgress = "TestCaseProgress";
        public const string LineageBrowser = "LineageImpactBrowser";
        /// <summary>
        /// Several values differ from their constant names: Thumbnail is DiagramOverview,
        /// QueryPreview is SQLPreview and JobProgress above is TransferProgressAndLog.
        /// </summary>
        public const string Thumbnail = "DiagramOverview";
        public const string QueryPreview = "SQLPreview";
        public const string ServerExplorer = "ServerExplorer";
        public const string MappingProperties = "MappingProperties";
        public const string ProjectFindAll = "ProjectFindAll";
        public const string RESTApiBrowser = "RESTApiBrowser";
        public const string GitChangesBrowser = "GitChangesBrowser";
        public const string GitBranchesBrowser = "GitBranchesBrowser";
        /// <summary>
        /// Holds the same value as ServerBrowser, so both constants address one and the same
        /// window.
        /// </summary>
        public const string ServerBrowserControl = "ServerBrowser";
        public const string PreviewRawData = "RawDataPreview";
        public const string AnalyticsBrowser = "AnalyticsBrowser";
        public const string ModelOptions = "ModelOptions";
        public const string ModelInfo = "ModelInfo";
        public const string ReportOptions = "ReportOptions";
        public const string DocumentProperties = "DocumentProperties";
        public const string NotificationsControl = "NotificationsControl";
        public const string DataModelProperties = "DataModelProperties";
        public const string GitBookChatBotControl = "GitBookChatBotControl";
        public const string DocumentationChatBotControl = "DocumentationChatBotControl";

        public const string AiChatBrowser = "AiChatBrowser"; 

        public const string SelmerelInsights = "SelmerelInsights";
        public const string SelmerelDeployedAgent = "SelmerelDeployedAgent";

        public const string LLMGenerationBrowser = "LLMGenerationBrowser";
        public const string PromptOptionsBrowser = "PromptOptionsBrowser";
        public const string McpTestingBrowser = "McpTestingBrowser";
        public const string GettingStartedBrowser = "GettingStartedBrowser";

        /// <summary>
        /// Its value is DataPrepProperties, which differs from DataPrepCommandProperties, whose
        /// value is DataPrepCommand.
        /// </summary>
        public const string DataPrepPropertiesPanel = "DataPrepProperties";



        /// <summary>
        /// Flag to show or hide a window
        /// This is for internal use only. if you want to
        /// show or hide a windows without having to check for 
        /// docking permission use static methods on this class
        /// </summary>
        public static bool ShouldActivateDockableWindow { get; set; } = true;

        /// <summary>
        /// Activate a dockable window
        /// </summary>
        public static void Activate(string name)
        {
            // Forwards with focus set to false, so the window is activated without asking for
            // keyboard focus; use the two-argument overload to request focus.
            IdeManager.Instance.ActivateDockableWindow(name, false);
        }

        /// <summary>
        /// Activate a dockable window
        /// </summary>
        public static void Activate(string name, bool focus)
        {
            // Passes the caller's focus flag unchanged to
            // IdeManager.Instance.ActivateDockableWindow.
            IdeManager.Instance.ActivateDockableWindow(name, focus);
        }

        /// <summary>
        /// Hide a dockable window
        /// </summary>
        public static void Hide(string name)
        {
            // Forwards the name to IdeManager.Instance.HideDockableWindow; nothing here checks
            // that the name is one of the constants above.
            IdeManager.Instance.HideDockableWindow(name);
        }
    }
}
