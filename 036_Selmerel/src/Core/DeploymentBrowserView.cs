/*
 * Names the views a deployment browser can show; display labels come from EnumDescription.
 */
using Selmerel.Core;

namespace Selmerel.Core;

public enum DeploymentBrowserView
{
    [EnumDescription("Default View")] All,
    [EnumDescription("API Deployments")] Rest,
    [EnumDescription("Security")] Security,
    [EnumDescription("Active Endpoints View")] ActiveEndpointView,
    [EnumDescription("Plots View")] PlotView,
    /// <summary>
    /// From here values are explicit and have gaps, such as 7 then 11, so stored numbers stay tied
    /// to these members; give new members explicit values rather than relying on order.
    /// </summary>
    [EnumDescription("Resource Catalog")] ResourceCatalogArtifactType=5,
    [EnumDescription("Resource Catalog Namespaces")] ResourceCatalogNamespace=6,
    [EnumDescription("Project Catalog")] ProjectCatalog=7,
    ApiUsage = 11,
    CatalogView = 13,
    Dashboards = 15,
    DeploymentStatus = 18,
    MonitoredJobs = 20,
    MonitoredJobsAdmin = 21,
    PackageNodes = 23,
    QuickApiManager = 29,
    Settings = 37,
    ToggleView = 38,


}
