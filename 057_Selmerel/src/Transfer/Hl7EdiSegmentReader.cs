/*
 * HL7 batch variant of the segment reader: an FHS line opens the interchange, a BHS line opens a
 * group and FTS closes the file. The message id comes from the ninth value of the message header.
 * The element separator is inserted as value 1 of the FHS and BHS lines, so later positions follow
 * HL7 numbering, where the separator itself counts as the first field. Incomplete-transaction
 * validation is off, so a message that runs to end of data is returned rather than rejected.
 */
using System;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class Hl7EdiSegmentReader : EdiSegmentReader
    {
        public Hl7EdiSegmentReader(string filePath, EdiFileMeta file, EdiReaderWriterOptions options,
            DataflowItemDataEdiFileSource itemData = null, IFlowRuntimeContext context = null)
            : base(filePath, file, options, itemData, context)
        {
            ValidateCompleteTransaction = false;
        }

        public Hl7EdiSegmentReader(string filePath, EdiReaderWriterOptions options, bool initializeEdiFile = true)
            : base(filePath, options, initializeEdiFile)
        {
            ValidateCompleteTransaction = false;
        }

        /// <summary>
        /// The inserted separator shifts each later value up by one, and the provider reads the
        /// control numbers from these positions.
        /// </summary>
        public override DelimitedLine ReadInterchangeLine()
        {
            var line = base.ReadInterchangeLine();
            if (line != null)
            {
                line.Values.Insert(1, Provider.Options.ElementSeparator);
            }
            return line;
        }

        public override DelimitedLine ReadFunctionalGroupLine()
        {
            var line = base.ReadFunctionalGroupLine();
            // The line must exist here; ReadNextFunctionalGroup calls this only after peeking a
            // BHS line.
            line.Values.Insert(1, Provider.Options.ElementSeparator);
            return line;
        }

        /// <summary>
        /// Unlike the base reader, this does not check IsEof first. A trailer that directly follows
        /// the header is read by skipping to the next "FTS" line.
        /// </summary>
        public override EdiInterchange ReadInterchange()
        {
            var segment = Peek();
            if (segment == null) return null;

            if (segment.Values[0] == "FHS")
            {
                segment = ReadInterchangeLine();
                InterchangeControlNumber = Provider.GetInterchangeControlNumber(segment.Values, EdiFile.StartInterchange);
            }
            else
                segment = null;

            var interchange = new EdiInterchange(EdiFile, segment, this);

            var trailer = Peek();
            if (trailer?.FirstField == Provider.EndInterchange)
            {
                var endLine = ReadUntil("FTS");
                interchange.SetTrailerSegment(endLine);
            }
            return interchange;
        }

        /// <summary>
        /// BHS starts a group with a header, FTS means no more groups, and any other line gives a
        /// headerless group without consuming anything.
        /// </summary>
        internal override EdiFunctionGroup ReadNextFunctionalGroup()
        {
            var line = Peek();
            if (line == null) return null;
            if (line.Values[0] == "BHS")
            {
                line = ReadFunctionalGroupLine();
                FunctionalGroupControlNumber = Provider.GetFunctionalGroupControlNumber(line.Values, EdiFile.StartFunctionalGroup);
            }
            else if (line.FirstField == "FTS") return null;
            else line = null;

            var functionalGroup = new EdiFunctionGroup(EdiFile.GetChildAt(0) as EdiGroup, line, this);
            var trailer = Peek();
            if (trailer?.FirstField == Provider.EndFunctionGroup)
            {
                var endLine = ReadEndFunctionalGroupLine();
                functionalGroup.SetTrailerSegment(endLine);
            }
            return functionalGroup;
        }
        /// <summary>
        /// Uses the ninth value, splits it on the component separator and joins only the first two
        /// components with "_". For example, "ADT^A01^ADT_A01" becomes "ADT_A01", and a value with
        /// no component separator is returned whole.
        /// </summary>
        public override string ReadMessageId (DelimitedLine delimitedLine)            
        {
            if (delimitedLine.Values.Count < 9)
            {
                this.ThrowException(Localizable.Messages.InvalidSeparatersForMessage.Text);
            }
            var messageType = delimitedLine.Values[8].Split(Options.ComponentSeparator[0]);
            // specs say that it is OK to have no component separators at this point, this branch returns the whole message
            if (messageType.Length == 1)
            {
                return messageType[0];
            }
            return string.Join("_", new string[] { messageType[0], messageType[1] });
        }

        /// <summary>
        /// Returns the twelfth value unchanged; fewer than twelve values is reported as a separator
        /// problem.
        /// </summary>
        public override string ReadMessageVersion(DelimitedLine line)
        {
            if (line.Values.Count < 12)
            {
                this.ThrowException(Localizable.Messages.InvalidSeparatersForMessage.Text);
            }
            return line.Values[11];
        }
    }
}
