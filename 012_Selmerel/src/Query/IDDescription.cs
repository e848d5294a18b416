/*
 * Pairs a numeric id with a display description for XML serialization. Equality and hashing use
 * only the id, and ToString shows the description.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Query
{
    [Serializable]
    public class IDDescription
    {
        public IDDescription() {}
        public IDDescription(long id, string description)
        {
            Id = id;
            Description = description;
        }
        [XmlAttribute]
        public long Id;
        
        [XmlAttribute]
        public string Description;
        
        public override bool Equals(object obj)
        {
            // Two instances with the same Id but different descriptions are equal. A null or
            // non-IDDescription argument gives false, because the lifted comparison of a null
            // long? with Id is false.
            return (obj as IDDescription)?.Id == Id;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }

        public override string ToString()
        {
            return Description;
        }
    }
}
