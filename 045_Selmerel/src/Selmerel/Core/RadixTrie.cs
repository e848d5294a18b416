/*
 * Exposes a radix trie of string keys as an IDictionary in which one key can hold several values.
 * Every operation hands the root RadixTrieNode the shared RadixContext carrying the
 * case-sensitivity choice, so lookups, inserts and prefix searches all match keys the same way.
 * The dictionary members take the first value of a key, while FindAll, TryGetValueAll and the
 * prefix searches expose all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Core
{
    public class RadixTrie<T> : IDictionary<string, T>
    {
        private RadixTrieNode<T> _root;
        private readonly RadixContext Context;

        public RadixTrie(bool isCaseSensitive = true)
        {
            Context = new(isCaseSensitive);
            _root = new RadixTrieNode<T>(null);
        }

        /// <summary>
        /// Counts stored values, unlike Count below, which counts keys; they differ once a key
        /// holds several values.
        /// </summary>
        public int CountValues => _root.ValueCount;
        public string DebugPrint => _root.Print();

        // From IDictionary
        public int Count => _root.KeyCount;
        /// <summary>
        /// Both build arrays, so later changes to the trie don't show in a collection already
        /// returned.
        /// </summary>
        public ICollection<string> Keys => _root.GetKeys(string.Empty, Context).ToArray();
        public ICollection<T> Values => _root.GetKeyValuesPartial(string.Empty, Context).Select(item => item.Value).ToArray();
        public bool IsReadOnly { get { return false; } }

        /// <summary>
        /// Only needs Find to return a node, while TryGetValue and FindAll also need ItemCount
        /// above zero.
        /// </summary>
        public bool ContainsKey(string key) => _root.Find(key, Context) != null;

        public void Clear()
        {
            _root = new RadixTrieNode<T>(null);
        }

        public bool TryGetValue(string key, out T values)
        {
            values = default(T);
            if (!TryGetValueAll(key, out T[] valuesArray))
            {
                return false;
            }
            
            // With several values under the key, the first one Items yields is returned.
            values = valuesArray.FirstOrDefault();
            return true;
        }

        public T this[string key]
        {
            get
            {
                if (TryGetValue(key, out T value))
                {
                    return value;
                }
                else
                {
                    throw new KeyNotFoundException();
                }
            }
            // Setting goes through Add rather than replacing the values already under the key.
            set { Add(key, value); }
        }

        public void Add(string key, T value)
        {
            _root.Add(key, value, Context);
        }

        public bool Remove(string key)
        {
            var result = _root.Remove(key, Context);
            return result;
        }

        public IEnumerator<KeyValuePair<string, T>> GetEnumerator() => _root.GetKeyValuesPartial(string.Empty, Context).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(KeyValuePair<string, T> item) => Add(item.Key, item.Value);
        public bool Contains(KeyValuePair<string, T> item) => FindAll(item.Key).Contains(item.Value);

        public void CopyTo(KeyValuePair<string, T>[] array, int arrayIndex)
        {
            foreach (var item in this)
            {
                // No bounds check: an array too short for the pairs from arrayIndex throws
                // IndexOutOfRangeException partway, with earlier slots already written.
                array[arrayIndex++] = item;
            }
        }

        /// <summary>
        /// Matches the value with default equality, then removes by key alone.
        /// </summary>
        public bool Remove(KeyValuePair<string, T> item) => Contains(item) && Remove(item.Key);

        public void Sort()
        {
            _root.Sort(Context);
        }

        #region Advanced methods

        private RadixTrieNode<T> Prefix(string key) => _root.Prefix(key, Context);

        public IEnumerable<T> FindPrefix(string prefix)
        {
            var node = Prefix(prefix);
            if (node == null)
            {
                return RadixTrieNode<T>.EmptyList;
            }
            return node.ValuesDeep;
        }

        public IEnumerable<KeyValuePair<string, T>> FindPrefixKV(string prefix)
        {
            var node = Prefix(prefix);
            if (node == null)
            {
                return Enumerable.Empty<KeyValuePair<string, T>>();
            }
            return node.GetKeyValuesPartial(prefix, Context);
        }

        /// <summary>
        /// The Add allows having several values for each key. For easy access to every one of these
        /// values this method returns an enumerator that iterates over all of the values.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public IEnumerable<T> FindAll(string key)
        {
            // As an iterator body, this Find runs only when enumeration starts, not when FindAll
            // is called.
            var node = _root.Find(key, Context);
            if (node != null)
            {
                if (node.ItemCount <= 0)
                {
                    yield break;
                }

                foreach (var val in node.Items)
                {
                    yield return val;
                }
            }
            yield break;
        }

        public bool TryGetValueAll(string key, out T[] values)
        {
            var node = _root.Find(key, Context);
            if (node != null && node.ItemCount > 0)
            {
                // Copies the items, so the returned array is independent of the node.
                values = node.Items.ToArray();
                return true;
            }
            values = null;
            return false;
        }

        #endregion
    }
}
