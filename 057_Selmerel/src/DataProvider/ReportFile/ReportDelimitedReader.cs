/*
 * Reads a delimited text file record by record and turns each record into a ReportLine. OpenFile
 * opens the stream and wraps it in a DelimitedLineReader built from the report's options.
 * ReadLineFromFile numbers the records from 0 and rebuilds each record's text so field offsets can
 * be taken from it. CloseFile closes the stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.DataProvider.ReportFile
{
    /// <summary>
    /// Read delimited flat file data
    /// </summary>
    public class ReportDelimitedReader : ReportFileReader
    {
        private int Index;
        private DelimitedLineReader Reader;
        private StreamReader StreamReader;

        public ReportDelimitedReader(string filePath, UdDocument document, IFlowRuntimeContext fileContext = null): base(filePath, document, fileContext)
        {
        }

        protected override void OpenFile()
        {
            StreamReader = CPStreamReader.Create(FilePath, true, Context?.DocumentContext ?? FileContext);
            Reader = new DelimitedLineReader(StreamReader, Report.CreateDelimitedOptions());
        }

        protected override ReportLine ReadLineFromFile()
        {
            var readLine = Reader.ReadRecord();
            if (readLine == null)
                return null;

            var line = BuildLine(readLine, Index++, Report.Options.FieldDelimiter);
            return line;
        }

        /// <summary>
        /// Values keeps the raw fields, nulls included, while Text joins them with the delimiter
        /// and writes a null as empty; FieldRanges holds each field's offset and length in Text.
        /// Fields "ab", null and "cde" with "," give Text "ab,,cde" and ranges (0,2), (3,0), (4,3).
        /// </summary>
        private ReportLine BuildLine(List<string> record, int index, string fieldDelimiter)
        {
            var line = new ReportLine { LineIndex = index };
            line.Values.AddRange(record);

            var buffer = new StringBuilder();

            for (var i = 0; i < record.Count; i++)
            {
                var s = string.Empty;
                if (record[i] != null)
                    s = record[i];

                if (i != 0) buffer.Append(fieldDelimiter);

                line.FieldRanges.Add(new FixedPositionAndLength(buffer.Length, s.Length));
                buffer.Append(s);
            }

            line.Text = buffer.ToString();

            return line;
        }

        public override string GetValueStr(ReportLine line, int start, int end)
        {
            return GetValueStrFreeText(line, start, end);
        }

        protected override void CloseFile()
        {
            StreamReader?.Close();
        }
    }
}
