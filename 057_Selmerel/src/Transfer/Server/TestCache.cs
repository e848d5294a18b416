/*
 * Lazily creates one ProcessCache bound to the host on the first call and returns that same
 * instance on later calls.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server;

public static class TestCache
{
	private static ProcessCache Cache;

	public static int Capacity = 2;

	public static int Ttl = 60000;

	internal static ProcessCache GetCache()
	{
		if (Cache != null)
		{
			return Cache;
		}
		PipelineCachePolicy cachePolicy = new PipelineCachePolicy();
		Cache = new ProcessCache(JaldaLinContext.Host);
		return Cache;
	}
}
