/*
 * Test methods for ProcessCache. Each one fetches the shared instance from TestCache, so all tests
 * in one process see the same cache.
 */
using System;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Server;

[TestClass]
public class CacheTestCases
{
	[TestMethod]
	public void GetFromEmpty()
	{
		ProcessCache cache = TestCache.GetCache();
	}

	[TestMethod]
	public void Add()
	{
		ProcessCache cache = TestCache.GetCache();
	}

	private void AddToCache(string key, CachedProcess pipeline)
	{
		ProcessCache cache = TestCache.GetCache();
	}

	[TestMethod]
	public void Get()
	{
		ProcessCache cache = TestCache.GetCache();
	}

	[TestMethod]
	public void MultiAdd()
	{
		ProcessCache cache = TestCache.GetCache();
	}

	[TestMethod]
	public void Update()
	{
		ProcessCache cache = TestCache.GetCache();
	}

	[TestMethod]
	public void AutoRemove()
	{
		// TimeSpan(long) reads Ttl as 100-nanosecond ticks, so with Ttl at 60000 this sleeps 6 ms.
		Thread.Sleep(new TimeSpan(TestCache.Ttl));
		ProcessCache cache = TestCache.GetCache();
	}
}
