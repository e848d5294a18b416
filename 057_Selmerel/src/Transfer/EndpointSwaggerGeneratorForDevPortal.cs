/*
 * Turns a role and a resource selection into an OpenAPI string. The dev-portal originator gathers
 * the matching endpoints, the self builder set fills the document, and the document is serialized.
 */
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public class EndpointSwaggerGeneratorForDevPortal : DisposableBase
	{
		private ISwaggerDocumentBuilder[] Builders { get; }

		public EndpointSwaggerGeneratorForDevPortal(IServerComponentHost host)
		{
			Host = host;
			Builders = new SwaggerBuilders(host)
				.BuildSelf();
		}
		private IServerComponentHost Host { get; }
		private SwaggerContext GetContext(long id,string resource)
		{
			using var originator = new SwaggerContextOriginatorDevPortal(Host);
			return originator.BuildContext(id,resource);
		}
		public string Generate(long id,string resource)
		{
			// resource is either "All" or one resource name that uses underscores for spaces.
			using var context = GetContext(id,resource);
			Builders.ForEach(builder => builder.Build(context));
			return context.GetSwagger();
		}
	}
}
