/*
 * Named string values kept in an OtherItemsList, each stored with its name and value as XML
 * attributes.
 */
using System;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core
{
    [Serializable()]
    public class OtherItemsList : NamedObjectList<Other>
    {
        public void Register(string name, string value)
        {
            // Only replaces an entry that already exists; a name not yet in the list is ignored,
            // so Register never adds.
            if (IndexOf(name) >= 0)
                this[name] = new Other(name, value);
        }
    }

    [Serializable()]
    public class Other : INamed
    {
        public Other()
        {

        }

        public Other(string name, string value)
        {
            Name = name;
            Value = value;
        }

        private string _Name;

        [XmlAttribute]
        public string Name { get => _Name; set => _Name = value; }

        [XmlAttribute()]
        public string Value;
    }
}
