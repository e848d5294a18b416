/*
 * Names tree nodes, request kinds, security entries, chart and dashboard items, project catalog
 * nodes and AI workflow nodes as string constants. Several values are icon-style keys that differ
 * from their field names, so lookups by string must use the value. Every member is a const, so
 * none of them needs an instance to be read, even though the class has an explicit constructor.
 */
namespace Selmerel.Core
{
    public class BrowserTreeConstants
    {
        /// <summary>
        /// The constructor is empty and public; it allows an instance to be created even though no
        /// member depends on one.
        /// </summary>
        public BrowserTreeConstants()
        {
        }
        public const string TopNodeDepTree = "TopNodeDepTree";

        public const string RestPath = "RestPath";
        public const string GetRequest = "GetRequest";
        public const string PutRequest = "PutRequest";
        public const string PostRequest = "PostRequest";
        public const string PatchRequest = "PatchRequest";
        public const string DeleteRequest = "DeleteRequest";
        /// <summary>
        /// C# allows interpolated const strings when every hole is itself a const string, so this
        /// evaluates to "AsyncGetRequest". Changing the value of GetRequest also changes this
        /// constant, and the same holds for the four lines that follow.
        /// </summary>
        public const string AsyncGetRequest = $"Async{GetRequest}";
        public const string AsyncPutRequest = $"Async{PutRequest}";
        public const string AsyncPostRequest = $"Async{PostRequest}";
        public const string AsyncPatchRequest = $"Async{PatchRequest}";
        public const string AsyncDeleteRequest = $"Async{DeleteRequest}";
        public const string RestParameterProperty = "RestParameterProperty";
        public const string HeadRequest = "HeadRequest";
        public const string OptionsRequest = "OptionsRequest";
        public const string DepNode = "DepNode";

        /// <summary>
        /// The value "newendpointIcon" shares no text with the field name EndPointDep.
        /// </summary>
        public const string EndPointDep = "newendpointIcon";

        public const string Security = "Security";
        public const string User = "User";
        public const string Roles = "Roles";
        /// <summary>
        /// ROOT, like Security, User and Roles above, has an equal but separate constant in
        /// CoreConstants; changing one copy leaves the other as it was.
        /// </summary>
        public const string ROOT = "ROOT";
        public const string DEVELOPER = "DEVELOPER";
        public const string OPERATOR = "OPERATOR";
        public const string Admin = "Admin";

        public const string DataModel = "DataModel";
        public const string Schedulue = "Schedulue";
        /// <summary>
        /// BasicPlot, DistributionPlot, TimeSeriesPlot and Card store short or unrelated keys
        /// ("BPicon", "DPicon", "Forcasting", "ViewStats"), so code that maps a value back to a
        /// field must use these strings.
        /// </summary>
        public const string BasicPlot = "BPicon";
        public const string DistributionPlot = "DPicon";
        public const string Line = "Line";
        public const string BarChart = "BarChart";
        public const string Pie = "Pie";
        public const string Histogram = "Histogram";
        public const string Scatter = "Scatter";
        public const string Plots = "Plots";
        public const string TimeSeriesPlot = "Forcasting";
        public const string Table = "Table";
        public const string Card = "ViewStats";
        public const string DashboardTop = "DashboardTop";
        public const string Dashboards = "Dashboards";
        public const string Deployment = "Deployment";
        public const string SharedConnectionRest = "SharedConnectionRest";
        public const string SharedConnectionDatabase = "SharedConnectionDatabase";
        public const string SharedConnectionCloud = "SharedConnectionCloud";
        public const string MissingIcon = "MissingIcon";
        /// <summary>
        /// The angle brackets keep "&lt;Empty&gt;" distinct from an empty string and from every
        /// plain identifier value in this class.
        /// </summary>
        public const string Empty = "<Empty>";

        //project  Nodes
        public const string ResourceCatalogRootNode = "ResourceCatalogRootNode";
        public const string ResourceCatalogArtifactCategoryNode = "ResourceCatalogArtifactCategoryNode";
        public const string TreeNodeProjectCatalog = "TreeNodeProjectCatalog";
        public const string Dataflow = "Dataflow";
        public const string Subflow = "Subflow";
        public const string Workflow = "Workflow";
        public const string DataModelEntity = "DataModelEntity";
        public const string DelimitedSource = "DelimitedSource";
        public const string ExcelSource = "ExcelSource";
        /// <summary>
        /// CoreConstants.SharedAction holds the same value as a separate constant.
        /// </summary>
        public const string SharedAction = "SharedAction";
        public const string DatabaseSource = "DatabaseSource";
        public const string ReportModel = "ReportModel";
        public const string WindowsAuthenticationActivateUser = "WindowsAuthenticationActivateUser";
        public const string WindowsAuthenticationDeactivateUser = "WindowsAuthenticationDeactivateUser";
        public const string AzureAuthenticationActivateUser = "AzureAuthenticationActivateUser";
        public const string AzureAuthenticationDeactivateUser = "AzureAuthenticationDeactivateUser";
        public const string LorlaviaDeactivateUser = "LorlaviaDeactivateUser";
        public const string Template = "Template";


        // AI Workflow Nodes
        public const string AiFlow = "AiFlow";
        public const string PromptAgent = "PromptAgent";
        public const string AiToolFlow = "AiToolFlow";
    }
}
