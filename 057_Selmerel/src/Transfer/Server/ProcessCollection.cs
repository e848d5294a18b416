/*
 * A first-in, first-out pool of cached processes. A linked list keeps insertion order, and a
 * dictionary from process id to list node lets Remove unlink a given process without scanning.
 * Both structures change only under one lock, so they hold the same set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
	internal class ProcessCollection<TCachedProcess>
		where TCachedProcess : class, ICachedProcess
	{
		private readonly LinkedList<TCachedProcess> _LinkedList = new LinkedList<TCachedProcess>();
		private readonly object _Locker = new object();

		private readonly ConcurrentDictionary<Guid, LinkedListNode<TCachedProcess>> Dictionary =
			new ConcurrentDictionary<Guid, LinkedListNode<TCachedProcess>>();

		public void Remove(Guid processId)
		{
			lock (_Locker)
			{
				if (Dictionary.TryRemove(processId, out var node))
				{
					_LinkedList.Remove(node);
				}
			}
		}

		public void Add(TCachedProcess process)
		{
			lock (_Locker)
			{
				var node = _LinkedList.AddLast(process
				);
				// A duplicate id is rejected: the node just appended is unlinked again, so the
				// first process with that id stays.
				if (!Dictionary.TryAdd(process.Id, node))
				{
					_LinkedList.Remove(node);
				}
			}
		}

		public TCachedProcess GetOrDefault()
		{
			TCachedProcess found;
			lock (_Locker)
			{
				// Takes the oldest entry and removes it from both structures, so a process is
				// handed out only once until it is added again.
				var node = _LinkedList.First;
				if (node == null)
				{
					return null;
				}

				Dictionary.TryRemove(node.Value.Id, out _);
				_LinkedList.Remove(node);

				found = node.Value;
			}

			return found;
		}
	}
}
