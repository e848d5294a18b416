/*
 * Holds help entries keyed by name. HelpTagMaps wraps a list of HelpTagMap records and answers
 * lookups by name through a hashtable that is built lazily.
 */
using System.Collections;
using System.Xml.Serialization;

namespace Selmerel.Transfer.Dataflow
{
    public class HelpTagMaps
    {
        private Hashtable _NameHash;

        public List<HelpTagMap> HelpTagMapColl { get; set; }

        Hashtable NameHash
        {
            get
            {
                // The table is built on first access from HelpTagMapColl and is never rebuilt, so
                // entries added to the list later are not found. A duplicate name makes
                // Hashtable.Add throw, and a null list throws when it is enumerated.
                if (_NameHash == null)
                {
                    _NameHash = new Hashtable();
                    foreach(var i in HelpTagMapColl)
                    {
                        _NameHash.Add(i.Name, i);
                    }
                }
                return _NameHash;
            }
        }

        [XmlIgnore]
        public HelpTagMap this[string name]
        {
            get
            {
                // An unknown name returns null instead of throwing.
                if(!NameHash.ContainsKey(name))
                {
                    return null;
                }
                return NameHash[name] as HelpTagMap;
            }
        }
    }

    [Serializable]
    public class HelpTagMap
    {
        public string Name { get; set; }
        public string Url { get; set; }

        public string LongDescription { get; set; }
        public string ReadMoreUrl { get; set; }
        public string VideoUrl { get; set; }
    }
}
