/*
 * LineageDocument records a flow document's name and the names of the data sources, jobs and
 * deployments it depends on. LineageDependencyList is an ordered list of distinct path strings. It
 * keeps a path-to-index dictionary beside the CollectionBase storage and updates it from the
 * insert, set, remove and clear hooks, so IndexOf and Contains are dictionary lookups rather than
 * scans.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class LineageDocument : LineageItem
    {
        public List<string> DataSources;
        public List<string> DependsOnJobs;
        public List<string> DependsOnDeployments;


        public LineageDocument()
        {
            DataSources = new List<string>();
            DependsOnJobs = new List<string>();
            DependsOnDeployments = new List<string>();
        }

        /// <summary>
        /// Same as the parameterless constructor, but also sets Name to the document path.
        /// </summary>
        public LineageDocument(string documentPath)
        {
            Name = documentPath;
            DataSources = new List<string>();
            DependsOnJobs = new List<string>();
            DependsOnDeployments = new List<string>();
        }

        public string DocumentHash { get; set; }
    }

    public class LineageDependencyList : System.Collections.CollectionBase, IEnumerable<string>
    {
        readonly Dictionary<string, int> _Hash = new Dictionary<string, int>();

        /// <summary>
        /// The list holds only paths, so it enumerates as strings.
        /// </summary>
        public new IEnumerator<string> GetEnumerator()
        {
            foreach (var item in InnerList)
            {
                yield return (string)item;
            }
        }

        public string this[int index]
        {
            get => (string)List[index];
            set => List[index] = value;
        }

        /// <summary>
        /// Duplicate paths are ignored silently. Only a new path reaches List.Add, which then
        /// triggers OnInsertComplete to record its index.
        /// </summary>
        public void Add(string path)
        {
            if (!_Hash.ContainsKey(path))
            {
                List.Add(path);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);

            var element = (string)value;
            _Hash.Add(element, index);
        }

        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            base.OnSetComplete(index, oldValue, newValue);

            // The old path's entry is dropped and the new path is mapped to the same slot.
            _Hash.Remove((string)oldValue);
            _Hash[(string)newValue] = index;
        }

        public void Remove(string path)
        {
            var index = IndexOf(path);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        /// <summary>
        /// Removing an item shifts the later items down, so the whole map is rebuilt. For example,
        /// with ["a","b","c"], removing "a" leaves b at 0 and c at 1.
        /// </summary>
        protected override void OnRemoveComplete(int index, object value)
        {
            base.OnRemoveComplete(index, value);

            _Hash.Clear();
            for (var i = 0; i < Count; i++)
            {
                _Hash[this[i]] = i;
            }
        }

        protected override void OnClearComplete()
        {
            base.OnClearComplete();

            _Hash.Clear();
        }

        /// <summary>
        /// Returns -1 for a path that is not in the list.
        /// </summary>
        public int IndexOf(string name)
        {
            if (_Hash.TryGetValue(name, out var index))
            {
                return index;
            }
            return -1;
        }

        public bool Contains(string name)
        {
            return _Hash.ContainsKey(name);
        }
    }
}
