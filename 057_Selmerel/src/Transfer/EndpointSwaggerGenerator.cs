/*
 * Turns a deployment id into an OpenAPI string. GetContext gathers the endpoints and title, each
 * builder then fills the context's document in array order, and the document is serialized.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer
{
	public class EndpointSwaggerGenerator : DisposableBase
	{
		/// <summary>
		/// Not readonly, so a derived constructor, such as the agent generator's, can replace it
		/// after this constructor has run.
		/// </summary>
		protected ISwaggerDocumentBuilder[] Builders;

		public EndpointSwaggerGenerator(IServerComponentHost host)
		{
			Host = host;
			Builders = new SwaggerBuilders(host)
				.BuildSelf();
		}
		protected IServerComponentHost Host { get; }
		protected virtual SwaggerContext GetContext(long id)
		{
			using var originator = new SwaggerContextOrginator(Host);
			return originator.BuildContext(Host, id);
		}
		public string Generate(long id)
		{
			// The context is disposed only after GetSwagger has produced the string.
			using var context = GetContext(id);
			Builders.ForEach(builder => builder.Build(context));
			return context.GetSwagger();
		}
	}
}
