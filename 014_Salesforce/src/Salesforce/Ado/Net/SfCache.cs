/*
 * Caches Salesforce object metadata as JSON objects, grouped first by connection string and then
 * by object name. Callers look entries up with TryGet or ContainsKey and fill them with Add, which
 * creates the per-connection SfObjectCache on first use. Both levels are concurrent dictionaries
 * with case-insensitive keys.
 */
using System;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace Salesforce.Ado.Net
{
    internal class SfCache
    {
        /// <summary>
        /// The case-insensitive comparer makes keys such as "Account" and "ACCOUNT" share one
        /// entry, for connection strings here and for object names in SfObjectCache.
        /// </summary>
        private readonly ConcurrentDictionary<string, SfObjectCache> _sObjectCache = new ConcurrentDictionary<string, SfObjectCache>(StringComparer.InvariantCultureIgnoreCase);

        public bool TryGet(string connectionString, string name, out JObject sObject)
        {
            if (_sObjectCache.TryGetValue(connectionString, out var cache))
            {
                return cache.TryGet(name, out sObject);
            }

            sObject = null;

            return false;
        }

        public bool ContainsKey(string connectionString)
        {
            return _sObjectCache.ContainsKey(connectionString);
        }

        /// <summary>
        /// Returns false both when the connection string has no cache yet and when that cache lacks
        /// the name.
        /// </summary>
        public bool ContainsKey(string connectionString, string name)
        {
            if (_sObjectCache.TryGetValue(connectionString, out var cache))
            {
                return cache.TryGet(name, out var sObject);
            }

            return false;
        }

        public void Clear()
        {
            _sObjectCache.Clear();
        }

        public JObject this[string connectionString, string objectName]
        {
            // Unlike Add, neither accessor creates the per-connection cache, so reading or writing
            // an unknown connection string throws KeyNotFoundException from the outer dictionary.
            set
            {
                _sObjectCache[connectionString][objectName] = value;
            }
            get
            {
                return _sObjectCache[connectionString][objectName];
            }
        }

        public void Add(string connectionString, string name, JObject sObject)
        {
            // The inner cache is created lazily and tagged with its connection string the first
            // time an object is added for it.
            if (!_sObjectCache.TryGetValue(connectionString, out var cache))
            {
                _sObjectCache[connectionString] = cache = new SfObjectCache
                {
                    ConnectionString = connectionString
                };
            }

            // Adding a name that already exists replaces the earlier object.
            cache.Add(name, sObject);
        }
    }

    internal class SfObjectCache
    {
        public string ConnectionString { get; set; }

        private readonly ConcurrentDictionary<string, JObject> _sObjectCache = new ConcurrentDictionary<string, JObject>(StringComparer.InvariantCultureIgnoreCase);

        public bool TryGet(string name, out JObject sObject)
        {
            return _sObjectCache.TryGetValue(name, out sObject);
        }

        public void Add(string name, JObject sObject)
        {
            // Indexer assignment overwrites an existing entry instead of failing on duplicates.
            _sObjectCache[name] = sObject;
        }

        public JObject this[string sObject]
        {
            get { return _sObjectCache[sObject]; }
            set { _sObjectCache[sObject] = value; }
        }
    }
}
