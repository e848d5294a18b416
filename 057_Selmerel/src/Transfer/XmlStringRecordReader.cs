/*
 * Record reader for in-memory content: Open only creates an XmlStringDataReader without opening
 * any file, and Parse hands strings or readers to it.
 */
using System.Xml;

namespace Selmerel.Transfer
{
    internal class XmlStringRecordReader : XmlRecordReader
    {
        public XmlStringRecordReader(XmlLayout layout) : base(layout)
        {
        }

        private XmlLayout XmlLayout => Layout as XmlLayout;

        /// <summary>
        /// Assigned only in CreateDataReader, so Open must run before either Parse method.
        /// </summary>
        private XmlStringDataReader _DataReader;

        /// <summary>
        /// base.Open is not called, so no file stream is opened and no trace entry is added.
        /// </summary>
        public override void Open()
        {
            CreateDataReader();
        }

        protected override XmlDataReader CreateDataReader()
        {
            return _DataReader = new XmlStringDataReader(XmlLayout.XmlSchema, XmlLayout.TopMeta, XmlLayout.SourcePath, IsJson)
            {
                Context = Context,
            };
        }

        public XmlDataObject Parse(XmlReader reader)
        {
            return _DataReader.Parse(reader);
        }
        public XmlDataObject Parse(string str)
        {
            return _DataReader.Parse(str);
        }
    }
}
