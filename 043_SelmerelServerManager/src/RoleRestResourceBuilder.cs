/*
 * Turns the REST endpoints of a server browser resource into URL-type securable resources, one for
 * each distinct path and HTTP method. Build clears the list of seen paths and walks every endpoint
 * array in the deployment dictionary. ProcessEndpoint adds a resource only for a URL string not
 * yet seen in that run.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.ServerManager;

public class RoleRestResourceBuilder : RoleResourceBuilder
{
	private readonly List<string> _DeployedPaths;

	public RoleRestResourceBuilder(List<SecurableResource> resources) : base(resources)
	{
		_DeployedPaths = new List<string>();
	}

	public override void Build(DataContracts.ServerBrowserResource resource)
	{
		ClearDeployedPaths();

		resource.DeploymentDictionary.Values.ForEach(ProcessDeploymentEndpoints);
	}

	private void ProcessDeploymentEndpoints(DataContracts.Endpoint[] endpoints)
	{
		endpoints.ForEach(ProcessEndpoint);
	}

	private void ProcessEndpoint(DataContracts.Endpoint endpoint)
	{
		string url = GetUrl(endpoint);

		// The duplicate check compares the whole string. Two deployments that both expose GET on
		// orders yield one resource, while GET and POST on the same path yield two.
		if (_DeployedPaths.Contains(url)) return;

		AddUrlToResources(endpoint, url);

		_DeployedPaths.Add(url);
	}

	private void AddUrlToResources(DataContracts.Endpoint endpoint, string url)
	{
		_AllResources.Add(new SecurableResource()
		{
			ResourceType = SecurableResourceType.Url,
			Uri = url,
			Description = endpoint.Description
		});
	}

	private string GetUrl(DataContracts.Endpoint endpoint)
	{
		return "REST://" + SafeUrl(endpoint) + "?METHOD=" + endpoint.RestMethod;
	}

	private string SafeUrl(DataContracts.Endpoint endpoint)
	{
		var fullUrl = endpoint.GetFullUrl("");

		// An endpoint without a full URL falls back to its Resource value as the path.
		if (string.IsNullOrWhiteSpace(fullUrl))
		{
			return endpoint.Resource;
		}

		var uri = new Uri(fullUrl);
		return uri.AbsolutePath.RemoveFirstChar();
	}

	private void ClearDeployedPaths()
	{
		_DeployedPaths.Clear();
	}
}
