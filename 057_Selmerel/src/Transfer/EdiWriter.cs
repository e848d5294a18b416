/*
 * Writes EDI objects as delimited text: an interchange header, functional group headers, each
 * transaction's segments and the matching trailers. The dialect provider fills the header and
 * trailer fields. Headers are kept in fields so trailers can be built from them, and the writer
 * counts groups per interchange and transactions per group for the trailer counts. Calls go
 * WriteStartInterchange, WriteStartFunctionGroup, WriteTransaction or WriteTransactionText,
 * WriteEndFunctionGroup, then WriteEndInterchange. The public end calls throw TransferException
 * when their header is missing. Control numbers come from the sequence processor unless the caller
 * passes them in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class EdiWriter : ProcessorBase
    {
        /// <summary>
        /// True only when this writer created its own stream; OnClose closes Writer only in that
        /// case, so a writer supplied by the caller is left open.
        /// </summary>
        private readonly bool ownsWriter;
        private readonly EdiSequenceProcessor SequenceProcessor;
        private readonly TextWriter Writer;
        private EdiFileMeta _ediFile;
        private int fgCount;
        private EdiSegmentObject fgHeader;
        private EdiSegmentObject icHeader;
        private EdiReaderWriterOptions Options;
        internal IEdiDialectProvider Provider;
        private int TransactionCount;

        public EdiWriter(
            TextWriter writer,
            EdiReaderWriterOptions options,
            EdiSequenceProcessor sequenceProcessor,
            IFlowRuntimeContext context)
        {
            Context = context;
            Writer = writer;
            SequenceProcessor = sequenceProcessor;
            SetProperties(options);
        }

        public EdiWriter(
            string filePath,
            EdiReaderWriterOptions options,
            EdiSequenceProcessor sequenceProcessor,
            IFlowRuntimeContext context)
        {
            Context = context;

            // The stream comes from CreateWriteStream and uses the encoding set in options; this
            // writer owns it.
            Writer = new StreamWriter(
                CreateWriteStream(filePath, Context?.DocumentContext),
                options.EncodingAdjustedForBOM);
            ownsWriter = true;
            SequenceProcessor = sequenceProcessor;
            SetProperties(options);
        }

        /// <summary>
        /// The layout holding the interchange and functional group header and trailer definitions
        /// is fetched from the provider on first use and then cached.
        /// </summary>
        internal EdiFileMeta EdiFile => _ediFile ??= Provider.GetFileLayout(Options.Persister, "EdiFile", null);

        private void SetProperties(EdiReaderWriterOptions options)
        {
            Options = options;
            Provider = options.DialectProvider;
        }

        /// <summary>
        /// Close runs only on explicit disposal (disposing true), not on the finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();

            base.Dispose(disposing);
        }

        protected override void OnClose()
        {
            if (ownsWriter) Writer?.Close();
            base.OnClose();
        }


        public string WriteStartInterchange(string interchangeControlNumber = null)
        {
            // Stores the header for WriteStartFunctionGroup and the interchange trailer, and
            // resets the group count for this interchange.
            var icHeader = this.icHeader = new EdiSegmentObject(EdiFile.StartInterchange, Provider, Context);
            fgCount = 0;
            var controlNumber = interchangeControlNumber ?? SequenceProcessor.GetNextInterchangeControlNumber();

            Provider.ProcessInterchangeHeader(Options, icHeader, controlNumber);
            WriteSegment(icHeader);

            return controlNumber;
        }

        /// <summary>
        /// Needs WriteStartInterchange to run first, because the group header is built from
        /// icHeader. Each call adds one to the group count and restarts the transaction count.
        /// </summary>
        public string WriteStartFunctionGroup(string transaction, string functionalGroupControlNumber = null)
        {
            var groupControlNum = functionalGroupControlNumber ?? SequenceProcessor.GetNextFunctionalGroupControlNumber();
            var fgHeader = this.fgHeader = new EdiSegmentObject(EdiFile.StartFunctionalGroup, Provider, Context);
            Provider.ProcessFunctionGroupHeader(transaction, fgHeader, icHeader, groupControlNum);
            WriteSegment(fgHeader);
            fgCount++;
            TransactionCount = 0;
            return groupControlNum;
        }

        /// <summary>
        /// The default of -1 means the trailer uses the transactions counted since the group
        /// started, and a non-negative value overrides that. After three WriteTransaction calls,
        /// WriteEndFunctionGroup() writes 3 in the trailer, while WriteEndFunctionGroup(5) writes
        /// 5.
        /// </summary>
        public CDataObject WriteEndFunctionGroup(int transactionCount = -1)
        {
            if (fgHeader == null)
                throw new TransferException(Localizable.Messages.FunctionalGroupEndWrittenBeforeStart.Text);

            var header = fgHeader;
            return WriteEndFunctionGroup(transactionCount, header);
        }

        internal CDataObject WriteEndFunctionGroup(int transactionCount, EdiSegmentObject header)
        {
            var trailerObject = new EdiSegmentObject(EdiFile.EndFunctionalGroup, Provider, Context);
            Provider.ProcessFunctionGroupTrailer(header, trailerObject, transactionCount >= 0 ? transactionCount : TransactionCount);
            WriteSegment(trailerObject);
            // Clearing the header makes a second WriteEndFunctionGroup without a new start throw.
            fgHeader = null;
            return trailerObject;
        }

        public void WriteTransaction(CDataObject obj, string transactionId)
        {
            // The provider prepares obj for transactionId, using the next transaction set control
            // number (null when there is no sequence processor), before the segments are read from
            // it.
            Options.DialectProvider.ProcessTransactionSet(obj, transactionId, SequenceProcessor?.GetNextTransactionSetContrllNumber(), Options);
            var nodeMeta = (EdiNodeMeta)obj.Meta;
            var index = 0;
            foreach (IDataObject child in nodeMeta.GetSegmentData(obj))
            {
                // Only the transaction's first segment may leave out the separator after its name,
                // and only when SkipFirstSegmentSeparatorWhenWriting is set.
                WriteSegment(child, index == 0 && Options.SkipFirstSegmentSeparatorWhenWriting);
                index++;
            }

            TransactionCount++;
        }

        public void WriteTransactionText(string transactionText)
        {
            // The text is written as given, with no separators or terminators added, yet it still
            // counts as one transaction in the group trailer.
            Writer.Write(transactionText);
            TransactionCount++;
        }


        public CDataObject WriteEndInterchange()
        {
            if (icHeader == null)
                throw new TransferException(Localizable.Messages.InterchangeEndWrittenBeforeStart.Text);

            // The trailer count is the number of groups started since WriteStartInterchange.
            return WriteEndInterchange(icHeader, fgCount);
        }

        internal CDataObject WriteEndInterchange(EdiSegmentObject header, int count)
        {
            var trailerObject = new EdiSegmentObject(EdiFile.EndInterchange, Provider, Context);
            Provider.ProcessInterchangeTrailer(Options, header, trailerObject, count);
            WriteSegment(trailerObject);
            return trailerObject;
        }

        /// <summary>
        /// A segment whose values are all null or whitespace produces no output at all, not even
        /// its name or terminator. Output order is: name, name separator (SegmentNameSeparator, or
        /// ElementSeparator when that is blank), values, SegmentTerminator, then SegmentSuffix if
        /// one is set and not used as the terminator, otherwise a newline under PrettyPrint. For
        /// example, name X, separator '*', values a and b and terminator '~' give X*a*b~.
        /// </summary>
        public void WriteSegment(IDataObject obj, bool skipFirstSeparator = false)
        {
            if (obj.AreAllValuesNullOrWhitespace())
                return;

            var node = (EdiSegmentRef)obj.Meta;

            // With PrettyPrint, nested segments (Level above 0) start on a new line.
            if (Options.PrettyPrint && node.Level > 0)
                Writer.WriteLine();

            Writer.Write(node.Name);
            if (!skipFirstSeparator)
            {
                var segmentNameSeparator = string.IsNullOrWhiteSpace(Options.SegmentNameSeparator)
                    ? Options.ElementSeparator
                    : Options.SegmentNameSeparator;

                Writer.Write(segmentNameSeparator);
            }

            WriteObjectValues(obj);
            Writer.Write(Options.SegmentTerminator);
            if (!Options.UsingSuffixAsTerminator && !string.IsNullOrEmpty(Options.SegmentSuffix))
            {
                Writer.Write(Options.SegmentSuffix);
            }
            else if (Options.PrettyPrint)
            {
                Writer.WriteLine();
            }
        }

        /// <summary>
        /// Values are joined with ComponentSeparator inside a composite element and with
        /// ElementSeparator otherwise. Only nodes up to the last one with content are written, so
        /// trailing separators are dropped when the provider skips last null elements. A node of
        /// neither kind still gets its separator but no value.
        /// </summary>
        private void WriteObjectValues(IDataObject obj)
        {
            var segment = (EdiNodeMeta)obj.Meta;

            var elementSeparator = segment is EdiCompositeElementRef
                ? Options.ComponentSeparator
                : Options.ElementSeparator;

            var last = GetLastNotNullElement(segment, obj);
            // When GetLastNotNullElement returns -1, the loop writes nothing.
            for (var i = 0; i <= last; i++)
            {
                var element = segment.Nodes[i];
                if (i > 0)
                    Writer.Write(elementSeparator);

                switch (element)
                {
                    case EdiElementRef elementRef:
                        WriteElement(obj, (EdiElementRef)element, segment.IsFixedLength);
                        break;
                    case EdiCompositeElementRef:
                        WriteCompositeElement(obj, (EdiCompositeElementRef)element);
                        break;
                }
            }
        }

        /// <summary>
        /// A repeating composite writes each instance, separated by RepetitionSeparator. An absent
        /// single composite writes nothing, leaving only the separator the caller already wrote.
        /// </summary>
        private void WriteCompositeElement(IDataObject obj, EdiCompositeElementRef ceRef)
        {
            if (ceRef.IsCollection)
            {
                var first = true;
                foreach (IDataObject child in obj.GetChild(ceRef.IndexInOwnCollection))
                {
                    if (first)
                        first = false;
                    else
                        Writer.Write(Options.RepetitionSeparator);

                    WriteObjectValues(child);
                }
            }
            else
            {
                if (!obj.IsReferencedNull(ceRef.IndexInOwnCollection))
                    WriteObjectValues(obj.GetReferenced(ceRef.IndexInOwnCollection));
            }
        }

        private void WriteElement(IDataObject obj, EdiElementRef elementRef, bool isFixedLength)
        {
            if (elementRef.IsCollection)
                WriteElementRepitition(obj.GetChild(elementRef.IndexInOwnCollection));
            else
            {
                var containerMeta = (EdiNodeMeta)obj.Meta;
                var value = obj.GetValue(elementRef.IndexInOwnCollection);

                //if loop index is matching the current element index (loop elements don't exist in the input),
                //write the loop value into that loop element
                if (containerMeta is EdiSegmentRef segment &&
                        value == null &&
                        segment.HasLoopDisambiguation &&
                        elementRef.Index == segment.LoopElementIndex - 1)
                {
                    // LoopElementIndex counts fields with the segment name as field 0, as
                    // IsMatchingSegment reads it, so element Index 0 pairs with loop index 1.
                    value = segment.LoopElementValue;
                }

                WriteValue(elementRef, value, isFixedLength);
            }
        }

        /// <summary>
        /// Each repetition keeps its value in slot 0 and is formatted with its own meta's first
        /// element; repetitions are joined with RepetitionSeparator.
        /// </summary>
        private void WriteElementRepitition(IEnumerable childCollection)
        {
            var first = true;
            foreach (IDataObject child in childCollection)
            {
                if (first)
                    first = false;
                else
                    Writer.Write(Options.RepetitionSeparator);

                var value = child.GetValue(0);
                WriteValue(child.Meta.Elements[0] as EdiElementRef, value);
            }
        }

        /// <summary>
        /// The dialect provider does the formatting. A null result writes nothing, so the element
        /// stays empty between its separators.
        /// </summary>
        private void WriteValue(EdiElementRef elementRef, object value, bool isFixedLength = false)
        {
            var output = Options.DialectProvider.GetOutput(elementRef.Element, value, isFixedLength);
            if (output != null)
                Writer.Write(output);
        }

        /// <summary>
        /// Returns the index of the last node with content, or the last index of all nodes when the
        /// provider does not skip trailing nulls, or -1 when no node has content. A single element
        /// has content when its value is non-null and not a blank string. A repeating element, or a
        /// composite with MaxOccurs above 1, needs at least one child. Any other composite needs a
        /// referenced object. For example, values a, b, null, "" give 1, so only a and b are
        /// written.
        /// </summary>
        private int GetLastNotNullElement(EdiNodeMeta segment, IDataObject obj)
        {
            if (!Options.DialectProvider.SkipLastNullElements)
                return segment.Nodes.Count - 1;

            for (var i = segment.Nodes.Count - 1; i >= 0; i--)
                if (segment.Nodes[i] is EdiElementRef)
                    if (!segment.Nodes[i].IsCollection)
                    {
                        var value = obj.GetValue(segment.Nodes[i].IndexInOwnCollection);
                        if (value is string valueAsString && string.IsNullOrWhiteSpace(valueAsString))
                            continue;

                        var meta = segment.Nodes[i];
                        if (meta is EdiElementRef && value != null)
                            return i;
                    }
                    else
                    {
                        if (obj.GetChild(segment.Nodes[i].IndexInOwnCollection).GetCount() > 0)
                            return i;
                    }
                else if (segment.Nodes[i] is EdiCompositeElementRef)
                    if (((EdiCompositeElementRef)segment.Nodes[i]).MaxOccurs > 1)
                    {
                        if (obj.GetChild(segment.Nodes[i].IndexInOwnCollection).GetCount() > 0)
                            return i;
                    }
                    else
                    {
                        var elementRef = (EdiCompositeElementRef)segment.Nodes[i];

                        if (!obj.IsReferencedNull(elementRef.IndexInOwnCollection))
                            return i;
                    }

            return -1;
        }
    }
}
