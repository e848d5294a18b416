/*
 * Holds the English text for the application's menus, search boxes, filters and status labels as
 * string fields on one class, so that code builds its interface from these values rather than from
 * literals. An ampersand in a value marks the next character as the menu access key. A "{0}" in a
 * value marks the spot for one argument of string.Format. The fields do not depend on each other,
 * and nothing has to be called in any order.
 */
namespace Selmerel.Localization
{
    /// <summary>
    /// Every value here is a public instance field, not a constant, so it belongs to one Menu
    /// object and can be reassigned after construction. Code reads the text through whichever
    /// instance it holds, and the initializers give the English defaults.
    /// </summary>
    public class Menu
    {
        public string ActionRemovedFromCurrent = "Action Removed From Current";

        public string ActionsAddedToCurrentRegressionResults = "Actions Added To Current";

        public string ActionStructureOrDataDifferentRegressionResults = "Action Structure Or Data Different";

        /// <summary>
        /// The upper-case ...JOBS fields hold short job-state words such as "Active", "Queued" and
        /// "Running", not full phrases. They are spread through the class rather than grouped
        /// together.
        /// </summary>
        public string ACTIVEJOBS = "Active";

        public string AddCanvas = "Add Canvas";

        public string AddParameter = "Add Parameter";

        public string AdvanceSearch = "Advanced Search";

        public string AdvanceSearchApplied = "Advanced Search Applied";

        public string ALLJOBS = "All";

        /// <summary>
        /// This has the same text as ALLJOBS, but it is a separate field, so changing one leaves
        /// the other as it is.
        /// </summary>
        public string AllRegressionResults = "All";

        public string AllServers = "All Servers";

        public string AmpDevMode = "Dev Mode";

        public string AmpGovernance = "Governance";

        /// <summary>
        /// The ampersand is not shown on screen. It underlines the letter after it, so "&amp;Edit"
        /// shows as Edit with E as the access key.
        /// </summary>
        public string AmpEdit = "&Edit";

        public string AmpFile = "&File";

        public string AmpGit = "&Git";

        public string AmpHelp = "&Help";

        public string AmpNew = "&New";

        public string AmpOpen = "&Open";

        public string AmpProject = "&Project";

        /// <summary>
        /// The asterisk is a literal character at the start of the text. The ampersand still marks
        /// S as the access key.
        /// </summary>
        public string AmpSave = "*&Save";

        public string AmpSocial = "&Social";

        public string AmpTools = "&Tools";

        public string AmpView = "&View";

        public string AmpWindow = "&Window";

        public string BaselineResultNotGeneratedRegressionResults = "Baseline Result Not Generated";

        public string BatchAmp = "&Batch";

        public string CacheJobFilter = "Cache Job Filter";

        public string ChangePermission = "Change Permission";

        public string ClearFilterResults = "Clear Filter";

        public string ClearSearchResults = "Clear Search Results";

        public string CommitCount = "Commit Count";

        public string ConfigureServerAmp = "&Configure";

        public string Connection = "Connection";

        public string CreateANewViewOrSelectAnExistingView = "Create a new view or select and existing view";

        public string CurrentResultNotGeneratedRegressionResults = "Current Result Not Generated";

        public string CurrentServer = "Current Server";

        public string ClusterManage = "&Cluster";

        public string DataModelAmp = "Data &Model";

        public string DateRange = "Date Range";

        public string FlowActionsNode = "Actions";

        /// <summary>
        /// This has the same text as DisplayLogs. Each field can be changed on its own.
        /// </summary>
        public string DisplayLogsFor = "Display Logs";

        /// <summary>
        /// The leading space is part of the value, so it appears in any text built from this field.
        /// </summary>
        public string DependancyLevel = " Dependancy Level";

        public string DifferentErrorInfoRegressionResults = "Different Error Info";

        public string DisplayLogs = "Display Logs";

        public string DeploymentSettings = "&Deployment Settings";

        public string Edit = "Edit";

        public string ERRORJOBS = "Ending in Errors";

        public string File = "File";

        public string FilesAmp = "&Files";

        public string ForwardEngineer = "Forward Engineer/Generate Script";

        public string InferRelationships = "Infer Relationships";

        public string Go = "Go";

        public string Help = "Help";

        public string IdenticalRegressionResults = "Identical";

        public string ImportFiles = "Import Files";

        public string IdentifyPrimaryKey = "Identify Primary Key";

        /// <summary>
        /// This is a format string for one argument. For example, string.Format(JobDurationP0,
        /// "00:05") gives "Job Duration: 00:05".
        /// </summary>
        public string JobDurationP0 = "Job Duration: {0}";

