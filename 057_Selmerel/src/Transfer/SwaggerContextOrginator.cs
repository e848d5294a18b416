/*
 * Builds swagger contexts. For a deployment id it flattens the endpoints of every deployment and
 * titles the context after the first deployment, falling back to the server's name. For agents it
 * wraps a SwaggerStore under the title "Agent".
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	public class SwaggerContextOrginator : DisposableBase
	{
		private static List<Endpoint> Endpoints = new List<Endpoint>();
		public SwaggerContextOrginator(IServerComponentHost host)
		{
			// The cast throws InvalidCastException when the host is not a TransferServer.
			Host = (TransferServer)host;
		}
		private TransferServer Host { get; }
		public SwaggerContext BuildContext(IServerComponentHost host,long deploymentId)
		{
			var deployments = Host.GetDeploymentInfos(deploymentId); ;
			var endpoints = GetEndpoints(deployments);
			var title = GetTitle(deployments);
			return new SwaggerContext(endpoints,title);
		}
		private IEnumerable<Endpoint> GetEndpoints(IEnumerable<DeploymentInfo> deployments)
		{
			if (deployments == null)
				return null;
			// The sequence is deferred, so endpoints are enumerated only when builders read them.
			// A null deployment list gives a null sequence.
			return deployments.SelectMany(info => info.Endpoints).Select(ep => ep.Endpoint);
		}
		private string GetTitle(IEnumerable<DeploymentInfo> deployments)
		{
			// An empty list falls back to the server name just as null does.
			if (deployments != null && deployments.Any())
				return deployments.First().Deployment.Name;
			return Host.Name;
		}
		public AgentSwaggerContext BuildContext(SwaggerStore store)
		{
			return new AgentSwaggerContext(store,"Agent");
		}
	}
}
