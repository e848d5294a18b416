/*
 * Swagger context for agents. It carries a SwaggerStore in place of endpoints and passes an empty
 * endpoint array to the base.
 */
using System;
using Selmerel.DataContracts;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
	public class AgentSwaggerContext : SwaggerContext
	{
		public AgentSwaggerContext(SwaggerStore swaggers, string title) : base(Array.Empty<Endpoint>(), title)
		{
			SwaggerInfo = swaggers;
		}
		public SwaggerStore SwaggerInfo { get; }
	}
}
