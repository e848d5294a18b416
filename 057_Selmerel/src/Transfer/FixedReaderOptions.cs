/*
 * Settings for fixed-width files: field start positions, record length and delimiter, whether
 * short records are accepted, and a Cobol data file flag.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Selmerel.Transfer
{
    [Serializable]
    public class FixedReaderOptions : FileReaderOptions
    {
        [XmlAttribute] public bool IsShorterRecordOK = true;

        [XmlAttribute] public string RecordDelimiter = "\r\n";

        public FixedReaderOptions()
        {
        }

        public FixedReaderOptions(ReaderOptions source) : base(source)
        {
            if (source is not FixedReaderOptions opt) return;
            // A new list is built, so the copy's markers can change without affecting the
            // source's.
            FieldStartMarkers = new List<int>();
            FieldStartMarkers.AddRange(opt.FieldStartMarkers);
            IsShorterRecordOK = opt.IsShorterRecordOK;
            RecordDelimiter = opt.RecordDelimiter;
            RecordLength = opt.RecordLength;
            IsCobolDataFile = opt.IsCobolDataFile;
        }

        public List<int> FieldStartMarkers { get; set; } = new List<int>();

        [XmlAttribute] public long RecordLength { get; set; }
        [XmlAttribute] public bool IsCobolDataFile { get; set; }

        public override void Clear()
        {
            base.Clear();
            FieldStartMarkers.Clear();
            IsShorterRecordOK = true;
            // Clear empties the delimiter instead of restoring the "\r\n" value set at
            // construction.
            RecordDelimiter = string.Empty;
        }

        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            base.Verify(context, contextIndex, contextType);

            // Only partitioned files get an extra check, on their partition count.
            if (PartitionFile)
            {
                VerifyPartitionCount(context, PartitionCount);
            }
        }
    }
}
