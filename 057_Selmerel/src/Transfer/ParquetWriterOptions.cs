using Parquet;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Parquet file options. The copy carries compression and row-group size;
    /// WriteNullBooleanAsFalse is not copied.
    /// </summary>
    [Serializable]
    public class ParquetWriterOptions : FileWriterOptions
    {
        public ParquetWriterOptions()
        { }

        public ParquetWriterOptions(WriterOptions source) : base(source)
        {
            if (source is not ParquetWriterOptions parquetSource)
            {
                return;
            }

            CompressionMethod = parquetSource.CompressionMethod;
            RowGroupSize = parquetSource.RowGroupSize;
        }

        [XmlAttribute]
        public int RowGroupSize { get; set; } = 50000;

        [XmlAttribute]
        public CompressionMethod CompressionMethod { get; set; }

        /// <summary>
        /// Typically booleans cannot be null in Parquet, which leads to an error 
        /// while writing in a Nullable boolean column. By specifying this option to true,
        /// null booleans will simply be presented as false in the destination.
        /// </summary>
        [XmlAttribute]
        public bool WriteNullBooleanAsFalse { get; set; }
    }
}
