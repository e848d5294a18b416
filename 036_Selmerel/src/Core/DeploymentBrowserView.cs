using Selmerel.Core;

namespace Selmerel.Core;

public enum DeploymentBrowserView
{
    /// <summary>
    /// The first five members take 0 to 4 implicitly; the explicit values from 5 on have to stay
    /// contiguous with them.
    /// </summary>
    [EnumDescription("Default View")] All,
    [EnumDescription("API Deployments")] Rest,
    [EnumDescription("Security")] Security,
    [EnumDescription("Active Endpoints View")] ActiveEndpointView,
    [EnumDescription("Plots View")] PlotView,
    [EnumDescription("Resource Catalog")] ResourceCatalogArtifactType=5,
    [EnumDescription("Resource Catalog Namespaces")] ResourceCatalogNamespace=6,
    [EnumDescription("Project Catalog")] ProjectCatalog=7,
    ActiveEndpointsView = 8,
    AllDeployments = 9,
    ApiDataStackView = 10,
    ApiUsage = 11,
    ArtifactCategoryView = 12,
    CatalogView = 13,
    Dashboard = 14,
    Dashboards = 15,
    Default = 16,
    Deployment = 17,
    DeploymentStatus = 18,
    Endpoint = 19,
    MonitoredJobs = 20,
    MonitoredJobsAdmin = 21,
    PackageListViewFilter = 22,
    PackageNodes = 23,
    Permissions = 24,
    Plots = 25,
    PlotsView = 26,
    ProjectCatalogView = 27,
    ProjectView = 28,
    QuickApiManager = 29,
    ResourceCatalog = 30,
    ResourceCatalogByArtifactType = 31,
    ResourceCatalogByNamespace = 32,
    ResourceCatalogNamespaceView = 33,
    ResourceCatalogView = 34,
    RestEndpoints = 35,
    RolesStackView = 36,
    Settings = 37,
    ToggleView = 38,
    VisualControlView = 39,
    Visualize = 40


}
