/*
 * EDIFACT variant of the segment reader: the message id and version come from the composite in the
 * third value of the transaction header, split on the component separator, and a functional group
 * header is optional. For example, "ORDERS:D:96A" yields the id "ORDERS" and the version "D96A".
 */
using System;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer
{
    internal class EdifactEdiSegmentReader : EdiSegmentReader
    {
        public EdifactEdiSegmentReader(string filePath, EdiFileMeta file, EdiReaderWriterOptions options,
            DataflowItemDataEdiFileSource itemData = null, IFlowRuntimeContext context = null)
            : base(filePath, file, options, itemData, context)
        { }

        public EdifactEdiSegmentReader(string filePath, EdiReaderWriterOptions options, bool initializeEdiFile = true)
            : base(filePath, options, initializeEdiFile)
        { }

        public override string ReadMessageId(DelimitedLine delimitedLine)
        {
            // With fewer than three values the composite is missing, which usually means the
            // separators did not split the line.
            if (delimitedLine.Values.Count < 3)
            {
                this.ThrowException(Localizable.Messages.InvalidSeparatersForMessage.Text);
            }
            var messageType = delimitedLine.Values[2].Split(Options.ComponentSeparator[0]);
            return messageType[0];
        }

        /// <summary>
        /// Only a "UNG" line is read as a group header; otherwise the group has no header and
        /// nothing is consumed. Unlike the base reader, no trailer is consumed here. Returns null
        /// only when no lines remain.
        /// </summary>
        internal override EdiFunctionGroup ReadNextFunctionalGroup()
        {
            var line = Peek();
            if (line == null) return null;
            if (line.Values[0] == "UNG")
            {
                line = ReadFunctionalGroupLine();
                FunctionalGroupControlNumber = Provider.GetFunctionalGroupControlNumber(line.Values, EdiFile.StartFunctionalGroup);
            }
            else line = null;

            var functionalGroup = new EdiFunctionGroup(EdiFile.GetChildAt(0) as EdiGroup, line, this);
            return functionalGroup;
        }

        public override string ReadMessageVersion(DelimitedLine delimitedLine)
        {
            if (delimitedLine.Values.Count < 3)
            {
                this.ThrowException(Localizable.Messages.InvalidSeparatersForMessage.Text);
            }
            var messageType = delimitedLine.Values[2].Split(Options.ComponentSeparator[0]);
            // Joins the second and third components without a separator; the composite must have
            // at least three components.
            return messageType[1] + messageType[2];
        }
    }
}
