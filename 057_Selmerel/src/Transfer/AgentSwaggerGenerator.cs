/*
 * Agent form of the endpoint generator. It uses the host's cached agent builder set and builds its
 * context from the stored agent swaggers instead of a deployment.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	public class AgentSwaggerGenerator : EndpointSwaggerGenerator
	{
		private readonly SwaggerStore _AgentEndpointSwaggers;


		public AgentSwaggerGenerator(IServerComponentHost host, SwaggerStore swagger) : base(host)
		{
			Builders = AgentSwaggerBuilderCacheItems.GetSwaggertBuilders(host)
				.BuildAgent();
			_AgentEndpointSwaggers = swagger;
		}

		/// <summary>
		/// The id is not read here; the context always comes from the SwaggerStore given to the
		/// constructor.
		/// </summary>
		protected override SwaggerContext GetContext(long id)
		{
			using var originator = new SwaggerContextOrginator(Host);
			return originator.BuildContext(_AgentEndpointSwaggers);
		}
	}
}
