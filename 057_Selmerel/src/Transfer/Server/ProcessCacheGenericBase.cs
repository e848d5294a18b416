/*
 * Base for caches of built processes. Entries are kept in a linked list in insertion order, oldest
 * first, plus a concurrent map from process id to list node for direct removal. A lookup removes
 * the entry, so the caller owns it until it is added again. A timer evicts expired entries from
 * the oldest end, and each add applies an overflow rule that evicts and disposes the oldest
 * entries. Derived classes define overflow, expiry and the timer interval.
 */
using System.Collections.Concurrent;
using System.Threading;
using Selmerel.Core;
using Selmerel.DataContracts;
namespace Selmerel.Transfer.Server;

internal abstract class ProcessCacheGenericBase<TCachedProcess, TRequest> : DisposableBase, IProcessCache<TCachedProcess, TRequest> where TCachedProcess : class, ICachedProcess where TRequest : class, IRequestBase
{
	private readonly object _Locker = new object();
	private readonly SelmerelTimer Timer;
	private readonly ConcurrentDictionary<Guid, LinkedListNode<TCachedProcess>> _ProcessNodes = new ConcurrentDictionary<Guid, LinkedListNode<TCachedProcess>>();
	protected readonly LinkedList<TCachedProcess> MruList = new LinkedList<TCachedProcess>();

	protected abstract bool IsOverflowing { get; }

	protected abstract int TimeToLive { get; }

	protected abstract bool IsExpired(TCachedProcess process);

	protected IServerComponentHost Host { get; }

	protected PipelineCachePolicy Policy { get; }

	public long Count => _ProcessNodes.Count;

	protected ProcessCacheGenericBase(IServerComponentHost host)
	{
		Host = host;
		Policy = Host.ServerProfile.PublishingProperties.CachePolicy;
		// TimeToLive is abstract and is read inside the base constructor, so the derived override
		// runs before the derived constructor body and may rely only on Host and Policy.
		Timer = new SelmerelTimer(TimeToLive);
		Timer.Start();
		Timer.Elapsed += new EventHandler<EventArgs>(Timer_Elapsed);
	}

	/// <inheritdoc />
	public virtual void Add(TCachedProcess process, TRequest request)
	{
		LinkedListNode<TCachedProcess> node = AddNodeToForwardList(process);
		// Entries are keyed by the process id, while GetOrDefault looks up request.RequestId, so
		// the two must hold the same Guid for a hit.
		_ProcessNodes.TryAdd(process.Id, node);
		CheckOverflow(process);
	}

	/// <inheritdoc />
	public virtual TCachedProcess GetOrDefault(TRequest request)
	{
		TCachedProcess res = Remove(request.RequestId);
		return res;
	}

	/// <inheritdoc />
	public virtual void Clear(string identifier)
	{
		_ProcessNodes.Values.Where((LinkedListNode<TCachedProcess> item) => string.Compare(item.Value.GetCacheKey(), identifier, StringComparison.CurrentCultureIgnoreCase) == 0).ForEach(delegate(LinkedListNode<TCachedProcess> item)
		{
			Remove(item.Value.Id);
		});
	}

	/// <inheritdoc />
	public void RemoveExpired()
	{
		lock (_Locker)
		{
			LinkedListNode<TCachedProcess> linkedListNode = MruList.First;
			while (linkedListNode != null)
			{
				TCachedProcess item = linkedListNode.Value;
				// Scanning stops at the first live entry, which assumes that entries expire in
				// insertion order.
				if (!IsExpired(item))
				{
					break;
				}
				LinkedListNode<TCachedProcess> next = linkedListNode.Next;
				TCachedProcess cachedProcess = Remove(item.Id);
				// Remove returns null when another thread has already taken the entry, so only the
				// thread that removed it disposes it.
				cachedProcess?.Dispose();
				linkedListNode = next;
			}
		}
	}

	private void Timer_Elapsed(object sender, EventArgs e)
	{
		RemoveExpired();
	}

	private void CheckOverflow(TCachedProcess process)
	{
		lock (_Locker)
		{
			if (!IsOverflowing)
			{
				return;
			}
			LinkedListNode<TCachedProcess> linkedListNode = MruList.First;
			while (IsOverflowing && linkedListNode != null)
			{
				LinkedListNode<TCachedProcess> next = linkedListNode.Next;
				Remove(linkedListNode.Value.Id);
				linkedListNode.Value.Dispose();
				linkedListNode = next;
			}
		}
	}

	private LinkedListNode<TCachedProcess> AddNodeToForwardList(TCachedProcess process)
	{
		lock (_Locker)
		{
			return MruList.AddLast(process);
		}
	}

	protected virtual TCachedProcess Remove(Guid requestId)
	{
		// The map is removed from first, so when two threads remove the same id, only one gets the
		// node and unlinks it from the list.
		if (!_ProcessNodes.TryRemove(requestId, out var value))
		{
			return null;
		}
		RemoveNode(value);
		return value.Value;
	}

	private void RemoveNode(LinkedListNode<TCachedProcess> node)
	{
		lock (_Locker)
		{
			MruList.Remove(node);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			Timer.Dispose();
		}
		base.Dispose(disposing);
	}
}
