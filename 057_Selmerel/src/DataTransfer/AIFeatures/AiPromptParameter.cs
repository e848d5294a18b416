/*
 * Describes one prompt parameter, identified only by a name written as an XML attribute.
 */
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.DataTransfer.AIFeatures
{
    public class AiPromptParameter : INamed
    {
        [XmlAttribute]
        public string Name
        {
            get;
            set;
        }
    }
}
