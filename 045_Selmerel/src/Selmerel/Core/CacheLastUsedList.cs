/*
 * A serializable linked list of cache items with no added members.
 */
using Selmerel.Events.ErrorEvents;

namespace Selmerel.Core
{
	using System;
	using System.Collections.Generic;

	[Serializable]
	public class CacheLastUsedList<TKey, TValue>:LinkedList<CacheItem<TKey, TValue>>
	{
	}
}
