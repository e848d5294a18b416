/*
 * Field name and type name. The Type object itself is excluded from binary, XML and JSON
 * serialization.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Selmerel.Core
{
    [Serializable]
    public class ReaderFieldMetadata
    {
        public string FullTypeName;
        public string Name;

        [NonSerialized] [XmlIgnore] [JsonIgnore]
        public Type Type;
    }
}
