/*
 * Adds operations for agent-hosted endpoints to a Swagger document. It does not use the base Build
 * over context.Endpoints; it walks each service's endpoint swaggers and passes every document to
 * the base Start.
 */
using Selmerel.Core;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer
{
    public class SwaggerDocAgentEndpointInfoBuilder : SwaggerDocEndpointInfoBuilder
    {
        public SwaggerDocAgentEndpointInfoBuilder(IServerComponentHost host) : base(host)
        {
        }

        public override void Build(SwaggerContext context)
        {
            // The cast throws InvalidCastException unless the caller passes an
            // AgentSwaggerContext.
            var agentContext = (AgentSwaggerContext)context;

            var serviceWithPorts = agentContext.SwaggerInfo;

            serviceWithPorts.ForEach(serviceSwaggerInfo =>
            {
                serviceSwaggerInfo.Value.EndpointSwaggers
                    .ForEach(item =>
                    {
                        var document = item.GetDocument();
                        base.Start(context, document);
                    });
            });
        }
    }
}
