/*
 * Parses one record from a string or from a caller's XmlReader instead of a file stream, reusing
 * the reading logic of XmlDataReader.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    internal class XmlStringDataReader : XmlDataReader
    {
        public XmlStringDataReader(XmlSchema schema, XmlMetaObject topObject, ObjectPath sourcePath, bool isJson) : base(schema, topObject, sourcePath, isJson)
        {
        }
        /// <summary>
        /// No stream exists, so the default reader reads an empty string.
        /// </summary>
        protected override XmlReader CreateReader()
        {
            return XmlReader.Create(new StringReader(string.Empty));
        }

        /// <summary>
        /// The caller's reader becomes the current reader and is not closed here; only the first
        /// record is returned.
        /// </summary>
        public XmlDataObject Parse(XmlReader reader)
        {
            _XmlReader = reader;
            return ReadNextRecord();
        }

        /// <summary>
        /// The string is encoded with EncodingName and read as JSON or XML like a stream; the
        /// reader and stream are disposed after the first record.
        /// </summary>
        public XmlDataObject Parse(string str)
        {
            var bytes = Encoding.GetEncoding(EncodingName).GetBytes(str);
            using (var stream = new MemoryStream(bytes))
            using (_XmlReader = CreateReader(stream))
            {
                return ReadNextRecord();
            }
        }
    }
}
