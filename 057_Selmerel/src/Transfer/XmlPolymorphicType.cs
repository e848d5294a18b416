/*
 * Records, for each polymorphic type name, the names of its subtypes. Get returns the existing
 * entry with that name or creates, adds and returns an empty one, so it never returns null.
 */
using System.Collections.Generic;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    public class XmlPolymorphicType : NamedBase
    {
        public readonly List<string> Subtypes = new List<string>();
    }

    public class XmlPolymorphicTypeList : NamedObjectList<XmlPolymorphicType>
    {
        public XmlPolymorphicType Get(string name)
        {
            XmlPolymorphicType type;
            if (TryGet(name, out type)) return type;

            type = new XmlPolymorphicType
            {
                Name = name
            };

            Add(type);
            return type;
        }
    }
}
