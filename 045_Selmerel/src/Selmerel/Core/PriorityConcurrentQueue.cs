/*
 * A thread-safe priority queue ordered by a caller's comparer, with every operation taken under
 * one private lock. Items that compare equal wait in first-in order behind the one held in the
 * sorted set. TryDequeue moves the next of them into the set when that one leaves. Enumeration and
 * copying work on a snapshot list, so later changes don't show in it.
 */
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core;

public class PriorityConcurrentQueue<T> : IProducerConsumerCollection<T>
{
    /// <summary>
    /// A SortedSet keeps one copy per comparer value, so an item that compares equal to one already
    /// queued waits in _ties, in arrival order, until the one in the set is dequeued.
    /// </summary>
    private readonly SortedSet<T> _prioritySet;
    /// <summary>
    /// Keyed by the first tied item. Lookups go through the comparer, so any equal item finds the
    /// queue.
    /// </summary>
    private readonly SortedDictionary<T, Queue<T>> _ties;
    /// <summary>
    /// Total items across all tie queues, so Count needs no walk over them.
    /// </summary>
    private int _tieCount;
    private readonly object _lock;

    public PriorityConcurrentQueue(IComparer<T> comparer)
    {
        _prioritySet = new SortedSet<T>(comparer);
        _ties = new SortedDictionary<T, Queue<T>>(comparer);
        _lock = new object();
    }

    public void Enqueue(T item)
    {
        lock (_lock)
        {
            if (!_prioritySet.Add(item))
            {
                if (!_ties.TryGetValue(item, out var tied))
                {
                    tied = new Queue<T>();
                    _ties.Add(item, tied);
                }
                tied.Enqueue(item);
                _tieCount++;
            }
        }
    }

    /// <summary>
    /// Callers hold the lock. Lists items in ascending order, with each set item followed by its
    /// ties.
    /// </summary>
    private List<T> Snapshot()
    {
        var items = new List<T>(_prioritySet.Count + _tieCount);
        foreach (var item in _prioritySet)
        {
            items.Add(item);
            if (_ties.TryGetValue(item, out var tied))
            {
                items.AddRange(tied);
            }
        }
        return items;
    }

    public bool TryDequeue(out T result)
    {
        lock (_lock)
        {
            if (_prioritySet.Count > 0)
            {
                result = _prioritySet.Min;
                _prioritySet.Remove(result);
                // With a comparer on priority, A(1), B(1), C(0) give set {C, A} and ties[A] = [B].
                // Dequeues then return C, A, B, and A's tie queue is removed once B is promoted.
                if (_ties.TryGetValue(result, out var tied))
                {
                    _prioritySet.Add(tied.Dequeue());
                    _tieCount--;
                    if (tied.Count == 0)
                    {
                        _ties.Remove(result);
                    }
                }
                return true;
            }
        }
        result = default;
        return false;
    }

    /// <summary>
    /// Always reports success.
    /// </summary>
    public bool TryAdd(T item)
    {
        Enqueue(item);
        return true;
    }

    public bool TryTake(out T item)
    {
        return TryDequeue(out item);
    }

    public void CopyTo(T[] array, int index)
    {
        lock (_lock)
        {
            Snapshot().CopyTo(array, index);
        }
    }

    public T[] ToArray()
    {
        lock (_lock)
        {
            return Snapshot().ToArray();
        }
    }

    /// <summary>
    /// The lock covers only the copy, and the returned enumerator walks a private list.
    /// </summary>
    public IEnumerator<T> GetEnumerator()
    {
        lock (_lock)
        {
            return Snapshot().GetEnumerator();
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void CopyTo(Array array, int index)
    {
        lock (_lock)
        {
            ((ICollection)Snapshot()).CopyTo(array, index);
        }
    }

    public bool IsSynchronized => true;
    public object SyncRoot => _lock;
    public int Count
    {
        get
        {
            lock (_lock)
            {
                return _prioritySet.Count + _tieCount;
            }
        }
    }
}
