/*
 * Queues endpoint requests for agents that poll by service name, and ends each one with either a
 * completion or a timeout. AgentStore keeps every pending item in three places: an ordered list
 * for expiry sweeps, a per-service bucket of nodes handed out by Get, and a lookup by request id
 * used when a result arrives. A timer created with 10 sweeps the list and raises a timeout on
 * requests older than the agent wait setting. ReleaseResponse raises completion for requests whose
 * result arrives in time.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Transfer;
using EndpointRequest = Selmerel.DataTransfer.REST.EndpointRequest;

namespace Selmerel.Transfer.Server
{
	internal class AgentItem
	{
		public AgentItem(IServerComponentHost host, EndpointRequest request)
		{
			Host = host;
			Request = request;
			// This XML text is what Get hands to the polling agent.
			TransferObjectXml = XmlConverter.ClassObjectToXml(request);
			StartedObserving = DateTime.Now;
		}
		private IServerComponentHost Host { get; }
		private AgentProperties Properties => Host.ServerProfile.PublishingProperties.AgentProperties;
		public EndpointRequest Request { get; }
		public string TransferObjectXml { get; }
		public DateTime StartedObserving { get; }
		/// <summary>
		/// Compares elapsed seconds against SecondsToWaitForResponse, so a setting of 30
		/// expires after 30 s.
		/// </summary>
		public bool IsExpired => (DateTime.Now - StartedObserving).TotalSeconds >= Properties.SecondsToWaitForResponse;
	}

	internal static class AgentItemExtensions
	{
		/// <summary>
		/// Collects only the stored XML strings of the given nodes, in bucket order.
		/// </summary>
		public static EndpointRequestList ToEndpointRequestList(this List<LinkedListNode<AgentItem>> items)
		{
			var itemsToProcess = new EndpointRequestList();
			items.ForEach(msItem =>
			{
				itemsToProcess.TransferObjects.Add(msItem.Value.TransferObjectXml);
			});

			return itemsToProcess;
		}
	}

	public class AgentPingResponse
	{
		public EndpointRequestList EndpointRequestList { get; set; }
		public bool ResendSwagger { get; set; }
	}

	internal class AgentStore : IAgentQueue
	{
		private readonly object _Locker = new object();
		private readonly ServiceBucket Bucket = new ServiceBucket();
		private readonly LinkedList<AgentItem> ItemsToProcess = new LinkedList<AgentItem>();
		private readonly ServiceNodeLookup NodeLookup = new ServiceNodeLookup();

		public AgentStore(IServerComponentHost host)
		{
			Host = host;

			Timer = new SelmerelTimer(10);
			Timer.Start();
			Timer.Elapsed += Timer_Elapsed;
		}

		private IServerComponentHost Host { get; }

		private readonly SelmerelTimer Timer;

		public EndpointRequestList Get(string serviceName)
		{
			// A null or whitespace service name, or a service with no bucket, returns null.
			if (string.IsNullOrWhiteSpace(serviceName))
			{
				return null;
			}

			List<LinkedListNode<AgentItem>> items;
			lock (_Locker)
			{
				// The whole bucket is removed, so one call hands out all of a service's pending
				// requests at once. The items stay in the list and the id lookup until a result or
				// a timeout removes them.
				Bucket.TryRemove(serviceName, out items);
			}
			if (items == null)
			{
				return null;
			}

			return items.ToEndpointRequestList();
		}

		public void Add(EndpointRequest request)
		{
			var item = new AgentItem(Host, request);
			var node = AddToList(item);
			// Keying by request id lets ReleaseResponse find the node from result.Id.
			NodeLookup.TryAdd(request.RequestId, node);
			AddToLookup(request.ServiceName, node);
		}

		public void ReleaseResponse(AsyncEndpointResult result)
		{
			// A result whose id is no longer in the lookup is ignored.
			if (!NodeLookup.TryRemove(result.Id, out var node))
			{
				return;
			}

			node.Value.Request.RaiseAgentCompleted(result);

			RemoveFromList(node);
		}

		private void AddToLookup(string serviceName, LinkedListNode<AgentItem> node)
		{
			// Runs under the lock so the bucket cannot be taken or deleted between lookup and add.
			lock (_Locker)
			{
				Bucket.GetOrAdd(serviceName, _ => new List<LinkedListNode<AgentItem>>()).Add(node);
			}
		}

		private LinkedListNode<AgentItem> AddToList(AgentItem item)
		{
			lock (_Locker)
			{
				// AddLast returns the node that the bucket and the id lookup then share.
				return ItemsToProcess.AddLast(item);
			}
		}

		private void RemoveFromList(LinkedListNode<AgentItem> itemNode)
		{
			lock (_Locker)
			{
				ItemsToProcess.Remove(itemNode);
			}
		}

		private void Timer_Elapsed(object sender, EventArgs e)
		{
			lock (_Locker)
			{
				var node = ItemsToProcess.First;
				while (node != null)
				{
					// Next is saved before the node is unlinked, because LinkedList.Remove clears
					// the node's links.
					var next = node.Next;
					if (node.Value.IsExpired)
					{
						// RemoveFromList takes the same lock again, which is allowed on the thread
						// that already holds it.
						RemoveFromList(node);
						NodeLookup.TryRemove(node.Value.Request.RequestId, out _);
						node.Value.Request.RaiseTimeout();
						// Removing the last node also deletes the service's entry, so Get returns
						// null rather than an empty list.
						Bucket.Remove(node);
					}
					node = next;
				}
			}
		}
	}

	public class EndpointRequestList
	{
		public List<string> TransferObjects { get; set; } = new List<string>();
	}

	internal class ServiceBucket : ConcurrentDictionary<string, List<LinkedListNode<AgentItem>>>
	{
		public void Remove(LinkedListNode<AgentItem> node)
		{
			// The bucket is found through the request's service name, the same key AddToLookup
			// used.
			if (TryGetValue(node.Value.Request.ServiceName, out var bucket))
			{
				bucket.Remove(node);
				if (bucket.Count == 0)
				{
					TryRemove(node.Value.Request.ServiceName, out _);
				}
			}
		}
	}

	internal class ServiceNodeLookup : ConcurrentDictionary<Guid, LinkedListNode<AgentItem>>
	{
	}
}
