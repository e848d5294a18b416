/*
 * Caches values under fixed-length composite keys as a tree of nodes, with one dictionary level
 * per key part and the values held in leaves. MultiKeyCache checks each key array, trims the tree
 * once its count reaches MaxItems, and forwards calls to the root CacheItemMultiKey. The root
 * walks down the levels recursively, taking each node's own lock on the way. Each lookup, and each
 * add that passes through an existing branch, raises that node's use count. Trimming drops nodes
 * whose count is at or below the SlackPercent percentile, together with everything beneath them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Front end that fixes the key length at construction and applies the size limit before each
    /// insert.
    /// </summary>
    [Serializable]
    internal class MultiKeyCache
    {
        private CacheItemMultiKey _Cache;
        /// <summary>
        /// Number of key parts every multi-key call must supply; Clear keeps it when it rebuilds
        /// the root.
        /// </summary>
        private readonly int _KeyCount;

        public int MaxItems
        {
            get { return _MaxItems; }
            set { _MaxItems = value; }
        }
        public int SlackPercent
        {
            get { return _SlackPercent; }
            set { _SlackPercent = value; }
        }
        /// <summary>
        /// Enumerated lazily from the current root, so it reflects the tree as it stands while the
        /// caller iterates.
        /// </summary>
        public IEnumerable<object> AllValues
        {
            get{return _Cache.AllValues;}
        }

        public MultiKeyCache(int keyCount)
        {
            // Zero or negative key counts are rejected, because the tree needs at least one level
            // to hold values.
            if (keyCount <= 0)
                throw new ArgumentException(Messages.CacheKeyCountMustBeGreaterThanZero.Text);

            _Cache = new CacheItemMultiKey(keyCount, 0);
            _KeyCount = keyCount;
        }

        public void Clear()
        {
            // Replaces the root instead of emptying it, which also resets TotalCount to zero;
            // MaxItems and SlackPercent are kept.
            _Cache = new CacheItemMultiKey(_KeyCount, 0);
        }

        /// <summary>
        /// Defaults: trim once 5000 entries are counted, removing roughly the least used quarter.
        /// </summary>
        private int _MaxItems = 5000;
        private int _SlackPercent = 25;

        public void Add(object keyValue, object value)
        {
            // A null single key is ignored rather than stored.
            if (keyValue == null)
                return;

            // Trims before inserting, so the new entry is never a removal candidate in the same
            // call.
            ManageCacheSize();

            _Cache.Add(keyValue, value);
        }

        private void ManageCacheSize()
        {
            // A MaxItems of zero turns trimming off and lets the cache grow without limit.
            if (MaxItems == 0)
                return;

            // TotalCount rises by one on each add at the root, overwrites included. After a trim
            // it is recomputed as the number of nodes at every level, branch nodes included.
            if (_Cache.TotalCount >= MaxItems)
            {
                _Cache.RemoveEntries(SlackPercent);
            }
        }

        public object Retrieve(object keyValue)
        {
            if (keyValue == null)
                return null;

            return _Cache.Retrieve(keyValue);
        }

        public void Add(object[] keyValues, object value)
        {
            // Keys that are null or contain a null part are skipped without error, while a wrong
            // length throws from AreKeyValuesOK.
            if (!AreKeyValuesOK(keyValues))
                return;

            ManageCacheSize();

            _Cache.Add(keyValues, value);
        }

        public object Retrieve(object[] keyValues)
        {
            if (!AreKeyValuesOK(keyValues))
                return null;

            return _Cache.Retrieve(keyValues);
        }

        private bool AreKeyValuesOK(object[] keyValues)
        {
            // The null checks come first, so an array with a null part returns false even when its
            // length is also wrong.
            if (keyValues == null || AnyKeyNull(keyValues))
                return false;

            if (keyValues.Length != _KeyCount)
                throw new CPException(string.Format(Messages.IncorrectNumberOfItemsInKeyValueArrayP0_ExpectedP1.Text, keyValues.Length, _KeyCount));

            return true;
        }

        private bool AnyKeyNull(object[] keyValues)
        {
            foreach (var keyValue in keyValues)
            {
                if (keyValue == null)
                    return true;
            }

            return false;
        }

    }

    /// <summary>
    /// Usage bookkeeping shared by branch and leaf nodes. CompareTo orders nodes by ascending
    /// Score, which GetThresholdScore relies on when sorting.
    /// </summary>
    [Serializable]
    internal class CacheItemBase : IComparable<CacheItemBase>
    {
        public double Score = 0;

        /// <summary>
        /// _LastUsed is kept boxed as an object so Interlocked.Exchange can replace it atomically;
        /// this property unboxes it.
        /// </summary>
        public DateTime LastUsed => (DateTime)_LastUsed;

        public int CompareTo(CacheItemBase other)
        {
            return Score.CompareTo(other.Score);
        }

        public double CalculateScore(DateTime current)
        {
            // Score is the use count alone, stored so that sorting and the threshold comparison
            // see the same value.
            Score = UseCount;
            return Score;
        }

        public void UpdateUsageCount()
        {
            Interlocked.Exchange(ref _LastUsed, DateTime.Now);
            // The increment is atomic, so concurrent callers do not lose counts.
            Interlocked.Increment(ref UseCount);
        }

        private object _LastUsed = DateTime.Now;
        /// <summary>
        /// New nodes start with one use, so a freshly added entry scores 1.
        /// </summary>
        public int UseCount = 1;
    }

    [Serializable]
    internal class CacheItemMultiKey : CacheItemBase
    {
        /// <summary>
        /// Each node owns its lock, and a call keeps holding the locks of every node on its path
        /// from the root while it recurses downward.
        /// </summary>
        private readonly ReaderWriterLockSlim _ReaderWriterLock;

        private Dictionary<object, CacheItemBase> _MyValues = new Dictionary<object, CacheItemBase>();

        /// <summary>
        /// _Level is this node's depth from the root and _MaxKeys the key length. A node at depth
        /// _MaxKeys - 1 stores CacheItemValue leaves; shallower nodes store child CacheItemMultiKey
        /// nodes.
        /// </summary>
        private int _Level = 0;
        private int _MaxKeys = 0;

        public IEnumerable<object> AllValues
        {
            get
            {
                foreach (var value in _MyValues.Values)
                {
                    if (value is CacheItemMultiKey multiKeyItem)
                    {
                        foreach (var multiKeyItemValue in multiKeyItem.AllValues)
                            yield return multiKeyItemValue;
                    }
                    else if (value is CacheItemValue valueItem)
                    {
                        yield return valueItem.Value;
                    }
                }
            }
        }

        /// <summary>
        /// Counts all items, going recursively through each item
        /// </summary>
        /// <returns></returns>
        public int GetTotalCount()
        {
            // Counts nodes at every level, so with two key parts the keys (a, b) and (a, c) give
            // 3: branch a plus two leaves.
            var myCount = 0;
            myCount += _MyValues.Count;
            foreach (var item in _MyValues.Values)
            {
                var subItem = item as CacheItemMultiKey;
                if(subItem != null)
                    myCount += subItem.GetTotalCount();
            }

            return myCount;
        }

        public CacheItemMultiKey(int maxKeys, int level)
        {
            Init(maxKeys, level);
            _ReaderWriterLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
        }

        public int TotalCount
        {
            get; private set;
        }

        public object Retrieve(object keyValue)
        {
            // This overload looks only at this node, so a missing key or a branch node returns
            // null.
            CacheItemBase item;
            _MyValues.TryGetValue(keyValue, out item);
            var multiKeyHolder = item as CacheItemValue;
            if (multiKeyHolder == null)
                return null;
            multiKeyHolder.UpdateUsageCount();
            return multiKeyHolder.Value;
        }
        public object Retrieve(object[] keyValues)
        {
            return Retrieve(keyValues, 0);
        }

        public void Add(object keyValue, object value)
        {
            // Wraps the single key in a one-element array and adds from depth 0.
            Add(new[] { keyValue }, value);
        }

        public void Add(object[] keyValues, object value)
        {
            Add(keyValues, value, 0);
        }

        private void AddNewItem(object keyValue, object value)
        {
            // Replaces any existing entry for the key, so re-adding a key starts its leaf again at
            // a use count of 1.
            _MyValues[keyValue] = new CacheItemValue(value);
        }

        private void Init(int maxKeys, int level)
        {
            _MaxKeys = maxKeys;
            _Level = level;

            _MyValues = new Dictionary<object, CacheItemBase>();
        }

        private void Add(object[] keyValues, object value, int level)
        {
            _ReaderWriterLock.EnterWriteLock();
            try
            {
                // TotalCount is counted at the root only, and a repeated key still increases it.
                if (level == 0)
                    TotalCount++;

                var keyValue = keyValues[level];

                // For a cache with two key parts, the root at depth 0 creates or reuses a child
                // keyed by keyValues[0], and that child at depth 1 stores the value under
                // keyValues[1].
                if (level == _Level && ((_Level + 1) == _MaxKeys))
                {
                    AddNewItem(keyValue, value);
                }
                else
                {
                    CacheItemBase nextItem;
                    _MyValues.TryGetValue(keyValue, out nextItem);
                    // A missing branch is created one level deeper; an existing branch has its use
                    // count raised before the add continues into it.
                    if (nextItem == null)
                        nextItem = _MyValues[keyValue] = new CacheItemMultiKey(_MaxKeys, _Level + 1);
                    else
                        nextItem.UpdateUsageCount();

                    ((CacheItemMultiKey)nextItem).Add(keyValues, value, level + 1);
                }
            }
            finally
            {
                _ReaderWriterLock.ExitWriteLock();
            }
        }

        private object Retrieve(object[] keyValues, int level)
        {
            // Only one thread at a time can hold a node's upgradeable read lock, so lookups
            // through the same node run one after another and also exclude Add's write lock.
            _ReaderWriterLock.EnterUpgradeableReadLock();
            try
            {
                if (level == _Level && ((_Level + 1) == _MaxKeys))
                {
                    CacheItemBase resultItem;
                    _MyValues.TryGetValue(keyValues[level], out resultItem);
                    if (resultItem == null)
                    {
                        return null;
                    }

                    // A hit raises the use count of the leaf, and the branches above raise their
                    // own as the call passes through them, which helps protect the whole path from
                    // the next trim.
                    resultItem.UpdateUsageCount();
                    return ((CacheItemValue)resultItem).Value;
                }

                if (_Level + 1 < _MaxKeys)
                {
                    CacheItemBase nextLevelItem;
                    _MyValues.TryGetValue(keyValues[level], out nextLevelItem);

                    if (nextLevelItem == null)
                    {
                        return null;
                    }

                    nextLevelItem.UpdateUsageCount();
                    return ((CacheItemMultiKey)nextLevelItem).Retrieve(keyValues, level + 1);
                }

                return null;
            }
            finally
            {
                _ReaderWriterLock.ExitUpgradeableReadLock();
            }

        }

        private void RemoveLessThanThreshold(double thresholdScore)
        {
            // Keys are copied first because entries are removed from _MyValues during the loop.
            var keyList = new List<object>(_MyValues.Keys);
            foreach (var keyValue in keyList)
            {
                var item = _MyValues[keyValue];
                // A node at or below the threshold is removed with everything beneath it.
                // Surviving branches are trimmed in turn and dropped if they end up empty.
                if (item.Score <= thresholdScore)
                {
                    _MyValues.Remove(keyValue);
                }
                else
                {
                    var subItem = item as CacheItemMultiKey;
                    if(subItem != null)
                    {
                        subItem.RemoveLessThanThreshold(thresholdScore);
                        if(subItem._MyValues.Count == 0)
                            _MyValues.Remove(keyValue);
                    }
                }
            }

            // Recomputed as a node count over the whole subtree after trimming.
            TotalCount = GetTotalCount();
        }
        public void RemoveEntries(int percent)
        {
            _ReaderWriterLock.EnterWriteLock();
            try
            {
                var threshold = GetThresholdScore(percent);

                // An empty tree or an out-of-range index yields double.MinValue, which means
                // nothing is removed.
                if (threshold == double.MinValue)
                    return;

                RemoveLessThanThreshold(threshold);
            }
            finally
            {
                _ReaderWriterLock.ExitWriteLock();
            }
        }
        private double GetThresholdScore(int percent)
        {
            var cacheValues = new List<CacheItemBase>();
            // Collects every node at all levels, refreshing each Score from its use count before
            // sorting.
            FillList(cacheValues);
            if (cacheValues.Count == 0)
                return double.MinValue;

            cacheValues.Sort();
            // For example, 100 entries at 25 percent give index 24 after an ascending sort, so the
            // threshold is the score at about the 25th percentile; the count is rounded up, so 3
            // entries still give index 0.
            var thresholdIndex = (cacheValues.Count * percent + 99) / 100 - 1;
            // A percent of 0 gives index -1, and a percent over 100 gives an index past the end,
            // so both skip trimming.
            if (thresholdIndex < 0 || thresholdIndex >= cacheValues.Count)
                return double.MinValue;

            return cacheValues[thresholdIndex].Score;
        }

        private void FillList(List<CacheItemBase> cacheValues)
        {
            var current = DateTime.Now;
            foreach (var keyValue in _MyValues)
            {
                keyValue.Value.CalculateScore(current);
                cacheValues.Add(keyValue.Value);
                var subItem = keyValue.Value as CacheItemMultiKey;
                if(subItem != null)
                    subItem.FillList(cacheValues);
            }
        }

    }

    [Serializable]
    internal class CacheItemValue : CacheItemBase
    {
        /// <summary>
        /// Leaf holding the cached value; its inherited use count drives trimming.
        /// </summary>
        public object Value;


        public CacheItemValue(object value)
        {
            Value = value;
        }

    }

}
