using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core;

/// <summary>
/// Thread-safe queue ordered by the supplied comparer; dequeue always returns the smallest item.
/// Every access to the set happens under one lock.
/// </summary>
public class PriorityConcurrentQueue<T> : IProducerConsumerCollection<T>
{
    /// <summary>
    /// A SortedSet keeps one copy per comparer value, so an item that compares equal to one already
    /// queued is silently dropped.
    /// </summary>
    private readonly SortedSet<T> _prioritySet;
    private readonly object _lock;

    public PriorityConcurrentQueue(IComparer<T> comparer)
    {
        _prioritySet = new SortedSet<T>(comparer);
        _lock = new object();
    }

    public void Enqueue(T item)
    {
        lock (_lock)
        {
            _prioritySet.Add(item);
        }
    }

    public bool TryDequeue(out T result)
    {
        lock (_lock)
        {
            if (_prioritySet.Count > 0)
            {
                // Reading Min and removing it must happen under the same lock, or two consumers
                // could both take the same item.
                result = _prioritySet.Min;
                _prioritySet.Remove(result);
                return true;
            }
        }
        result = default;
        return false;
    }

    /// <summary>
    /// Always reports success, even when the set dropped the item as a duplicate.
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
            _prioritySet.CopyTo(array, index);
        }
    }

    public T[] ToArray()
    {
        lock (_lock)
        {
            return _prioritySet.ToArray();
        }
    }

    public IEnumerator<T> GetEnumerator()
    {
        lock (_lock)
        {
            // Enumerates a snapshot copied under the lock, so later enqueues and dequeues do not
            // affect an enumeration already in progress.
            return _prioritySet.ToList().GetEnumerator();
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
            ((ICollection)_prioritySet).CopyTo(array, index);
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
                return _prioritySet.Count;
            }
        }
    }
}
