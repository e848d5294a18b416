/*
 * Maps HTTP method names and a few enum values to image keys or image resource names, and builds
 * the WPF image lists that hold those keys. GetMethodImage picks the sync or async key, SetImages
 * registers the full key set for the server tree, and GetCrudImages registers a small 20x20 set
 * with only the table and five sync request keys. A key string from the method helpers only shows
 * an icon if the image list in use has that key, and an empty string comes back for any method
 * without one. GetParameterImage returns an image directly rather than a key.
 */
using System.Security.Policy;
using System.Windows.Media;


using Selmerel.Core;
using Selmerel.WindowsControls;
using Selmerel.Localization;
using Selmerel.BaseControls.ImageList;
using static Selmerel.Localization.Localizable;

namespace Selmerel.ServerManager
{
    /// <summary>
    /// Has only static members and no state, so each list built by SetImages or GetCrudImages is a
    /// new, independent instance.
    /// </summary>
    public class TreeImageManager
    {
        /// <summary>
        /// Method names are matched exactly, so a lowercase or padded value such as "get" falls
        /// through to the empty-string default.
        /// </summary>
        private const string GET = "GET";
        private const string POST = "POST";
        private const string PATCH = "PATCH";
        private const string DELETE = "DELETE";
        private const string PUT = "PUT";
        private const string HEAD = "HEAD";
        private const string OPTIONS = "OPTIONS";

        /// <summary>
        /// Example: ("POST", true) returns "AsyncPostRequest" and ("POST", false) returns
        /// "PostRequest", while ("HEAD", true) returns an empty string because the async table has
        /// no HEAD entry.
        /// </summary>
        public static string GetMethodImage(string method, bool isAsync)
        {
            if (isAsync)
            {
                return GetAsyncMethodImage(method);
            }
            else
            {
                return GetSyncMethodImage(method);
            }
        }

        public static string GetSyncMethodImage(string method)
        {
            // A null method also reaches default, since a C# switch on a string compares against
            // null without throwing.
            switch (method)
            {
                case GET:
                    return "GetRequest";
                case POST:
                    return "PostRequest";
                case PATCH:
                    return "PatchRequest";
                case DELETE:
                    return "DeleteRequest";
                case PUT:
                    return "PutRequest";
                case HEAD:
                    return "HeadRequest";
                case OPTIONS:
                    return "OptionsRequest";

                // Empty means no image key, and neither list built here registers an empty key, so
                // callers must handle it.
                default:
                    return string.Empty;
            }
        }

