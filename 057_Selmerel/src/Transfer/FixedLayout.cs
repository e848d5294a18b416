/*
 * Holds the fixed-length layout for both reading and writing, keeping its settings in a
 * FixedReaderOptions and a FixedWriterOptions object that each point back to the layout.
 * RecordLength is routed to one of the two through the private source flag, which Verify sets from
 * the context type, so a verify call decides which side later RecordLength reads and writes use.
 * Field lengths can be derived from start positions, and start positions from lengths, through
 * paired helpers, the latter recursing into child and referenced layouts. ReadRecords previews raw
 * record text from a file, and GetRecordText serializes a record tree back to fixed text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.Transfer;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Represents the layout definition of fixed layout files such as COBOL or EBCDIC files.
    /// </summary>
    /// <remarks>
    /// This class contains all the information needed to read fixed files such as COBOL or EBCDIC files.
    /// </remarks>
    [System.Serializable]
    [System.Diagnostics.DebuggerTypeProxy(typeof(Selmerel.Transfer.BaseLayoutDebugView))]
    public class FixedLayout : FileLayout, ISourceLayout, IDestinationLayout, IHasNodeLevelValues
    {
        /// <summary>
        /// Selects which options object backs RecordLength; it starts true, so RecordLength uses
        /// the reader options until Verify is called with a non-source context.
        /// </summary>
        private bool _IsSource = true;

        /// <summary>
        /// Both options objects are linked back to this layout so they can refer to its settings.
        /// </summary>
        public FixedLayout()
        {
            _ReaderOptions = new FixedReaderOptions();
            _WriterOptions = new FixedWriterOptions();
            _ReaderOptions.Layout = this;
            _WriterOptions.Layout = this;
        }

        /// <summary>
        /// Serialized under the DefaultReaderOptions element name; the getter casts the base field,
        /// so a value of another options type would fail on read.
        /// </summary>
        [System.Xml.Serialization.XmlElement("DefaultReaderOptions")]
        public FixedReaderOptions ReaderOptions
        {
            get { return (FixedReaderOptions)_ReaderOptions; }
            set { _ReaderOptions = value; }
        }

        [System.Xml.Serialization.XmlElement("DefaultWriterOptions")]
        public FixedWriterOptions WriterOptions
        {
            get { return (FixedWriterOptions)_WriterOptions; }
            set { _WriterOptions = value; }
        }
        /// <summary>
        /// A fixed layout is treated as a tree only when it is marked as a hierarchical file.
        /// </summary>
        public override bool IsTreeLayout => IsHierarchicalFile;

        /// <summary>
        /// Gets or sets the length of a fixed record.
        /// The record length will be read from or will be written to the <see cref="ReaderOptions" /> or <see cref="WriterOptions" />
        /// based on the value of <see cref="FixedLayout._IsSource" />
        /// </summary>
        /// <remarks>
        /// This can be set either explicitly or calculated by the <see cref="CalculateFieldLengths" /> method based on the fields and
        /// their values.
        /// </remarks>
        [System.Xml.Serialization.XmlAttribute]
        public long RecordLength
        {
            // Example: after Verify with a destination context, this returns
            // WriterOptions.RecordLength even if ReaderOptions holds a different value.
            get
            {
                return _IsSource ? ReaderOptions.RecordLength : WriterOptions.RecordLength;
            }
            set
            {
                // Only one side is written per call; the other options object keeps its own record
                // length.
                if (_IsSource)
                {
                    ReaderOptions.RecordLength = value;
                    return;
                }

                WriterOptions.RecordLength = value;
            }
        }

        public override RecordType RecordType => Transfer.RecordType.FixedLength;

        public HierarchicalFixedLengthProperties HierarchicalProperties { get; set; }

        /// <summary>
        /// Created on first read, so callers through the interface never see null; the setter
        /// requires a HierarchicalFixedLengthProperties value.
        /// </summary>
        NodeLevelValuesBase IHasNodeLevelValues.NodeSpecificValues
        {
            get =>HierarchicalProperties ?? ( HierarchicalProperties = new HierarchicalFixedLengthProperties());
            set => HierarchicalProperties = (HierarchicalFixedLengthProperties)value;
        }

        public bool HasNodeLevelValues => IsHierarchicalFile;

        /// <summary>
        /// The new empty layout carries over only the hierarchical flag, not fields or options.
        /// </summary>
        public override BaseLayout CreateLayout()
        {
            return new FixedLayout { IsHierarchicalFile = IsHierarchicalFile };
        }

        public override BaseField CreateField()
        {
            return new FixedLayoutField();
        }

        /// <summary>
        /// Calculates the actual field lengths for all fields of the layout based on the subsequent fields.
        /// </summary>
        public void CalculateFieldLengths()
        {
            // Each field's length becomes the gap to the next field's start. Example: starts 0, 5,
            // 12 with record length 20 give lengths 5, 7 and 8.
            for (int i = 0; i < Fields.Count; i++)
            {
                FixedLayoutField field = (FixedLayoutField)Fields[i];
                FixedLayoutField nextField = i + 1 >= Fields.Count ? null : (FixedLayoutField)Fields[i + 1];

                if (nextField != null)
                {
                    int length = nextField.StartPosition - field.StartPosition;

                    // When the next start is equal or smaller, the gap is zero or negative and the
                    // field keeps its current length.
                    if (length > 0)
                    {
                        field.Length = length;
                    }
                }
                else if (RecordLength != 0)
                {
                    // The last field takes the rest of the record, clamped to zero; with
                    // RecordLength 0 it keeps its current length.
                    field.Length = Math.Max(0, RecordLength - field.StartPosition);
                }
            }
        }

        /// <summary>
        /// The chosen side's record length is first reset to zero, then set to the sum of field
        /// lengths only when that side has no record delimiter, so a delimited layout ends with
        /// length 0.
        /// </summary>
        public void CalculateAndSetRecordLength(bool isDestination = true)
        {
            if (isDestination)
            {
                WriterOptions.RecordLength = 0;
            }
            else
            {
                ReaderOptions.RecordLength = 0;
            }

            if (isDestination)
            {
                if (string.IsNullOrEmpty(WriterOptions.RecordDelimiter))
                {
                    foreach (FixedLayoutField field in Fields)
                    {
                        WriterOptions.RecordLength += field.Length;
                    }
                }
            }
            else
            {
                if (string.IsNullOrEmpty(ReaderOptions.RecordDelimiter))
                {
                    foreach (FixedLayoutField field in Fields)
                    {
                        ReaderOptions.RecordLength += field.Length;
                    }
                }
            }
        }

        public List<int> GetFieldStartPositions()
        {
            List<int> positions = new List<int>();
            foreach (FixedLayoutField field in Fields)
            {
                positions.Add(field.StartPosition);
            }

            return positions;
        }

        /// <summary>
        /// Verifies the layout for errors and adds them to the specified verification context.
        /// </summary>
        /// <param name="context">Current verification context to which errors will be added if verification fails.</param>
        /// <param name="contextIndex">Index of the currently verified item.</param>
        /// <param name="contextType">Type of the context, can be source or destination.</param>
        public override void Verify(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // Any context other than source, including null, makes the layout use the writer side
            // for RecordLength from here on.
            _IsSource = contextType?.ToString() == ContextType.SourceRecord.ToString();

            // Lengths are derived before the checks below, so record-length and start checks see
            // the computed lengths; this also changes the fields' stored lengths.
            CalculateFieldLengths();
            VerifyRecordLength(context, contextIndex, contextType);

            base.Verify(context, contextIndex, contextType);

            VerifyFieldStartMarkers(context, contextIndex, contextType);

            // COBOL field checks run only for the source side of a COBOL data file, each field
            // being checked as a source field.
            if (_IsSource && ReaderOptions.IsCobolDataFile)
            {
                VerifyCobolFields(context, contextIndex, contextType);
            }
        }

        private void VerifyCobolFields(VerificationContext context, int contextIndex, object contextType)
        {
            for (int i = 0; i < Fields.Count; i++)
            {
                var field = (FixedLayoutField)Fields[i];
                field.VerifyCobolProperties(context, contextIndex, ContextType.SourceField);
            }
        }

        /// <summary>
        /// Verifies the consistency of record length and record delimiter between context types.
        /// </summary>
        /// <param name="context">Current verification context to which errors will be added if verification fails.</param>
        /// <param name="contextIndex">Index of currently verified field.</param>
        /// <param name="contextType">Type of the context, can be source or destination.</param>
        private void VerifyRecordLength(VerificationContext context, int contextIndex = -1, object contextType = null)
        {
            // A record needs either a fixed length or a delimiter to be split; COBOL source files
            // additionally need a record length even with a delimiter.
            if (contextType?.ToString() == ContextType.SourceRecord.ToString())
            {
                if (string.IsNullOrEmpty(ReaderOptions.RecordDelimiter) && RecordLength == 0)
                {
                    context.Errors.Add(new VerificationMessage(Selmerel.Localization.Localizable.Messages.YouMustSpecifyEitherRecordLengthOrRecordDelimiter.Text, string.Empty, -1, contextType));
                }

                if (ReaderOptions.IsCobolDataFile && RecordLength == 0)
                {
                    context.Errors.Add(new VerificationMessage(Selmerel.Localization.Localizable.Messages.ForCOBOLFilesYouMustSpecifyRecordLength.Text));
                }
            }
            else if (contextType?.ToString() == ContextType.DestinationRecord.ToString())
            {
                // Destination records have the same length-or-delimiter rule but no COBOL check.
                if (string.IsNullOrEmpty(WriterOptions.RecordDelimiter) && RecordLength == 0)
                {
                    context.Errors.Add(new VerificationMessage(Selmerel.Localization.Localizable.Messages.YouMustSpecifyEitherRecordLengthOrRecordDelimiter.Text, string.Empty, -1, contextType));
                }
            }
        }

        /// <summary>
        /// Shifts every field from startIndex onward by delta, e.g. delta 3 moves starts 0, 5, 12
        /// at index 1 to 0, 8, 15; lengths and nested layouts are left untouched.
        /// </summary>
        public void MoveFieldPositions(int startIndex, int delta)
        {
            for (int i = startIndex; i < Fields.Count; i++)
            {
                (Fields[i] as FixedLayoutField).StartPosition += delta;
            }
        }

        /// <summary>
        /// Packs fields end to end from position 0 using their lengths, e.g. lengths 5 and 7 give
        /// starts 0, 5 and 12 for three fields.
        /// </summary>
        public void MoveFieldPositions()
        {
            for (int i = 0; i < Fields.Count; i++)
            {
                if (i == 0)
                {
                    (Fields[i] as FixedLayoutField).StartPosition = 0;
                }
                else
                {
                    (Fields[i] as FixedLayoutField).StartPosition = (Fields[i - 1] as FixedLayoutField).StartPosition + (int)((Fields[i - 1] as FixedLayoutField).Length);
                }
            }

            // The same packing is applied to every referenced and child layout, each restarting at
            // position 0.
            foreach (FixedLayout referencedMeta in Referenced)
            {
                referencedMeta.MoveFieldPositions();
            }

            foreach (FixedLayout childMeta in Children)
            {
                childMeta.MoveFieldPositions();
            }
        }

        /// <summary>
        /// Holds the end position of the previous field (start plus length), carried from one field
        /// to the next.
        /// </summary>
        private void VerifyFieldStartMarkers(VerificationContext context, int contextIndex, object contextType)
        {
            int adjustedLastPosition = 0;
            for (int i = 0; i < Fields.Count; i++)
            {
                FixedLayoutField field = (FixedLayoutField)Fields[i];

                // A header written or read in the first row must fit in the field width, checked
                // only for the side whose options enable headers.
                if (contextType?.ToString() == ContextType.DestinationRecord.ToString() && WriterOptions.FirstRowContainsHeaders)
                {
                    if (field.Header != null && field.Length < (field.Header).Length)
                    {
                        context.Errors.Add(new VerificationMessage(String.Format(Selmerel.Localization.Localizable.Messages.LengthP0OfFieldHeaderP1IsLargerThanTheFieldSizeP2.Text, field.Header.Length, field.Header, field.Length)));
                    }
                }

                if (contextType?.ToString() == ContextType.SourceRecord.ToString() && ReaderOptions.FirstRowContainsHeaders)
                {
                    if (field.Header != null && field.Length < (field.Header).Length)
                    {
                        context.Errors.Add(new VerificationMessage(String.Format(Selmerel.Localization.Localizable.Messages.LengthP0OfFieldHeaderP1IsLargerThanTheFieldSizeP2.Text, field.Header.Length, field.Header, field.Length)));
                    }
                }

                // Negative start positions are reported with the field name and index.
                if (field.StartPosition < 0)
                {
                    context.Errors.Add(new VerificationMessage(String.Format(Selmerel.Localization.Localizable.Messages.InvalidStartPositionP0ForFieldP1_StartPositionMustBe0.Text, field.StartPosition, field.Name), field.Name, i, contextType));
                }

                if (field.StartPosition < adjustedLastPosition && field.StartPosition < 0)
                {
                    context.Errors.Add(new VerificationMessage(String.Format(Selmerel.Localization.Localizable.Messages.InvalidStartPositionP0ForFieldP1ExpectedANumberP2_StartPositionMustBe0.Text, field.StartPosition, field.Name, adjustedLastPosition), field.Name, i, contextType));
                }

                // A start at or beyond a nonzero record length cannot fall inside the record; e.g.
                // start 20 with length 20 is reported.
                if (RecordLength != 0 && field.StartPosition >= RecordLength)
                {
                    context.Errors.Add(new VerificationMessage(String.Format(Selmerel.Localization.Localizable.Messages.FieldP0StartPositionP1IsGreaterThanRecordLengthP2.Text, field.Name, field.StartPosition, RecordLength), field.Name, i, contextType));
                }

                adjustedLastPosition = (int)(field.StartPosition + field.Length);
            }
        }

        public override BaseLayout Clone()
        {
            FixedLayout copy = new FixedLayout();
            copy.Fill(this);
            return copy;
        }

        /// <summary>
        /// Base state is copied first; the record length is copied only when the source is also a
        /// FixedLayout.
        /// </summary>
        internal override void Fill(BaseLayout obj)
        {
            base.Fill(obj);

            if (!(obj is FixedLayout layout))
            {
                return;
            }

            // Reads through the other layout's current side and writes through this layout's side,
            // which is the reader side for a freshly constructed copy.
            RecordLength = layout.RecordLength;
        }

        /// <summary>
        /// Returns the raw text of leading records of the file named in the options, for preview.
        /// </summary>
        public static string[] ReadRecords(FixedReaderOptions options, int count, IFileContext context = null)
        {
            List<string> lines = new List<string>();
            // Null-record skipping, header handling and parallel reading are switched off on the
            // caller's own options object so every physical record, including the first row, is
            // returned in order.
            bool skipNullRecordsOriginal = options.SkipNullRecords;
            bool firstRowContainsHeadersOriginal = options.FirstRowContainsHeaders;
            bool useParallelReaderOriginal = options.UseParallelReader;
            options.SkipNullRecords = false;
            options.FirstRowContainsHeaders = false;
            options.UseParallelReader = false;
            try
            {
                using var reader = new FixedReader(options.FilePathResolved.UncPath, options) { FileContext = context };
                reader.IsParallelReader = false;
                reader.Open();
                int i = 0;
                foreach (Record value in reader)
                {
                    // The check compares the value before increment, so count 2 adds the records
                    // read at i = 0, 1 and 2 and stops on the fourth.
                    if (i++ > count)
                        break;
                    string line = value.RecordText;
                    lines.Add(line);
                }

                return lines.ToArray();
            }
            finally
            {
                // The finally block puts the three settings back even when opening or reading
                // throws.
                options.SkipNullRecords = skipNullRecordsOriginal;
                options.FirstRowContainsHeaders = firstRowContainsHeadersOriginal;
                options.UseParallelReader = useParallelReaderOriginal;
            }
        }
        /// <summary>
        /// Appends the text of the specified record, including its child and referenced records, to the string builder.
        /// </summary>
        /// <param name="record">The record whose text is appended.</param>
        /// <param name="sb">The string builder to which the text is appended.</param>
        /// <param name="truncate">When set to true, field length is truncated</param>
        public void GetRecordText(RecordObject record, StringBuilder sb, bool truncate)
        {
            AddRecordText(record, sb, truncate);
        }

        private void AddRecordText(RecordObject record, StringBuilder recordText, bool truncate)
        {
            // Each field's value is converted for the destination and padded by its field
            // definition, then appended in element order.
            for (int i = 0; i < record.Meta.Elements.Count; i++)
            {
                var currentField = GetFixedLayoutField(record.Meta.Elements[i]);
                string fieldText = currentField.GetPaddedText(record, currentField.ConvertDestination(record[i]) as string, false, truncate);
                recordText.Append(fieldText);
            }

            // A delimiter is appended only when the writer has no fixed record length, so fixed
            // records follow each other with nothing between them.
            if (WriterOptions.RecordLength == 0)
                recordText.Append(WriterOptions.RecordDelimiter);

            // Child records are written depth first after their parent's own text, then referenced
            // records that are not null.
            for (int i = 0; i < record.Meta.Children.Count; i++)
                foreach (RecordObject child in record.GetChild(i))
                    AddRecordText(child, recordText, truncate);

            for (int i = 0; i < record.Meta.Referenced.Count; i++)
                if (!record.IsReferencedNull(i))
                {
                    var referenced = (RecordObject)record.GetReferenced(i);
                    AddRecordText(referenced, recordText, truncate);
                }
        }

        /// <summary>
        /// The meta element is used directly when it is already a fixed field; otherwise the first
        /// layout field with the same name is taken, or null if none matches.
        /// </summary>
        private FixedLayoutField GetFixedLayoutField(object metaElement)
        {
            if (metaElement is FixedLayoutField field)
                return field;

            var mElement = (IMetaElement)metaElement;
            return Fields.OfType<FixedLayoutField>().FirstOrDefault(field => field.Name == mElement.Name);
        }
    }
}
