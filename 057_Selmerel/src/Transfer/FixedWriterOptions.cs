/*
 * Holds the fixed-length file writer settings: record length, truncation and the record delimiter.
 * They are copied after the file settings when the source is also fixed-length.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Options specific to a fixed length file writer.
    /// </summary>
    [Serializable]
    public class FixedWriterOptions : FileWriterOptions
    {
        /// <summary>
        /// Backing value for RecordDelimiter; it keeps its value even while NoDelimeter hides it.
        /// </summary>
        private string _RecordDelimiter = "\r\n";

        public FixedWriterOptions()
        {
        }

        public FixedWriterOptions(WriterOptions source) : base(source)
        {
            if (source is not FixedWriterOptions fixedSource)
            {
                return;
            }

            // The setter also sets NoDelimeter, from whether the source had a delimiter.
            RecordDelimiter = fixedSource.RecordDelimiter;
            RecordLength = fixedSource.RecordLength;
        }

        public bool TruncateToLength { get; set; }

        [XmlAttribute]
        public string RecordDelimiter
        {
            // Null means no delimiter, and NoDelimeter being true hides any stored value; each
            // assignment resets the flag to match.
            get => NoDelimeter ? null : _RecordDelimiter;
            set
            {
                _RecordDelimiter = value;
                NoDelimeter = value == null;
            }
        }

        [XmlAttribute]
        public bool NoDelimeter { get; set; }

        [XmlAttribute]
        public long RecordLength { get; set; }

        internal override void Clear()
        {
            base.Clear();
        }
    }
}
