/*
 * Makes an IDictionary serializable by XmlSerializer, which does not support dictionaries, by
 * exposing it as a collection of key/value pairs. On serialization KeysAndValues is rebuilt from
 * the dictionary. On deserialization the serializer fills the list while no dictionary exists, and
 * the first read of Original turns that list into a Dictionary.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;

namespace WcfSamples.DynamicProxy
{
    [System.Serializable]
    public class DictionaryProxy<K, V>
    {
        private IDictionary<K, V> _Original;
        private Collection<KeyAndValue> _list;

        public DictionaryProxy(IDictionary<K, V> original)
        {
            Original = original;
        }

        public DictionaryProxy()
        {
        }

        [XmlIgnore]
        public IDictionary<K, V> Original
        {
            get
            {
                if (_Original == null)
                    _Original = ToDictionary();
                return _Original;
            }
            private set { _Original = value; }
        }

        [XmlElement]
        public Collection<KeyAndValue> KeysAndValues
        {
            get
            {
                if (_list == null)
                    _list = new Collection<KeyAndValue>();

                if (_Original == null)
                    return _list;

                // Once a dictionary exists, the list is a fresh snapshot on every get, so edits to
                // the returned collection are lost on the next read.
                _list.Clear();

                foreach (KeyValuePair<K, V> pair in _Original)
                {
                    _list.Add(new KeyAndValue { Key = pair.Key, Value = pair.Value });
                }

                return _list;
            }
            set { _list = value; }
        }

        public Dictionary<K, V> ToDictionary()
        {
            // Enumerable.ToDictionary throws ArgumentException on a duplicate key and
            // ArgumentNullException on a null key. While no dictionary exists, KeysAndValues
            // returns the raw list.
            return KeysAndValues.ToDictionary(key => key.Key, value => value.Value);
        }

        public class KeyAndValue
        {
            public K Key { get; set; }
            public V Value { get; set; }

        }
    }
}
