/*
 * Creates and caches two ordered builder sets for one host: one for agent documents and one for
 * the server's own endpoints. Each set runs basic info first, then endpoint info, then auth.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class SwaggerBuilders
	{
		private ISwaggerDocumentBuilder[] _Agent;
		private ISwaggerDocumentBuilder[] _Self;

		public SwaggerBuilders(IServerComponentHost host)
		{
			Host = host;
		}
		private IServerComponentHost Host { get; }

		/// <summary>
		/// ??= builds the array on the first call and returns that same instance on every later
		/// call.
		/// </summary>
		public ISwaggerDocumentBuilder[] BuildAgent()
			=> _Agent ??= new ISwaggerDocumentBuilder[]
			{
				new SwaggerDocBasicInfoBuilder(),
				new SwaggerDocAgentEndpointInfoBuilder(Host),
				new SwaggerDocAgentAuthBuilder(),
			};
		public ISwaggerDocumentBuilder[] BuildSelf()
			=> _Self ??= new ISwaggerDocumentBuilder[]
			{
				new SwaggerDocBasicInfoBuilder(),
				new SwaggerDocEndpointInfoBuilder(Host),
				new SwaggerDocAuthBuilder(),
			};
	}
}