        public string JobListViews = "Job List Views";

        public string JobStatus = "JobStatus";

        public string Jobs = "&Jobs";

        public string ManageServerAmp = "&Manage";

        public string Method = "Method";

        public string MethodFilter = "Filter By Method";

        public string NewView = "New View";

        public string NonProductionLicense = "This server is licensed for non-production use only.";

        /// <summary>
        /// This takes one argument in the "{0}" slot. Passing 42 gives "Results Loaded: 42".
        /// </summary>
        public string NumberOfRegressionResultsP0 = "Results Loaded: {0}";

        public string Permission = "Permission";

        public string PreviewCount = "Preview Count";

        public string Project = "Project";

        public string QUEDEDJOBS = "Queued";

        public string QueryAmp = "&Query";

        public string Refresh = "Refresh Regression Results";

        public string RegressionLine = "Regression Line";

        public string RegressionResultSearch = "Regression Results Search";

        public string RegressionResultStatus = "RegressionResultStatus";

        public string Resources = "Resources";

        public string RUNNINGJOBS = "Running";

        public string RepositorySettings = "&Repository Settings";

        public string TenantManagement = "&Cloud Server Management";

        /// <summary>
        /// The text is "Save Role Changes", not a bare "Save". The file-menu save label is held
        /// separately in AmpSave.
        /// </summary>
        public string Save = "Save Role Changes";

        public string Search = "Search";

        public string SearchJobs = "Search jobs";

        public string SearchJobsByIdOrParentJobId = "Search jobs by Id or the parent job Id";

        public string SearchRegressionResults = "Search Regression Results";

        public string SearchRoleResource = "Search Role Resource";

        public string SearchServerEvents = "Search Server Events";

        public string SearchTrace = "Search Trace";

        /// <summary>
        /// The ampersand sits inside the word, so the label shows as Security with c as the access
        /// key, not S.
        /// </summary>
        public string SecurityServerAmp = "Se&curity";

        public string Server = "Server";

        public string ServerAmp = "&Server";

        public string ServerLogSearch = "Server Log Search";

        public string Servers = "Servers";

        public string Severity = "Severity";

        /// <summary>
        /// The trailing colon is part of the value, so callers do not add their own colon after it.
        /// </summary>
        public string SharedConnection = "Shared Connection:";

        public string ShowChildJobs = "Show Child Jobs";

        public string ShowLevel = "Show Level";

        public string ShowMyOrAllJobs = "Show My Jobs Only";

        public string ShowParentJobs = "Show Root Level Jobs Only";

        public string ShowSearchResults = "Show Search Results";

        public string Social = "Social";

        public string SourceRecordCount = "Source Record Count";

        /// <summary>
        /// Unlike most fields, this holds two full sentences. The second one warns that the output
        /// count may differ from the figure labelled by SourceRecordCount.
        /// </summary>
        public string SourceRecordCountWarning = "Number of source records that will be processed during this preview. Output count may be different.";

        public string Status = "Status";

        public string SUCCESSJOBS = "Successful";

        public string HIBERNATEDJOBS = "Hibernated";

        public string TERMINATEDJOBS = "Terminated by Users";

        public string Tools = "Tools";

        public string TransferAmp = "T&ransfer";

        public string TrendLine = "Trend Line";

        public string Verification = "Verification";

        public string VerificationFilter = "Filter By Verification Status";

        public string View = "View";

        public string Appearance = "Appearance";

        public string Automation = "Automation";

        public string ImportExport = "Import/Export";

        public string Database = "Database";

        public string Provider = "Provider";

        public string Discover = "Discover";

        public string Views = "Views";

        public string Virtualization = "Virtualization";

        /// <summary>
        /// This differs from Virtualization only by the ampersand, which makes r the access key.
        /// The plain field serves where no access key is wanted.
        /// </summary>
        public string VirtualizationAmp = "Vi&rtualization";

        /// <summary>
        /// The shown text is "Job Status Filter", whatever the field name suggests.
        /// </summary>
        public string VirtualModelFilter = "Job Status Filter";

        public string Zoom = "Zoom";

        public string DataDifferentRegressionResults = "Data Different";

        public string ActionStructureDifferentRegressionResults = "Action Structure Different";

        public string ReverseEngineerOrImport = "Reverse Engineer/Import";

        public string SpecializedModels = "Specialized Models";

        public string Modify = "Modify";

        public string ReverseEngineer = "Reverse Engineer";

        public string Warehouse = "Warehouse";

        public string Show = "Show";

        public string ScheduleListViews = "Schedule List Views";

        public string UpdateCheck = "Check for Updates";
    }
}
