/*
 * Builds a swagger context for a role. It loads the role by id for the title, works out which
 * resource descriptions to include, collects deployed endpoints from every non-plot deployment on
 * the server, and keeps only endpoints whose Description is one of those resources. Endpoints is
 * per-instance state that is filled and then replaced, so a second call would add to the list the
 * first call had already filtered.
 */
using System.Collections.Generic;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	public class SwaggerContextOriginatorDevPortal : DisposableBase
	{
		private List<Endpoint> Endpoints = new List<Endpoint>();
		public SwaggerContextOriginatorDevPortal(IServerComponentHost host)
		{
			Host = host;
		}
		private IServerComponentHost Host { get; }
		private TransferServer Server
		{
			// The cast runs on each access and throws when the host is not a TransferServer.
			get => (TransferServer)Host;
		}
		public SwaggerContext BuildContext(long id,string resource)
		{
			var role = JaldaLinContext.Client.Servers.Current.LoadRole(id);
			var title = role.Name;
			var controllers = GetResources(resource, role);
			var deployments = GetDeployments();
			// All endpoints must be gathered before filtering, because filtering reassigns the
			// list.
			deployments.ForEach(AddToEndpoints);
			FilterEndpoints(controllers);
			return new SwaggerContext(Endpoints,title);
		}
		private void AddToEndpoints(Deployment deployment)
		{
			// A null deployment info result adds nothing.
			var endpoints = Server.GetDeploymentInfos(deployment.Id)?.ToDeployedInfo();
			endpoints?.ForEach(Endpoints.Add);
		}
		private void FilterEndpoints(string[] controllers)
		{
			var endpoints = new List<Endpoint>();
			// Matching uses default string equality, so it is exact and case-sensitive on
			// Description.
			endpoints = Endpoints.Where(e => controllers.Contains(e.Description)).ToList();
			Endpoints = endpoints;
		}
		private IEnumerable<Deployment> GetDeployments()
		{
			return Server.ServerComponentProjectDeployment.GetDeployments().Where(dep => !dep.IsPlotDeployment());
		}
		private string[] GetResources(string resource, Role app)
		{
			// Example: "All" selects every resource of the role, while "Sales_Orders" becomes
			// "Sales Orders" after each underscore is replaced.
			if (resource == "All")
				return app.GetResources().Select(c => c.Description).ToArray();
			return new string[] { resource.Replace(SwaggerConstants.Dash, " ") };
		}
	}
}
