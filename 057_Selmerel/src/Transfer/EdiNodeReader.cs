/*
 * Splits a delimited EDI stream into nodes, one per Read call. Envelope segments come back on
 * their own, while a transaction start gathers the lines that follow it up to the next boundary
 * segment. Each call skips empty lines and classifies the first line against the dialect
 * provider's segment ids. It then stores the lines in Segments and the kind in NodeType. A line
 * read past a transaction can be handed back to the line reader so that the next Read begins with
 * it. Disposing closes the underlying line reader.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Selmerel.Core;
using Selmerel.Edi;

namespace Selmerel.Transfer
{
    internal class EdiNodeReader : DisposableBase
    {
        private readonly DelimitedLineReader LineReader;
        private readonly EdiReaderWriterOptions Options;

        public EdiNodeReader(string filePath, EdiReaderWriterOptions options)
        {
            Options = options;
            LineReader = new DelimitedLineReader(filePath, options);
        }


        public EdiNodeReader(TextReader reader, EdiReaderWriterOptions options)
        {
            Options = options;
            LineReader = new DelimitedLineReader(reader, options);
        }

        public bool IsPreviewing { get; set; }

        private IEdiDialectProvider Provider
        {
            get { return Options.DialectProvider; }
        }

        public EdiNodeType NodeType { get; private set; }

        public DelimitedLine[] Segments { get; private set; }

        /// <summary>
        /// Joins the current node's segments back into text. The terminator, and the suffix when
        /// one is set, go between segments but not after the last, so segments A and B give A,
        /// terminator, suffix, B.
        /// </summary>
        public string SegmentText
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var seg in Segments)
                {
                    if (sb.Length != 0)
                    {
                        sb.Append(Options.SegmentTerminator);

                        if (!string.IsNullOrEmpty(Options.SegmentSuffix))
                        {
                            sb.Append(Options.SegmentSuffix);
                        }
                    }
                    sb.Append(seg.RecordText);
                }

                return sb.ToString();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LineReader?.Close();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The ids are checked in this order, and a first field that matches none of them gives
        /// Invalid. TA1 counts as a transaction only under the X12 dialect.
        /// </summary>
        private EdiNodeType GetNodeType(DelimitedLine line)
        {
            if (line.FirstField == Provider.StartInterchange)
            {
                return EdiNodeType.StartInterchange;
            }
            if (line.FirstField == Provider.StartFunctionGroup)
            {
                return EdiNodeType.StartFunctionalGroup;
            }
            if (line.FirstField == Provider.EndFunctionGroup)
            {
                return EdiNodeType.EndFunctionalGroup;
            }
            if (line.FirstField == Provider.EndInterchange)
            {
                return EdiNodeType.EndInterchange;
            }
            if (line.FirstField == Provider.StartTransaction)
            {
                return EdiNodeType.Transaction;
            }
            if (Provider is X12DialectProvider && line.FirstField == "TA1")
            {
                return EdiNodeType.Transaction;
            }

            return EdiNodeType.Invalid;
        }

        public EdiNodeType Read()
        {
            var lines = new List<DelimitedLine>();
            DelimitedLine line;

            while ((line = LineReader.ReadDelimitedLine()) != null)
            {
                // ignore empty lines
                if (line.Values.Count != 0)
                {
                    break;
                }
            }

            // At end of input only NodeType changes to Eof; the previous Segments array is left as
            // it was.
            if (line == null)
            {
                NodeType = EdiNodeType.Eof;
                return NodeType;
            }

            lines.Add(line);

            var type = GetNodeType(line);

            if (type == EdiNodeType.Transaction)
            {
                ReadTransaction(lines);
            }

            // Lines are numbered from 0 within the node, so a transaction's start line gets 0 and
            // the lines after it get 1, 2 and so on.
            for (int i = 0; i < lines.Count; i++)
            {
                lines[i].PositionInTransaction = i;
            }

            Segments = lines.ToArray();
            NodeType = type;
            return NodeType;
        }

        private void ReadTransaction(List<DelimitedLine> lines)
        {
            // Stop ids passed to ReadUntil: the transaction start and end, and every envelope
            // start or end segment.
            var sbt = new string[]
            {
                Provider.StartTransaction,
                Provider.EndTransaction,
                Provider.EndInterchange,
                Provider.StartInterchange,
                Provider.EndFunctionGroup,
                Provider.StartFunctionGroup,
            };

            var res = LineReader.ReadUntil(sbt);
            lines.AddRange(res);

            // need to put last line back for next read
            if (lines.Count > 1 && lines[lines.Count - 1].FirstField != Provider.EndTransaction)
            {
                // When the collected lines end with a segment other than the transaction end, that
                // last line is pushed back and removed from this node so the next Read returns it.
                // It is kept in this node instead when no line follows or the next line starts a
                // transaction.
                var nextLine = LineReader.Peek();
                if (nextLine == null || nextLine?.FirstField == Provider.StartTransaction)
                {
                    return;
                }

                LineReader.UnreadDelimitedLine(lines[lines.Count - 1]);
                lines.RemoveAt(lines.Count - 1);
            }
        }
    }
}