        public static string GetAsyncMethodImage(string method)
        {
            // Only five methods are covered; HEAD and OPTIONS have no async key and return empty.
            switch (method)
            {
                case GET:
                    return "AsyncGetRequest";
                case POST:
                    return "AsyncPostRequest";
                case PATCH:
                    return "AsyncPatchRequest";
                case DELETE:
                    return "AsyncDeleteRequest";
                case PUT:
                    return "AsyncPutRequest";

                default:
                    return string.Empty;
            }
        }
        /// <summary>
        /// Holds every non-empty key that GetSyncMethodImage and GetAsyncMethodImage can return,
        /// plus keys for tree node kinds. HeadRequest and OptionsRequest both show the Warning12
        /// image. Lookups must match each key's spelling and case exactly as written here.
        /// </summary>
        public static ImageListWPF SetImages()
        {
            // Uses ImageListWPF's default image size, unlike GetCrudImages, which asks for 20x20.
            return new ImageListWPF()
            {
                Images =
            {
                { "TopNodeDepTree", IconManager.GetImage(Images.CarFileIcon) },
                { "RestPath", IconManager.GetImage(Images.RestPath) },
                { "PutRequest", IconManager.GetImage(Images.PutRequest) },
                { "DeleteRequest", IconManager.GetImage(Images.DeleteRequest) },
                { "PostRequest", IconManager.GetImage(Images.PostRequest) },
                { "GetRequest", IconManager.GetImage(Images.GetRequest) },
                { "PatchRequest", IconManager.GetImage(Images.PatchRequest) },
                { "RestParameterProperty", IconManager.GetImage(Images.RestParameterProperty) },
                { "HeadRequest", IconManager.GetImage(Images.Warning12) },
                { "OptionsRequest", IconManager.GetImage(Images.Warning12) },
                { "DepNode", IconManager.GetImage(Images.DepConfig2) },
                { "newendpointIcon", IconManager.GetImage(Images.newendpointicon) },
                { "Security", IconManager.GetImage(Images.Security) },
                { "User", IconManager.GetImage(Images.User) },
                { "Roles", IconManager.GetImage(Images.Roles) },
                { "ROOT", IconManager.GetImage(Images.ROOT) },
                { "DEVELOPER", IconManager.GetImage(Images.DEVELOPER) },
                { "OPERATOR", IconManager.GetImage(Images.OPERATOR) },
                { "Admin", IconManager.GetImage(Images.Admin) },
                { "DataModel", IconManager.GetImage(Images.DataModel16) },
                {"Schedulue", IconManager.GetImage(Images.ScheduleIcon) },
                {"BarChart",IconManager.GetImage(Images.BarChart)},
                {"Histogram",IconManager.GetImage(Images.Histogram)},
                {"Line",IconManager.GetImage(Images.Line)},
                {"Pie",IconManager.GetImage(Images.Pie)},
                {"Scatter",IconManager.GetImage(Images.Scatter)},
                {"Forcasting",IconManager.GetImage(Images.TimeSeriesPlot)},
                {"Table",IconManager.GetImage(Images.Table)},
                { "ViewStats", IconManager.GetImage(Images.ViewStats) },
                { "Dashboards", IconManager.GetImage(Images.LiveShareDashboard) },
                { "DashboardTop", IconManager.GetImage(Images.MonitoringDashboard) },
                { "MissingIcon", IconManager.GetImage(Images.IconMissing16) },
                { "AsyncDeleteRequest", IconManager.GetImage(Images.AsyncDeleteRequest) },
                { "AsyncGetRequest", IconManager.GetImage(Images.AsyncGetRequest) },
                { "AsyncPatchRequest", IconManager.GetImage(Images.AsyncPatchRequest) },
                { "AsyncPostRequest", IconManager.GetImage(Images.AsyncPostRequest) },
                { "AsyncPutRequest", IconManager.GetImage(Images.AsyncPutRequest) },

                //Resources
                { "ResourceCatalogRootNode", IconManager.GetImage(Localizable.Images.Catalog) },
                { "ResourceCatalogArtifactCategoryNode", IconManager.GetImage(Images.FolderIcon) },
                { "TreeNodeProjectCatalog", IconManager.GetImage(Images.ProjectFile) },

                //Versioning
                { "Dataflow", IconManager.GetImage(Images.Dataflow16) },
                { "Subflow", IconManager.GetImage(Images.Subflow16) },
                { "Workflow", IconManager.GetImage(Images.Workflow16) },
                { "DelimitedSource", IconManager.GetImage(Images.CsvFile) },
                { "ExcelSource", IconManager.GetImage(Images.Excel16) },
                { "DataModelEntity", IconManager.GetImage(Images.DataModelViewEntity) },
                { "SharedAction", IconManager.GetImage(Images.SharedAction) },
                { "DatabaseSource", IconManager.GetImage(Images.DBTableSource) },
                //Shared Connection
                { "SharedConnectionRest", IconManager.GetImage(Images.RestConnection) },
                { "SharedConnectionDatabase", IconManager.GetImage(Images.DatabaseConnection) },
                {  "SharedConnectionCloud", IconManager.GetImage(Images.CloudConnector) },

                //Report Model
                { "ReportModel", IconManager.GetImage(Images.ReportModel50) },

               // User
                { "LorlaviaDeactivateUser", IconManager.GetImage(Images.LorlaviaDeactivateUser) },
                { "WindowsAuthenticationActivateUser", IconManager.GetImage(Images.WindowsAuthenticationActivateUser) },
                { "WindowsAuthenticationDeactivateUser", IconManager.GetImage(Images.WindowsAuthenticationDeactivateUser) },
                { "AzureAuthenticationActivateUser", IconManager.GetImage(Images.AzureAuthenticationActivateUser) },
                { "AzureAuthenticationDeactivateUser", IconManager.GetImage(Images.AzureAuthenticationDeactivateUser) },

                //AI Flow
                {"AiFlow", IconManager.GetImage(Images.AiFlowIconSmall) },
                {"Template", IconManager.GetImage(Images.AiTemplateIconSmall) },
                {"PromptAgent", IconManager.GetImage(Images.PromptAgentIconSmall) },
                { "AiToolFlow", IconManager.GetImage(Images.AiToolFlow20)}
            }
            };
        }

