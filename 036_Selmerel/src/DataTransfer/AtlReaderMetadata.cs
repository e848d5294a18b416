/*
 * Keeps a MetaObject as XML text so that it travels as a plain string. SetMeta serializes into
 * MetaXml. GetMeta parses a new object on each call and returns null when the text is empty or
 * whitespace.
 */
using Selmerel.Core;

namespace Selmerel.DataTransfer
{
    public class AtlReaderMetadata
    {
        public AtlReaderMetadata() { }

        public AtlReaderMetadata(MetaObject meta)
        {
            SetMeta(meta);
        }

        private string metaXml;

        public string MetaXml
        {
            get => metaXml;
            set => metaXml = value;
        }

        public void SetMeta(MetaObject meta)
        {
            metaXml = XmlConverter.ClassObjectToXml(meta);
        }

        public MetaObject GetMeta()
        {
            if (!string.IsNullOrWhiteSpace(metaXml))
            {
                return XmlConverter.XmlToClassObject<MetaObject>(metaXml);
            }

            return null;
        }
    }
}
