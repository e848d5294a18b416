/*
 * Reads fixed-width text. ReadLine cuts the input into lines, either as fixed-length chunks or as
 * text up to a one- or two-character delimiter, and ReadRecord wraps each kept line in a Record
 * with its number and progress. ParseRecord later splits the line into field values with
 * Positions, which come from the layout's fields or from field start markers in the options, and
 * checks the line against the layout's record length. Line reading and numbering run under a lock;
 * parsing runs outside it.
 */
using Selmerel.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal class FixedReader : FileReader
    {
        /// <summary>
        /// One start position and length per field, in field order; BreakRecord yields values in
        /// this same order.
        /// </summary>
        public List<FixedPositionAndLength> Positions { get; private set; } = new List<FixedPositionAndLength>();

        private readonly object _Locker = new object();
        
        public new FixedLayout Layout
        {
            get => (FixedLayout)base.Layout;
            set => base.Layout = value;
        }

        public FixedReaderOptions Options
        {
            get => (FixedReaderOptions)_Options;
            set => _Options = value;
        }

        private int _HeaderRecordSize = -1;

        public int LargestRecordRead
        {
            // Before any data line is read, reports the header line's length instead of -1; for
            // example, a 120-character header and no records gives 120.
            get
            {
                if (_LargestRecordRead == -1 && _HeaderRecordSize != -1)
                {
                    _LargestRecordRead = _HeaderRecordSize;
                }

                return _LargestRecordRead;
            }
        }

        private int _LargestRecordRead = -1;
        /// <summary>
        /// Starting capacity for ReadLine's StringBuilder; it grows to the longest line read so far
        /// and never shrinks.
        /// </summary>
        private int longestRecord = 50;

        public FixedReader(FixedLayout layout, IFlowRuntimeContext context, Stream stream,
            bool ownsStream = false) : base(layout, stream, ownsStream)
        {
            Context = context;
            Init(layout);
        }

        public FixedReader(FixedLayout layout, TextReader reader) : base(layout, reader)
        {
            Init(layout);
        }

        public FixedReader(FixedLayout layout, string filePath, IFlowRuntimeContext context) : base(layout, filePath)
        {
            Context = context;
            Init(layout);
        }

        /// <summary>
        /// Takes positions only from the option markers and skips Init, which leaves the delimiter
        /// conversion to Open.
        /// </summary>
        public FixedReader(string filePath, FixedReaderOptions options) : base(filePath, options)
        {
            SetPositionAndLengthFromOptions(options.FieldStartMarkers);
            CanProvidePercentComplete = true;
        }

        private void Init(FixedLayout layout)
        {
            Options.IsShorterRecordOK = Options.IsShorterRecordOK;
            Positions = new List<FixedPositionAndLength>();
            SetPositionsAndLengths(layout, Options);
            CanProvidePercentComplete = true;
            Options.RecordDelimiter = ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
        }

        public override void Open()
        {
            // Converting here as well covers readers built without Init, such as the options-only
            // constructor.
            Options.RecordDelimiter = ValueConverter.ConvertRecordDelimiter(Options.RecordDelimiter);
            base.Open();
        }

        private void SetPositionsAndLengths(FixedLayout layout, FixedReaderOptions options)
        {
            // Markers are used while the Layout property is null. Otherwise the layout argument's
            // fields are used, and a null argument with a non-null Layout throws.
            if (Layout == null)
            {
                SetPositionAndLengthFromOptions(options.FieldStartMarkers);
                return;
            }

            if (layout != null)
            {
                SetPositionAndLengthFromLayout(layout);
                return;
            }

            throw new TransferException(Messages.FieldStartMarkersAreNotProvidedInOptions.Text, Name);
        }

        private void SetPositionAndLengthFromLayout(FixedLayout layout)
        {
            for (var i = 0; i < layout.Fields.Count; i++)
            {
                var field = (FixedLayoutField)layout.Fields[i];
                Positions.Add(new FixedPositionAndLength(field.StartPosition, (int)field.Length));
            }
        }

        private void SetPositionAndLengthFromOptions(List<int> positions)
        {
            foreach (var pos in positions)
                Positions.Add(new FixedPositionAndLength(pos, 0));

            // Each field's length is the next marker minus its own: markers 0, 5 and 12 give
            // lengths 5 and 7 to the first two fields.
            for (var i = 1; i < positions.Count; i++)
                Positions[i - 1].Length = Positions[i].Position - Positions[i - 1].Position;

            // The last field has no next marker. With a layout RecordLength of 20 it gets 20 - 12
            // = 8; with 0 it keeps length 0, which GetField reads as the rest of the line.
            if (Layout != null)
            {
                var fieldPosition = Positions[^1];
                if (Layout.RecordLength != 0)
                    fieldPosition.Length = (int)(Layout.RecordLength - fieldPosition.Position);
                else
                    fieldPosition.Length = 0;
            }
        }

        protected override void ReadHeaderRecord()
        {
            // At least one header row is read, even when HeaderRowCount is 0 or less.
            for (var j = 0; j < Math.Max(Options.HeaderRowCount, 1); j++)
            {
                var header = ReadLine();
                // The record is created on the first header row. Rows after the first are written
                // with SetHeaderFieldValue.
                if (j == 0) HeaderRecord = Layout != null ? new Record(Layout) : new Record();

                // At end of input the header record is left as created, possibly empty.
                if (header == null) return;

                _HeaderRecordSize = header.Length;
                _LargestRecordRead = Math.Max(_HeaderRecordSize, _LargestRecordRead);

                var values = BreakRecord(header);

                if (j == 0)
                {
                    HeaderRecord.RecordValues.AddRange(values);
                }
                else
                {
                    for (var i = 0; i < values.Count; i++)
                        SetHeaderFieldValue(j, i, values[i]);
                }
            }
        }

        protected override Record ReadRecord()
        {
            string line;
            int recordIndex;
            int percentComplete;

            // The lock keeps each record number paired with the line read alongside it when
            // several threads call ReadRecord.
            lock (_Locker)
            {
                // Empty lines and lines failing IsPreparseValid are skipped but still use up a
                // record number: with the counter at 0, lines "A", "", "B" get indices 1 and 3.
                do
                {
                    recordIndex = Interlocked.Increment(ref _CurrentRecordNumber);
                    line = ReadLine();
                    percentComplete = PercentComplete;
                } while (line != null
                         && (line.Length == 0 || IsPreparseValid(line) == false));
            }

            if (line != null && line.Length > _LargestRecordRead) _LargestRecordRead = line.Length;

            if (line == null) return null;

            var record = Layout == null ? new Record() : new Record(Layout);
            record.RecordText = line;
            record.RecordIndex = recordIndex;
            record.PercentComplete = percentComplete;

            return record;
        }

        internal override void ParseRecord(Record record)
        {
            var values = BreakRecord(record.RecordText);
            record.RecordValues.AddRange(values);

            if (Layout == null) return;

            if (Layout.RecordLength != 0)
            {
                // A longer line is rejected only if the last field has a fixed length, since a
                // zero-length last field takes the rest of the line. A shorter line is rejected
                // unless IsShorterRecordOK is set. With RecordLength 20, a 25-character line
                // passes when the last field's length is 0.
                if ((record.RecordText.Length > Layout.RecordLength && LastFieldHasLength()) ||
                    (record.RecordText.Length < Layout.RecordLength && !Options.IsShorterRecordOK))
                {
                    // The message is attached to the record before the throw, so the
                    // ReaderRecordException carries it.
                    record.Messages.Add(new LogMessageInfo(-1, null,
                        string.Format(Messages.InvalidRecordLengthP0_ExpectedP1.Text, record.RecordText.Length,
                            Layout.RecordLength), ProcessingStep.Reading));
                    throw new ReaderRecordException(record);
                }
            }
        }

        private bool LastFieldHasLength()
        {
            var lastField = (FixedLayoutField)Layout.Fields[^1];
            return lastField.Length != 0;
        }  

        public ArrayList BreakRecord(string recordText)
        {
            var values = new ArrayList();
            if(Positions!=null)
                values.AddRange(BreakRecord(recordText, Positions));
            else
                BreakRecord(recordText, Layout);

            return values;
        }

        internal ArrayList BreakRecord(string recordText, List<FixedPositionAndLength> positions)
        {
            var values = new ArrayList();

            foreach (var position in positions)
                values.Add(GetField(recordText, position.Position, position.Length));

            return values;
        }

        internal ArrayList BreakRecord(string recordText, FixedLayout layout)
        {
            var values = new ArrayList();

            for (var i = 0; i < layout.Fields.Count; i++)
            {
                var field = (FixedLayoutField)layout.Fields[i];                
                values.Add(GetField(recordText, field.StartPosition, field.Length));
            }

            return values;
        }

        /// <summary>
        /// Length 0 means from the start position to the end of the line. A field running past the
        /// end is cut short, and a field starting at or past the end is null. For "ABCDEFGH", start
        /// 2 length 3 gives "CDE", start 6 length 5 gives "GH", and start 10 gives null.
        /// </summary>
        private string GetField(string recordText, int startPosition, long length)
        {
            string returnValue = null;

            if (length == 0 && startPosition < recordText.Length)
            {
                returnValue = recordText.Length > 0 ? recordText.Substring(startPosition) : string.Empty;
            }
            else if ((startPosition + length) < recordText.Length)
            {
                returnValue = recordText.Substring(startPosition, (int)length);
            }
            else if (startPosition < recordText.Length)
            {
                returnValue = recordText.Substring(startPosition);
            }

            if (string.IsNullOrEmpty(returnValue)) return returnValue;

            if (Options.TrimStrings) returnValue = returnValue.Trim();
            return returnValue;
        }

        internal override string ReadLine()
        {
            // Without a delimiter option, lines end at \n. A delimiter of two or more characters
            // turns on the two-character handling below, which uses only its first two characters.
            var recordDelimiter = Options.RecordDelimiter ?? "\n";
            var convertedDelimiter = recordDelimiter?.Length > 1;
            var delimCounter = false;
            var csv = StreamReader;

            // With a RecordLength option, each line is the next RecordLength characters,
            // regardless of delimiters. A read that returns fewer characters yields a shorter
            // line, and a read of 0 characters yields null.
            if (Options.RecordLength > 0)
            {
                var c = new char[Options.RecordLength];
                var i = csv.Read(c, 0, (int)Options.RecordLength);
                return i > 0 ? new string(c, 0, i) : null;
            }

            var builder = new System.Text.StringBuilder(longestRecord);
            int readValue;

            while (true)
            {
                CheckRecordForLargestSupported(builder);
                readValue = csv.Read();
                if (readValue == -1)
                    break;

                // Characters for which IsBinary returns true are dropped without ending the line.
                if (!IsBinary(readValue))
                {
                    // For a two-character delimiter, the first character is held back and the loop
                    // then waits for the second. Neither is appended. Any other character appends the
                    // held character and resets that wait, and may itself start a delimiter.
                    if (delimCounter && readValue != recordDelimiter![1])
                    {
                        builder.Append(recordDelimiter![0]);
                        delimCounter = false;
                    }

                    // For a \r\n delimiter, "A\rB" gives the single line "A\rB" because B releases
                    // the held \r, while "AB\r\nCD" gives "AB" and then "CD".
                    var breakCharacter = convertedDelimiter & delimCounter ? recordDelimiter![1] : recordDelimiter![0];
                    if (readValue == breakCharacter)
                    {
                        if (delimCounter || !convertedDelimiter)
                            break;

                        delimCounter = true;
                        continue;
                    }

                    builder.Append((char)readValue);
                }
            }

            longestRecord = Math.Max(longestRecord, builder.Length);
            // A last line with no delimiter is still returned; the result is null only when input
            // ends before any character is kept.
            return readValue == -1 && builder.Length == 0 ? null : builder.ToString();
        }

        /// <summary>
        /// Builds a layout from the file at FilePath with FixedLayoutBuilder. The 1000-record
        /// sample size is set on the object returned by Options.CloneObject, and the context's
        /// document context is passed along.
        /// </summary>
        protected override ILayout BuildLayoutFromFile()
        {
            var fixedOptions = Options.CloneObject();
            fixedOptions.NumberOfRecordsToReadForLayoutBuilding = 1000;
            var fixedBuilder = new UiSupport.FixedLayoutBuilder(FilePath, fixedOptions);
            var layout = fixedBuilder.Build(new DesignerContext()
            {
                DocumentContext = Context.DocumentContext
            });
            return layout;
        }
    }
}
