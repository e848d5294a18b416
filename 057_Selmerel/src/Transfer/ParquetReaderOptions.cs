/*
 * Options for Parquet files that hold a batch read size. The constructors set layout building to
 * treat every field as a string.
 */
using Selmerel.Core;
using System;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class ParquetReaderOptions : FileReaderOptions
    {
        public ParquetReaderOptions()
        {
            MakeAllFieldsAsStringInBuildLayout = true;
        }

        public ParquetReaderOptions(string filePath)
        {
            FilePathResolved = new FilePath(filePath, true);
            MakeAllFieldsAsStringInBuildLayout = true;
        }

        public ParquetReaderOptions(ReaderOptions source) : base(source)
        {
            // Only a Parquet source has its BatchReadSize copied.
            if (source is not ParquetReaderOptions opt) return;
            BatchReadSize = opt.BatchReadSize;
            MakeAllFieldsAsStringInBuildLayout = true;
        }

        [XmlAttribute] public int BatchReadSize { get; set; }
    }
}
