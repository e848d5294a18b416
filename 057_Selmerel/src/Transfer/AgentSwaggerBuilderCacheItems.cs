/*
 * Keeps one SwaggerBuilders per host in a process-wide concurrent map, so agent generators created
 * again for the same host reuse that host's cached builder arrays.
 */
using System.Collections.Concurrent;
using Selmerel.Core;

namespace Selmerel.Transfer
{
	public static class AgentSwaggerBuilderCacheItems
	{
		private static readonly ConcurrentDictionary<IServerComponentHost, SwaggerBuilders> SwaggerBuilders = new ConcurrentDictionary<IServerComponentHost, SwaggerBuilders>();
		public static SwaggerBuilders GetSwaggertBuilders(IServerComponentHost host)
		{
			if (SwaggerBuilders.TryGetValue(host, out var builders))
				return builders;
			else
			{
				builders = new SwaggerBuilders(host);
				SwaggerBuilders[host] = builders;
				return builders;
			}
		}
	}
}