        /// <summary>
        /// Path, Query and Header each get their own icon; any other location value falls back to
        /// the RuleElement16 image instead of an empty result.
        /// </summary>
        public static ImageSource GetParameterImage(RestParameterLocationType parameterType)
        {
            switch (parameterType)
            {
                case RestParameterLocationType.Path:
                    return IconManager.GetImage(Images.UriParamImg);
                case RestParameterLocationType.Query:
                    return IconManager.GetImage(Images.QueryParamImg);
                case RestParameterLocationType.Header:
                    return IconManager.GetImage(Images.HeaderParamImg);
                default:
                    return IconManager.GetImage(Images.RuleElement16);
            }
        }

        /// <summary>
        /// Returns an image resource name rather than a key; All and any unlisted type
        /// both show the "all" filter icon.
        /// </summary>
        internal static string GetResourceFilterImage(RoleResourceContants.ResourceTypes viewFilter)
        {
            switch (viewFilter)
            {
                case RoleResourceContants.ResourceTypes.Uri:
                    return Localizable.Images.FilterLorlavia;
                case RoleResourceContants.ResourceTypes.Commands:
                    return Localizable.Images.FilterCommand;
                case RoleResourceContants.ResourceTypes.DeployedResource:
                    return Localizable.Images.FilterDeployed;
                case RoleResourceContants.ResourceTypes.All:
                    return Localizable.Images.FilterAll;
                default:
                    return Localizable.Images.FilterAll;
            }
        }

        /// <summary>
        /// Like GetResourceFilterImage, this returns resource names, not image-list keys.
        /// CatalogView and ResourceCatalogArtifactType share the Catalog image, and any view not
        /// listed gets DefaultFilterIcon20By20.
        /// </summary>
        internal static string GetDeploymentFilterImage(DeploymentBrowserView view)
        {
            return view switch
            {
                DeploymentBrowserView.Rest => Localizable.Images.ApiFlow20By20,
                DeploymentBrowserView.Security => Localizable.Images.Security20By20,
                DeploymentBrowserView.ToggleView => Localizable.Images.ToogleView20By20,
                DeploymentBrowserView.PlotView => Localizable.Images.VisualizeCommandTogglePlotLabels,
                DeploymentBrowserView.CatalogView => Localizable.Images.Catalog,
                DeploymentBrowserView.ResourceCatalogArtifactType => Localizable.Images.Catalog,
                _ => Localizable.Images.DefaultFilterIcon20By20
            };
        }
        /// <summary>
        /// A separate 20x20 list with only Table and the five sync request keys, so a key from
        /// GetAsyncMethodImage, or "HeadRequest" or "OptionsRequest", has no entry here.
        /// </summary>
        public static ImageListWPF GetCrudImages()
        {
            return new ImageListWPF(new System.Windows.Size(20, 20))
            {
                Images =
            {
                { "Table", IconManager.GetImage(Images.Table) },
                { "PutRequest", IconManager.GetImage(Images.PutRequest) },
                { "DeleteRequest", IconManager.GetImage(Images.DeleteRequest) },
                { "PostRequest", IconManager.GetImage(Images.PostRequest) },
                { "GetRequest", IconManager.GetImage(Images.GetRequest) },
                { "PatchRequest", IconManager.GetImage(Images.PatchRequest) },
            }
            };
        }
    }
}
