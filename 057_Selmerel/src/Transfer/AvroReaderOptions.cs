using System;
using Selmerel.Core;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Options for Avro sources, with headers assumed by default.
    /// </summary>
    [Serializable]
    public class AvroReaderOptions : FileReaderOptions
    {
        public AvroReaderOptions()
        {
            FirstRowContainsHeaders = true;
        }

        public AvroReaderOptions(string filePath)
        {
            FilePathResolved = new FilePath(filePath, true);
        }

        public AvroReaderOptions(ReaderOptions source) : base(source)
        {
            if (source is AvroReaderOptions opt)
            {
                opt.FirstRowContainsHeaders = true;
            }
        }
    }
}
