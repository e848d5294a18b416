/*
 * Reads an EDI file as delimited segments and groups them into interchange, functional group and
 * transaction levels, returning each transaction as one record. OnInitialize opens the file,
 * detects its separators through the dialect provider and wraps it in a DelimitedLineReader. Every
 * read method shares that reader through peek, read and unread calls. Interchange and group
 * objects receive this reader. The control numbers taken from their header lines stay in fields
 * that ReadNextMessage stamps onto each message record. With full parsing on, each message also
 * goes through a parser that is created on first use, and its error records are collected for
 * ReadInterchangeAndErrors.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Edi;
using Selmerel.Localization;

namespace Selmerel.Transfer
{
    internal class EdiSegmentReader : ProcessorBase
    {
        /// <summary>
        /// Uses a ready file layout. itemData and context may be omitted, but full parsing reads
        /// ItemData and casts Context, so both are needed when Options.IsParseFully is set.
        /// </summary>
        public EdiSegmentReader(string filePath, EdiFileMeta file, EdiReaderWriterOptions options,
            DataflowItemDataEdiFileSource itemData = null, IFlowRuntimeContext context = null)
        {
            FilePath = filePath;
            EdiFile = file;
            Options = options;
            ItemData = itemData;
            Context = context;
        }

        /// <summary>
        /// Builds the "EdiFile" layout from the dialect provider unless initializeEdiFile is false,
        /// in which case EdiFile stays null; this form sets no item data or context.
        /// </summary>
        public EdiSegmentReader(string filePath, EdiReaderWriterOptions options, bool initializeEdiFile = true)
        {
            FilePath = filePath;
            if (initializeEdiFile)
            {
                EdiFile = options.DialectProvider.GetFileLayout(options.Persister, "EdiFile");
            }
            Options = options;
        }

        protected readonly EdiFileMeta EdiFile;
        protected readonly string FilePath;
        protected readonly EdiReaderWriterOptions Options;
        /// <summary>
        /// Separators detected from the file in OnInitialize; every message record carries them in
        /// slot 5.
        /// </summary>
        private string _separators;

        /// <summary>
        /// Set only when a group header line is read, so a headerless group (the TA1 case) keeps
        /// the previous group's number.
        /// </summary>
        internal string FunctionalGroupControlNumber;
        private DataflowItemDataEdiFileSource ItemData;
        internal string InterchangeControlNumber;
        private DelimitedLineReader LineReader;

        /// <summary>
        /// True only when OnInitialize opened the file itself; OnClose closes the reader only in
        /// that case.
        /// </summary>
        private bool OwnsReader;
        private TextReader Reader;
        /// <summary>
        /// Counts ReadNextMessage calls under a preview limit; ReadMessageSegments subtracts one
        /// when it stops at a trailer, so a call that ends at a trailer does not use up the limit.
        /// </summary>
        private int RecordsRead;
        private bool OwnsParser;
        private EdiMessageParser Parser;
        /// <summary>
        /// When true, running out of lines or hitting a group trailer inside an open transaction
        /// throws; the HL7 reader turns this off.
        /// </summary>
        protected bool ValidateCompleteTransaction = true;

        /// <summary>
        /// Error records collected from the parser, one per failing message, and returned alongside
        /// the interchange.
        /// </summary>
        private List<RecordObject> Errors = new List<RecordObject>();


        /// <summary>
        /// With previewing on and a nonzero PreviewCount, ReadNextMessage stops after that many
        /// messages. For example, with PreviewCount 2 the counter goes 0→1 and 1→2 on the first two
        /// calls, and the third call sees 2 &gt;= 2, sets IsEof and returns null.
        /// </summary>
        public bool IsPreviewing { get; set; }
        public int PreviewCount { get; set; }

        internal IEdiDialectProvider Provider => Options.DialectProvider;

        /// <summary>
        /// Set when the line reader runs dry in ReadMessageSegments or the preview limit is hit;
        /// ReadInterchange and ReadUntil then return null at once.
        /// </summary>
        public bool IsEof { get; private set; }

        /// <summary>
        /// Separators are detected from the path before the stream is opened. They replace
        /// Options.Separators only when the partner says to use the file's separators and detection
        /// found some. The DelimitedLineReader is built last so it is created from the possibly
        /// updated options.
        /// </summary>
        protected override void OnInitialize()
        {
            if (Reader == null)
            {
                var enc = System.Text.Encoding.GetEncoding(Options.EncodingName);

                var ctx = Context?.DocumentContext;
                _separators = Provider.GetSeparators(FilePath, enc, ctx);

                if (Options.Partner.DialectSetting.UseSeparatorsInFile && !string.IsNullOrEmpty(_separators)) 
                    Options.Separators = _separators;

                var fs = CPFileStream.CreateRead(FilePath, ctx);
                Reader = new FileStreamReader(fs, enc);

                OwnsReader = true;
            }
            LineReader = new DelimitedLineReader(Reader, Options);
        }

        /// <summary>
        /// Closes only what this reader created. Clearing OwnsParser lets CreateParserProcessor
        /// build a fresh parser if reading resumes.
        /// </summary>
        protected override void OnClose()
        {
            if (OwnsReader) Reader?.Close();
            if (OwnsParser)
            {
                Parser?.Close();
                OwnsParser = false;
            }
            base.OnClose();
        }

        /// <summary>
        /// Returns the bare interchange unless full parsing is on, an interchange was read and
        /// error collection is enabled. In that case it wraps the interchange and the shared Errors
        /// list in one record whose layout comes from the interchange's meta.
        /// </summary>
        public RecordObject ReadInterchangeAndErrors()
        {
            var interchange = ReadInterchange();

            return !Options.IsParseFully || interchange == null || !ItemData.ShowErrorCollection ? 
                interchange : new EdiSourceFileInterchangeAndErrors(new EdiFileWithErrorMeta((Selmerel.Edi.EdiFileMeta)interchange.Meta), interchange, Errors);
        }

        /// <summary>
        /// A header is recognised only by a first value of "ISA" or "UNA:". ReadUntil then skips
        /// forward to the provider's interchange start segment, discarding any lines before it.
        /// Otherwise nothing is consumed and the interchange gets a null header.
        /// </summary>
        public virtual EdiInterchange ReadInterchange()
        {
            if (IsEof) return null;
       
            var segment = Peek();
            if (segment == null) return null;

            if (segment.Values[0] == "ISA" || segment.Values[0] == "UNA:")
            {
                segment = ReadInterchangeLine();
                InterchangeControlNumber = Provider.GetInterchangeControlNumber(segment.Values, EdiFile.StartInterchange);
            }
            else
            {
                segment = null;
            }

            var interchange = new EdiInterchange(EdiFile, segment, this);

            var trailer = Peek();
            // Only a trailer that immediately follows the header is consumed here; any other line
            // is left for group and message reading.
            if (trailer?.FirstField == Provider.EndInterchange)
            {
                var endLine = LineReader.ReadDelimitedLine();
                interchange.SetTrailerSegment(endLine);
            }
            return interchange;
        }

        public virtual DelimitedLine ReadInterchangeLine()
        {
            return ReadUntil(Provider.StartInterchange);
        }

        /// <summary>
        /// A TA1 line in front yields a headerless group so the TA1 is later read as its own
        /// message. An interchange trailer means no more groups. Otherwise lines are skipped up to
        /// the next group header, and null is returned if there is none. The first child of the
        /// file layout serves as the group layout.
        /// </summary>
        internal virtual EdiFunctionGroup ReadNextFunctionalGroup()
        {
            var line = LineReader.Peek();
          
            if (line?.FirstField == "TA1")
            {
                line = null;
            }
            else if (line?.FirstField == Provider.EndInterchange)
            {
                return null;
            }
            else
            {
                line = ReadFunctionalGroupLine();
                if (line == null) return null;

                FunctionalGroupControlNumber = Provider.GetFunctionalGroupControlNumber(line.Values, EdiFile.StartFunctionalGroup);
            }

            var functionalGroup = new EdiFunctionGroup(EdiFile.GetChildAt(0) as EdiGroup, line, this);
            // As with the interchange, only a trailer directly after the header is consumed here.
            var trailer = LineReader.Peek();
            if (trailer?.FirstField == Provider.EndFunctionGroup)
            {
                var endLine = ReadEndFunctionalGroupLine();
                functionalGroup.SetTrailerSegment(endLine);
            }
            return functionalGroup;
        }

        public virtual DelimitedLine ReadFunctionalGroupLine()
        {
            return ReadUntil(Provider.StartFunctionGroup);
        }

        public virtual DelimitedLine ReadTransactionHeaderLine()
        {
            return ReadUntil(Provider.StartTransaction);
        }


        public virtual DelimitedLine ReadEndFunctionalGroupLine()
        {
            return ReadUntil(Provider.EndFunctionGroup);
        }
        

        /// <summary>
        /// The preview check comes first so that a limit reached stops reading before any line is
        /// consumed.
        /// </summary>
        public RecordObject ReadNextMessage()
        {
            if (IsPreviewing && PreviewCount != 0 && RecordsRead++ >= PreviewCount)
            {
                IsEof = true;
                return null;
            }

            var segments = ReadMessageSegments(out var messageId);

            // An empty list means end of data or a trailer was reached, and no record is built.
            if (segments.Count == 0) return null;
            
            var stringBuilder = new StringBuilder();
            foreach (var segment in segments)
            {
                stringBuilder.Append(segment.RecordText);
            }
            var text = stringBuilder.ToString();

            // Slots: 0 interchange control number, 1 group control number, 2 transaction control
            // number from the first segment, 3 message id, 4 the concatenated raw segment text, 5
            // the detected separators.
            var obj = new RecordObject(EdiFile.TransactionSegment);
            obj.SetValue(0, InterchangeControlNumber);
            obj.SetValue(1, FunctionalGroupControlNumber);
            obj.SetValue(2, Provider.GetTransactionSetControlNumber(segments[0].Values, EdiFile.TransactionSegment));
            obj.SetValue(3, messageId);
            obj.SetValue(4, text);
            obj.SetValue(5, _separators);

            obj = ParseMessageIfRequired(obj);

            return obj;
        }


        /// <summary>
        /// The parser is created once, on the first message that needs it, and then reused for the
        /// rest.
        /// </summary>
        private RecordObject ParseMessageIfRequired(RecordObject obj)
        {
            if (!Options.IsParseFully)
                return obj;

            CreateParserProcessor();
            return GetParsedMessageAndErrors(obj);
        }

        /// <summary>
        /// The parser result is read as a container: Referenced[0] holds the parsed message and
        /// Referenced[1] its error record.
        /// </summary>
        private RecordObject GetParsedMessageAndErrors(RecordObject obj)
        {
            var parsedEdiMessageAndErrors = (RecordObject)Parser.Process(obj);
            AddErrors(parsedEdiMessageAndErrors);

            return GetParsedMessage(parsedEdiMessageAndErrors);
        }

        private RecordObject GetParsedMessage(RecordObject recordObject) => (RecordObject)recordObject.Referenced[0];

        private void AddErrors(RecordObject recordObject)
        {
            // Records errors only when the parser collects them and this message has errors; the
            // parsed message also gets an error-level note so the failure shows on the message
            // itself.
            if (!Parser.ShowErrorCollection || !recordObject.HasErrors) return;
            Errors.Add((RecordObject)recordObject.Referenced[1]);

            ((RecordObject)recordObject.Referenced[0]).Messages.Add(
                Localizable.Messages.EDITransactionHasErrors.Text, LogMessageType.Error);
        }


        /// <summary>
        /// OwnsParser doubles as the "already created" flag. Context must be a
        /// DataflowRuntimeContext, because it is cast directly.
        /// </summary>
        private void CreateParserProcessor()
        {
            if (OwnsParser) return;
            
            var parserItemData = CreateParserItemData();
            Parser = parserItemData.CreateProcessor((DataflowRuntimeContext)Context) as EdiMessageParser;

            Parser.Initialize();
            OwnsParser = true;
        }

        private DataflowItemDataEdiParser CreateParserItemData()
        {
            var parserItemData = new DataflowItemDataEdiParser { Options = ItemData.Options, ShowErrorCollection = ItemData.ShowErrorCollection};
            // MessageVersion is copied from Version before the outbound meta is rebuilt, so the
            // rebuild sees it.
            parserItemData.Options.MessageVersion = parserItemData.Options.Version;

            parserItemData.RebuildOutboundRawMeta();

            return parserItemData;
        }

        /// <summary>
        /// Reads the same segments as ReadNextMessage but skips the preview count and parsing,
        /// returning only the text plus id and control number, or null when no segments remain.
        /// </summary>
        public string ReadMessageText(out string messageId, out string txnControlNum)
        {
            txnControlNum = null;
            var segments = ReadMessageSegments(out messageId);
            if (segments == null || segments.Count == 0) return null;

            txnControlNum = Provider.GetTransactionSetControlNumber(segments[0].Values, EdiFile.TransactionSegment);

            var stringBuilder = new StringBuilder();
            foreach (var segment in segments)
            {
                stringBuilder.Append(segment.RecordText);
            }
            var text = stringBuilder.ToString();
            return text;
        }

        public DelimitedLine Peek() => LineReader.Peek();

        public DelimitedLine Read() => LineReader.ReadDelimitedLine();

        /// <summary>
        /// Consumes and discards lines until one whose first field matches, then returns that line.
        /// The skipped lines are lost, and running out returns null without setting IsEof.
        /// </summary>
        public DelimitedLine ReadUntil(string segmentName)
        {
            if (IsEof) return null;

            DelimitedLine delimitedLine;
            while ((delimitedLine = LineReader.ReadDelimitedLine()) != null)
            {
                if (delimitedLine.Values.Count > 0 &&  delimitedLine.FirstField == segmentName) return delimitedLine;
            }
            return null;
        }

        /// <summary>
        /// Lines before a transaction header are skipped, and a header with only one value is
        /// skipped too, since the id comes from later values. A group trailer, or an interchange
        /// trailer under X12, is pushed back and stops reading. A TA1 outside a message is returned
        /// alone. Inside a message each line is kept until the transaction trailer.
        /// </summary>
        public List<DelimitedLine> ReadMessageSegments(out string messageId)
        {
            var segments    = new List<DelimitedLine>();
            var isMessageOn = false;
            messageId       = null;
            DelimitedLine delimitedLine;
            while (true)
            {
                delimitedLine = LineReader.ReadDelimitedLine();

                if (delimitedLine == null)
                {
                    IsEof = true;
                    break;
                }

                if (delimitedLine.Values.Count == 0) continue;
                // This check runs before the open-message branch, so a trailer that appears inside
                // a transaction leaves isMessageOn true and triggers the incomplete-transaction
                // check after the loop.
                if (delimitedLine.FirstField == Options.DialectProvider.EndFunctionGroup || (Options.DialectProvider is X12DialectProvider && delimitedLine.FirstField == Options.DialectProvider.EndInterchange))
                {
                    LineReader.UnreadDelimitedLine(delimitedLine);
                    RecordsRead--;
                    break;
                }
                // A TA1 line outside an open message is returned on its own as a message.
                if (!isMessageOn && delimitedLine.FirstField == "TA1")
                {
                    segments.Add(delimitedLine);
                    messageId = ReadMessageId(delimitedLine);
                    break;
                }
                if (!isMessageOn)
                {
                    if (delimitedLine.FirstField != Options.DialectProvider.StartTransaction)
                        continue;
                    if (delimitedLine.Values.Count > 1)
                    {
                        isMessageOn = true;
                        messageId = ReadMessageId(delimitedLine);
                        segments.Add(delimitedLine);
                    }
                    continue;
                }

                segments.Add(delimitedLine);

                if (delimitedLine.Values[0] == Options.DialectProvider.EndTransaction)
                {
                    isMessageOn = false;
                    break;
                }

                // Only a new transaction header, or a non-X12 interchange trailer, reaches here.
                // The line is pushed back and removed, and the message is returned without its
                // trailer and without an exception.
                if (delimitedLine.FirstField == Options.DialectProvider.StartTransaction ||
                    delimitedLine.FirstField == Options.DialectProvider.EndFunctionGroup ||
                    delimitedLine.FirstField == Options.DialectProvider.EndInterchange)
                {
                    LineReader.UnreadDelimitedLine(delimitedLine);
                    segments.RemoveAt(segments.Count - 1);
                    isMessageOn = false;
                    break;
                }
            }

            // Thrown when lines ran out, or a trailer interrupted, while a transaction was still
            // open.
            if (isMessageOn && ValidateCompleteTransaction)
            {
                throw new TransferException(Localizable.Messages.UnexpectedEndOfFileInTheMiddleOfTransaction.Text, null);
            }

            return segments;
        }

        /// <summary>
        /// Loads the message catalogue for the partner's dialect and the given version, using an
        /// empty repository path when none is set. It returns the id with "_HIPAA" appended when
        /// the catalogue lists that form, for example "837" becomes "837_HIPAA". A new persister is
        /// built on each call.
        /// </summary>
        public string ReadMessageIdWithHipaa(DelimitedLine delimitedLine, string version)
        {
            var messageId = delimitedLine.Values[1];
            var customRepositoryPath = Options.Partner.CustomRepositoryPath ?? "";
            var persister = new EdiPersister(Options.Partner.EdiDialectType.ToString(), version, customRepositoryPath);
            var idCollection = persister.GetMessageInfos().ToList();
            foreach (var id in idCollection)
            {
                if (id.ID == messageId + "_HIPAA")
                {
                    return messageId + "_HIPAA";
                }
            }
            return messageId;
        }

        public virtual string ReadMessageId(DelimitedLine delimitedLine)
        {
            if (delimitedLine.FirstField == "TA1")
            {
                return "TA1";
            }
            // The version comes from Options.Version when the partner profile is used, otherwise
            // from the document options.
            var messageVersion = Options.DocumentOptions.UsePartnerProfile ? Options.Version : Options.DocumentOptions.MessageVersion;
            return ReadMessageIdWithHipaa(delimitedLine, messageVersion);
        }

        /// <summary>
        /// Takes the fourth value, trims leading zeros and drops a trailing "A1": "004010X098A1"
        /// becomes "4010X098A1" and then "4010X098". Returns null when there are fewer than four
        /// values.
        /// </summary>
        public virtual string ReadMessageVersion(DelimitedLine delimitedLine)
        {
            if (delimitedLine.Values.Count < 4)
                return null;
            var result = delimitedLine.Values[3].TrimStart('0');
            if (result.EndsWith("A1"))
            {
                result = result.Substring(0, result.Length - 2);
            }
            return result;
        }
    }
}
