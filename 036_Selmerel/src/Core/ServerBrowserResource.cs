using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.DataContracts;

/// <summary>
/// What the server browser shows: the deployments a user may see with their permitted endpoints,
/// their dashboards, the catalog artifacts and the agent authorizations.
/// </summary>
public class ServerBrowserResource
{
    public DeploymentDictionary DeploymentDictionary { get; set; } = new DeploymentDictionary();

    public List<Deployment> Deployments { get; set; } = new List<Deployment>();

    public List<DashboardDisplay> Dashboards { get; set; } = new List<DashboardDisplay>();

    public List<ResourceCatalogArtifact> CatalogArtifacts { get; set; } = new List<ResourceCatalogArtifact>();

    public SecurableResourceList AgentAuth { get; set; } = new SecurableResourceList();

    /// <summary>
    /// Whether the server lets agents process requests (a relay server).
    /// </summary>
    public bool IsRelyServer { get; set; }

    /// <summary>
    /// Number of deployments with endpoints.
    /// </summary>
    public int Count => DeploymentDictionary.Count;

    public IEnumerable<Endpoint> GetPlots() => DeploymentDictionary.GetPlots();

    /// <summary>
    /// Takes in a newer load: its deployments and endpoints replace those with the same id, its
    /// dashboards and artifacts are added, and its agent authorizations and relay flag win.
    /// </summary>
    public void AppendLast(ServerBrowserResource latest)
    {
        foreach (var item in latest.DeploymentDictionary)
        {
            DeploymentDictionary[item.Key] = item.Value;
        }

        foreach (var deployment in latest.Deployments)
        {
            Deployments.RemoveAll(existing => existing.Id == deployment.Id);
            Deployments.Add(deployment);
        }

        Dashboards.AddRange(latest.Dashboards);
        CatalogArtifacts.AddRange(latest.CatalogArtifacts.Where(artifact => CatalogArtifacts.All(existing => existing.Id != artifact.Id)));
        AgentAuth = latest.AgentAuth;
        IsRelyServer = latest.IsRelyServer;
    }

    /// <summary>
    /// Drops a deployment with its endpoints and dashboards.
    /// </summary>
    public void RemoveById(Deployment deployment)
    {
        DeploymentDictionary.Remove(deployment.Id);
        Deployments.RemoveAll(existing => existing.Id == deployment.Id);
        Dashboards.RemoveAll(dashboard => dashboard.Deployment?.Id == deployment.Id);
    }

    /// <summary>
    /// Copies the active state of an endpoint onto the same endpoint (resource and method) of its
    /// deployment.
    /// </summary>
    public void UpdateStatusOfEndpointInDeploymnt(Endpoint endpoint)
    {
        if (!DeploymentDictionary.TryGetValue(endpoint.DeploymentId, out var endpoints))
            return;

        foreach (var item in endpoints.Where(item => item.Resource == endpoint.Resource && item.RestMethod == endpoint.RestMethod))
        {
            item.IsActive = endpoint.IsActive;
        }
    }

    public void Clear()
    {
        DeploymentDictionary.Clear();
        Deployments.Clear();
        Dashboards.Clear();
        CatalogArtifacts.Clear();
        AgentAuth = new SecurableResourceList();
    }
}
