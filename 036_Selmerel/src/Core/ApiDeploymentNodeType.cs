/*
 * Node kinds for deployments; Deployment is 0, so an unset value reads as Deployment.
 */
namespace Selmerel.Core
{
    public enum ApiDeploymentNodeType
    {
        Deployment,
        DepConfig,
        RestPath,
        RestEndpoint,
        Plot,
        Dashboard,
        ActiveEndpoint,
        ResourceCatalog,
        ResourceCatalogFolder,
        ProjectCatalog,
        Node,
    }
}
