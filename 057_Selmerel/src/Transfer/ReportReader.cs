/*
 * Builds one output record at a time from a report layout and the lines of a report file. Each
 * line is matched against the layouts. Header, footer and other append regions are remembered and
 * attached to later records, and child regions are hung under the nearest ancestor that declares
 * them. A second data-region match ends the current record and is saved to seed the next one.
 * Records still missing an append slot wait in a queue until an append-preceding region fills
 * them. Multi-column data regions are read from a second file reader whose current page is split
 * into columns and kept in step with the main reader. Open must run before any read, since it
 * creates the queue and the readers.
 */
using Selmerel.DataProvider.ReportFile;
using Selmerel.Transfer.Dataflow;
using Selmerel.Core;
using Selmerel.Localization;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selmerel.Transfer
{
    [UsedImplicitly]
    internal class ReportReader : BaseReader
    {
        /// <summary>
        /// These are root referenced slots that must all be filled, together with the data slot,
        /// before RecordComplete accepts a record.
        /// </summary>
        private int[] AppendIndices;
        private ReportLayout[] AppendLayouts;
        /// <summary>
        /// Holds the latest record read for each non-data region, indexed by its slot in the root
        /// layout; a later match of the same region replaces the entry.
        /// </summary>
        private RecordObject[] Appends;
        private string FilePath;
        private IReportReader FileReader;
        /// <summary>
        /// Slot of the data layout in the root record, or -1 when the report has no data layout.
        /// </summary>
        private int DataIndex = -1;
        /// <summary>
        /// Counts the lines still left inside the open container layout: -1 means no container is
        /// open, and 0 means its lines are used up.
        /// </summary>
        private int _ContainerCursor = -1;
        /// <summary>
        /// Set once the main reader reaches a page break or the file end in multi-column mode; it
        /// is cleared when the next page is split.
        /// </summary>
        private bool _fileReaderExhausted;
        /// <summary>
        /// A second reader created over FilePath that reads a page ahead to feed the column
        /// splitter without moving FileReader.
        /// </summary>
        private IReportReader MultiColumnFileReader;
        private ReportArrayReader MultiColumnDataReader;
        /// <summary>
        /// Holds records waiting to be handed out. Incomplete ones wait here for an
        /// append-preceding region, and ReadFromFile drains this queue first.
        /// </summary>
        private Queue<RecordObject> StoredRecords;
        /// <summary>
        /// Holds data-region records that started a new record while the current one already had
        /// data; the next record created takes one as its data.
        /// </summary>
        private readonly Queue<RecordObject> SavedDataRecords = new Queue<RecordObject>();
        private UdDocument Report { get; set; }

        private ReportExpressionProcessor ExpressionsProcessor;

        public ReportReader(Dataflow.DataflowItemDataUd reportMining, string dataFilePath, IFlowRuntimeContext context)
        {
            Context = context;
            Report = reportMining.LoadReport(context);
            // Parameters in the file path are resolved against the context when there is one.
            Init(context?.ResolveParameters(dataFilePath) ?? dataFilePath);
        }

        public ReportReader(UdDocument report, IReportReader reader, IFlowRuntimeContext context)
        {
            Context = context;
            Report = report;
            FileReader = reader;
            Init(report.SampleFilePath.UncPath);
        }

        private void Init(string dataFilePath)
        {
            ExpressionsProcessor = new ReportExpressionProcessor(Report.ReportLayout, FileReader, dataFilePath);

            FilePath = dataFilePath ?? string.Empty;

            DataIndex = Report.DataLayout == null ? -1 : Report.ReportLayout.GetReferencedIndex(Report.DataLayout.Name);

            AppendLayouts = Report.GetAppendLayouts();
            Appends = new RecordObject[AppendLayouts.Length];

            AppendIndices = Report.GetAppendIndices();
        }

        protected override RecordObject ReadNextRecord()
        {
            var record = ReadFromFile();

            if (record == null)
            {
                return null;
            }

            CompositeTypeProcessor.ParseComposites(record, true);
            ExpressionsProcessor.Process(record);

            return record;
        }

        private RecordObject ReadFromFile()
        {
            // Records queued by an earlier call go out first, in the order they were queued.
            if (StoredRecords.Count > 0)
            {
                var result = StoredRecords.Dequeue();

                return result;
            }

            using (new LocaleState(Report))
            {
                RecordObject result;
                // Incomplete records are not returned from this loop; the read helpers have
                // already queued them, and they come back from StoredRecords later.
                do
                {
                    result = Report.DataLayout.IsMultiColumnRegion ? ReadMultiColumnRecordFromFile() : ReadRecordFromFile();
                }
                while (result != null && !RecordComplete(result));

                // At the file end, queued records are returned even if they still miss an append.
                if (result == null && StoredRecords.Count > 0)
                {
                    var resultFromStorage = StoredRecords.Dequeue();
                    return resultFromStorage;
                }

                return result;
            }

        }

        /// <summary>
        /// Returns the new root record. current receives the saved data record when one was
        /// waiting, or else the root, and it is where the following child regions get attached.
        /// </summary>
        private RecordObject CreateRecordWithSavedData(out RecordObject current)
        {
            var newRecord = CreateObject();
            current = newRecord;

            current = RetrieveSavedDataObject(current);
            return newRecord;
        }
        
        private RecordObject ReadRecordFromFile()
        {
            var newRecord = CreateRecordWithSavedData(out var current);

            while (true)
            {
                var reader = FileReader;

                var fileLine = reader.PeekLine(0);
                if (fileLine == null)
                {
                    // Nothing matched the data layout since this record was created, so there is
                    // no record to return.
                    if (newRecord.IsReferencedNull(DataIndex))
                        return null;
                    // An incomplete record is kept in storage, so it is still handed out after
                    // the read loop skips it.
                    if (!RecordComplete(newRecord)) StoredRecords.Enqueue(newRecord);
                    return newRecord;
                }

                var layout = GetLayout(current, reader: reader);

                if (layout == null || IgnoreContainedLayout(layout, (ReportLayout)current?.Meta))
                {
                    // advance the file reader to the next line if the read is not successful
                    // advancing of the file reader in all other cases is handled
                    // within the sub-functions
                    reader.ReadLine();
                    // Each skipped line inside an open container uses up one of its lines; a
                    // cursor of -1 is left as it is.
                    if(_ContainerCursor > 0)
                        _ContainerCursor--;
                    continue;
                }

                var layoutRecord = ReadData(layout);
                var result = ProcessLayoutRecord(newRecord, ref current, layout, layoutRecord);

                if (result != null)
                    return result;
            }
        }

        /// <summary>
        /// Returns a record to hand out, or null to keep reading; current moves down to the latest
        /// attached region.
        /// </summary>
        private RecordObject ProcessLayoutRecord(RecordObject newRecord, ref RecordObject current, ReportLayout layout, RecordObject layoutRecord)
        {
            if (layout == null)
                return null;

            // An append-preceding region arrives after the records it belongs to, so it fills
            // every queued record still lacking it.
            if (layout.RegionType == RegionType.AppendPreceding)
            {
                ApplyAppendData(newRecord, layout, layoutRecord);

                if (RecordComplete(newRecord))
                {
                    // The queue is first-in, first-out: the oldest waiting record is returned and
                    // newRecord waits behind it, which keeps the output in file order.
                    StoredRecords.Enqueue(newRecord);
                    return StoredRecords.Dequeue();
                }
                return null;
            }

            // Headers, footers and appends go into Appends and are attached to records created
            // later.
            if (layout.RegionType != RegionType.Data)
            {
                ProcessNonDataRecord(layoutRecord);
                return null;
            }

            if (layout == Report.DataLayout)
            {
                // The first data match fills the record's data slot, along with the stored
                // headers, footers and appends.
                if (newRecord.IsReferencedNull(DataIndex))
                {
                    current = AssignDataLayoutObject(newRecord, layoutRecord);
                }
                else
                {
                    // A second data match ends this record, and the new data record seeds the next
                    // one through RetrieveSavedDataObject. A record still lacking an append is
                    // both queued and returned, so ReadFromFile's loop skips it and takes it from
                    // the queue later.
                    SavedDataRecords.Enqueue(layoutRecord);
                    if(!RecordComplete(newRecord)) StoredRecords.Enqueue(newRecord);
                    return newRecord;
                }
                return null;
            }

            // A region that no ancestor of current declares is dropped.
            if (!AddToParent(current, layoutRecord))
            {
                return null;
            }

            // While a container still has lines, current stays on the container, so its other
            // referenced regions attach to it too.
            if (((ReportLayout)current.Meta).IsContainer && _ContainerCursor > 0)
            {
                return null;
            }

            current = layoutRecord;
            // Moving to a non-container region closes any container that was open.
            if (!layout.IsContainer)
                _ContainerCursor = -1;

            return null;
        }

        private RecordObject ReadMultiColumnRecordFromFile()
        {
            var newRecord = CreateRecordWithSavedData(out var current);

            while (true)
            {
                EnsureMultiColumnReaderReady();

                var fileLine = FileReader.PeekLine(0);
                var multiColumnLine = MultiColumnDataReader.PeekLine(0);

                // A page break on the main reader stops layout matching there until the next
                // page's columns are built; the column stream alone decides when the record ends.
                if (IsEndOfPageOrFile(fileLine))
                    _fileReaderExhausted = true;

                if (multiColumnLine == null)
                {
                    // The column stream drives the loop; its end ends the record even if the plain
                    // reader still has lines. An incomplete record is kept in storage, so it is
                    // still handed out after the read loop skips it.
                    if (newRecord.IsReferencedNull(DataIndex))
                        return null;
                    if (!RecordComplete(newRecord)) StoredRecords.Enqueue(newRecord);
                    return newRecord;
                }

                var fileLayout = _fileReaderExhausted ? null : GetLayout(current, reader: FileReader);
                var multiColumnLayout = GetLayout(current, reader: MultiColumnDataReader);

                var layout = SelectLayout(fileLayout, multiColumnLayout);

                if (layout == null || IgnoreContainedLayout(layout, (ReportLayout)current?.Meta))
                {
                    // On a skip both readers move one line, but the main reader stays put once it
                    // is exhausted.
                    if (!_fileReaderExhausted)
                        FileReader.ReadLine();

                    MultiColumnDataReader.ReadLine();
                    if (_ContainerCursor > 0) _ContainerCursor--;
                    continue;
                }

                var layoutRecord = ReadLayoutRecord(layout);

                var result = ProcessLayoutRecord(newRecord, ref current, layout, layoutRecord);

                if (result != null)
                    return result;
            }
        }

        private void EnsureMultiColumnReaderReady()
        {
            if (!Report.DataLayout.IsMultiColumnRegion)
                return;

            if (MultiColumnDataReader == null || MultiColumnDataReader.Exausted)
            {
                // A new page is split only after the previous one is used up, and true collects
                // lines up to the next page break.
                CreateNewReportArrayReaderForMultiColumn(Report.DataLayout, true);
                _fileReaderExhausted = false;
            }
        }

        private bool IsEndOfPageOrFile(ReportLine line)
        {
            return line == null || line.IsPageBreak;
        }

        private ReportLayout SelectLayout(ReportLayout fileLayout, ReportLayout multiColumnLayout)
        {
            // If any reader matched a _region_ (not just a leaf layout), prefer it — a region is higher level
            if (fileLayout?.IsMultiColumnRegion == true || fileLayout?.IsInMultiColumnRegion == true)
                return multiColumnLayout;

            // The first test returns the column match even when it is null, so a region-related
            // match on the main reader alone leads to a skipped line; a plain main-reader match is
            // used only when neither match is region-related.
            if (multiColumnLayout?.IsMultiColumnRegion == true || multiColumnLayout?.IsInMultiColumnRegion == true)
                return multiColumnLayout;

            return fileLayout;
        }

        private RecordObject ReadLayoutRecord(ReportLayout layout)
        {
            // Data regions are read from the column stream and the main reader is then moved
            // forward by the same distance. Other regions are read from the main reader, and the
            // column reader's index is set to its position.
            if (Report.DataLayout.IsMultiColumnRegion && layout.RegionType == RegionType.Data)
            {
                var multiColRecord = ReadData(layout, MultiColumnDataReader);

                if (!_fileReaderExhausted)
                    SyncFileReaderToMultiColumn();

                return multiColRecord;
            }

            var regularRecord = ReadData(layout, FileReader);
            MultiColumnDataReader.CurrentPosition = FileReader.CurrentPosition;
            return regularRecord;
        }

        private void SyncFileReaderToMultiColumn()
        {
            // A zero or negative difference skips nothing. With the column reader at 6 and the
            // main reader at 2, up to four lines are read, stopping after a page-break line or at
            // the file end.
            var linesToSkip = MultiColumnDataReader.CurrentPosition - FileReader.CurrentPosition;

            for (int i = 0; i < linesToSkip; i++)
            {
                var line = FileReader.ReadLine();
                if (line == null || line.IsPageBreak)
                    break;
            }
        }

        private RecordObject AssignDataLayoutObject(RecordObject newRecord, RecordObject layoutRecord)
        {
            newRecord.SetReferenced(layoutRecord, DataIndex);

            // Appends are set again here, so ones read since the record was created are included.
            AddHeaderAndFooter(newRecord);
            AddAppends(newRecord);
            var current = layoutRecord;
            return current;
        }

        private void ApplyAppendData(RecordObject newRecord, ReportLayout layout, RecordObject layoutRecord)
        {
            // Find index of the current appended layout in the root data object
            var index = layout.Parent.GetReferencedIndex(layout.Name);

            // Assign value for the appended data to any records that have not received one yet
            foreach (var record in StoredRecords.Where(record => record.IsReferencedNull(index)))
            {
                record.SetReferenced(layoutRecord, index);
            }

            // If the new record has not received the value of the appended data yet assign value to it
            if (newRecord.IsReferencedNull(index))
            {
                newRecord.SetReferenced(layoutRecord, index);
            }
        }

        /// <summary>
        /// Saved data goes into the new root's data slot with the stored headers and footers, and
        /// it becomes current so child regions attach under it.
        /// </summary>
        private RecordObject RetrieveSavedDataObject(RecordObject current)
        {
            if (SavedDataRecords.Count == 0)
            {
                return current;
            }

            var dataRecord = SavedDataRecords.Dequeue();
            current.SetReferenced(dataRecord, DataIndex);
            AddHeaderAndFooter(current);
            current = dataRecord;
            return current;
        }

        private bool IgnoreContainedLayout(ReportLayout layout, ReportLayout current)
        {
            // The && operators bind tighter than ||. A layout is ignored when its parent is a
            // container other than current, or when its parent is a container whose lines are used
            // up (cursor 0).
            return layout.Parent != null && current != null && ((ReportLayout)layout.Parent).IsContainer && layout.Parent != current || ((ReportLayout)layout.Parent).IsContainer && _ContainerCursor == 0;
        }

        private bool RecordComplete(RecordObject record)
        {
            return !AppendIndices.Any(record.IsReferencedNull) && !record.IsReferencedNull(DataIndex);
        }

        private void CreateNewReportArrayReaderForMultiColumn(ReportLayout layout, bool readTillPageBreak)
        {
            // With readTillPageBreak, a null layout asks CollectMultiColumnLines for a whole page;
            // otherwise only blocks matching layout are taken.
            var lines = CollectMultiColumnLines(readTillPageBreak ? null : layout);
            MultiColumnDataReader = new ReportArrayReader(lines, 0, layout.RegionColumnStarts);
        }

        private IEnumerable<ReportLine> CollectMultiColumnLines(ReportLayout layout)
        {
            var lines = new List<ReportLine>();

            if (MultiColumnFileReader == null)
                return Array.Empty<ReportLine>();

            if (layout == null)
            {
                ReportLine line;
                do
                {
                    line = MultiColumnFileReader.ReadLine();
                    if (line == null)
                        break;

                    if (!line.IsPageBreak)
                        lines.Add(line);
                } while (!line.IsPageBreak);

                return lines;
            }

            ReportLayout matchingLayout;

            // Each pass reads layout's line count before it checks the match, so the block after
            // the last matching one is also taken; a null match stops at once.
            do
            {
                matchingLayout = GetLayout(null, reader: MultiColumnFileReader);

                if (matchingLayout == null)
                    break;

                var range = layout.GetRanges(MultiColumnFileReader, Report, false);

                for (var i = 0; i < range.LineCount; i++)
                {
                    var line = MultiColumnFileReader.ReadLine();
                    lines.Add(line);
                }
            } while (matchingLayout == layout);

            return lines;
        }

        private void ProcessNonDataRecord(RecordObject layoutRecord)
        {
            // If the file layout is not data and is still readable (appended at beginning of file for example)
            // actually append it to the list of layouts to be appended to the record
            var appendIndex = Report.ReportLayout.GetReferencedIndex(layoutRecord.Meta.Name);

            Appends[appendIndex] = layoutRecord;
        }

        private RecordObject CreateObject()
        {
            // The root record comes from the context's cache call, and the non-header appends
            // stored so far are set on it at once.
            var newRecord = Context?.GetFromCacheOrCreate(Report.ReportLayout.Meta);

            AddAppends(newRecord);

            return newRecord;
        }

        /// <summary>
        /// Headers and footers are attached only when a record gets its data, while other appends
        /// are also attached at creation; both go through the context's cache call for each stored
        /// record.
        /// </summary>
        private void AddHeaderAndFooter(RecordObject obj)
        {
            // Add headers and footers that have been read previously
            for (var i = 0; i < Appends.Length; i++)
            {
                if (Appends[i] != null && AppendLayouts[i].IsHeaderOrFooter)
                {
                    obj.SetReferenced(Context?.GetFromCacheOrCreate(Appends[i]), i);
                }
            }
        }

        private void AddAppends(RecordObject obj)
        {
            // Add appends that have been read previously
            for (var i = 0; i < Appends.Length; i++)
            {
                if (Appends[i] != null && !AppendLayouts[i].IsHeaderOrFooter)
                {
                    obj.SetReferenced(Context?.GetFromCacheOrCreate(Appends[i]), i);
                }
            }
        }

        /// <summary>
        /// Searches the ancestor's list children first (adding to the list), then its single
        /// referenced slots (setting the slot), then climbs Parent; returns false when it passes
        /// the root without a match.
        /// </summary>
        private bool AddToParent(RecordObject ancestor, RecordObject obj)
        {
            var meta = ancestor.Meta;
            for (var i = 0; i < meta.Children.Count; i++)
            {
                if (obj.Meta == meta.Children[i])
                {
                    ancestor.Children[i].Add(obj);
                    obj.Parent = ancestor;
                    return true;
                }
            }

            for (var i = 0; i < meta.Referenced.Count; i++)
            {
                if (obj.Meta == meta.Referenced[i])
                {
                    ancestor.SetReferenced(obj, i);
                    obj.Parent = ancestor;
                    return true;
                }
            }

            return ancestor.Parent != null && AddToParent((RecordObject)ancestor.Parent, obj);
        }

        private RecordObject ReadData(ReportLayout layout, IReportReader reader = null)
        {
            var readerToUse = reader ?? FileReader;

            // Ranges start at the reader's current line, and an empty range yields null.
            var range = layout.GetRanges(readerToUse, Report, true);

            if (range.IsEmpty)
                return null;

            var data = layout.GetData(readerToUse, range);
            ConvertObject(data);

            // Plain regions move the reader past their lines. A container sets the cursor to its
            // line count instead, and regions inside a container or overlapping ones leave the
            // position alone; their lines are used up one at a time by the skip paths.
            if (!layout.IsOverlappedContainer &&
                !layout.IsContainer &&
                !((ReportLayout)layout.Parent).IsContainer)
                readerToUse.CurrentPosition += range.LineCount;
            else if(layout.IsContainer)
                _ContainerCursor = range.LineCount;

            return data;
        }

        private ReportLayout GetLayout(RecordObject current, int applyToIndex = -1, IReportReader reader = null)
        {
            if (reader == null)
                reader = FileReader;

            if (current == null)
            {
                return Report.FindMatchingLayout(reader, -1);
            }

            var currentLayout = (ReportLayout)current.Meta;
            // In an open container, only referenced regions not yet filled and no taller than the
            // remaining lines qualify, the first in declaration order winning. If none qualifies,
            // the line is skipped.
            if (currentLayout.IsContainer && _ContainerCursor > 0)
            {
                for (int i = 0; i < currentLayout.Referenced.Count; i++)
                {
                    var matchingLayout = ((ReportLayout)currentLayout.Referenced[i])
                        .FindMatchingLayout(reader, applyToIndex);

                    if (matchingLayout != null && current.IsReferencedNull(i) && matchingLayout.LineCount <= _ContainerCursor)
                        return matchingLayout;
                }

                return null;
            }

            // Outside containers the whole report is searched; an overlapped container limits the
            // search to its own descendants.
            if (!currentLayout.IsOverlappedContainer)
            {
                return Report.FindMatchingLayout(reader, applyToIndex);
            }

            return currentLayout.FindMatchInDescendents(reader, applyToIndex);
        }

        public override void Open()
        {
            // The queue exists only after Open, so reads must come after it.
            StoredRecords = new Queue<RecordObject>();
            Report.ReportLayout.BuildFieldListByPosition();

            ExpressionsProcessor.Initialize();

            // A reader passed to the constructor is used as it is; otherwise one is created over
            // FilePath.
            if (FileReader == null)
            {
                FileReader = CreateFileReader();
            }

            FileReader.UnhandledException += FileReader_UnhandledException;

            FileReader.Initialize();

            if (Report.DataLayout.IsMultiColumnRegion)
            {
                InitializeMultiColumnFileReader();
            }
        }

        private void InitializeMultiColumnFileReader()
        {
            if (MultiColumnFileReader == null)
            {
                MultiColumnFileReader = CreateFileReader();
            }
            MultiColumnFileReader.UnhandledException += FileReader_UnhandledException;
            MultiColumnFileReader.Initialize();
        }

        private IReportReader CreateFileReader()
        {
            var ocrOptions = Report.Options.PdfOptions.OcrOptions;
            // Removing the handler before adding it keeps a single subscription when this runs
            // twice, once for each reader.
            ocrOptions.OcrManager.OcrProgress -= OcrManager_OcrProgress;
            ocrOptions.OcrManager.OcrProgress += OcrManager_OcrProgress;
            Report.Options.PdfOptions.IsRunningOnServer = true;
            Report.Options.PdfOptions.DeleteTempFile = true;
            ReportFileReader.OriginalFilePath = FilePath;

            return ReportFileReader.Create(FilePath, Report, Context);
        }

        private void OcrManager_OcrProgress(object sender, ProgressPopUpArgs e)
        {
            // Any reported OCR error is traced and then ends the transfer with a
            // TransferException; otherwise the progress message is only traced.
            if (!string.IsNullOrEmpty(e.Exceptions))
            {
                var ex = string.Format(Localizable.Messages.ErrorsFoundWhenRunningOCROnPDFFileP0_P1.Text, Report.SampleFilePath.Path, e.Exceptions);

                TraceWriter.WriteActionTrace(TraceEvent.ReportReader_OcrProgress_ErrorsFoundWhenRunningOCROnPDFFile, ex);
                throw new TransferException(ex);
            }

            TraceWriter.Write(new TraceItem { Message = e.Message });
        }

        private void FileReader_UnhandledException(object sender, UnhandledErrorEventArgs e)
        {
            RaiseUnhandledException(e.ErrorInfo);
        }

        protected override void Dispose(bool disposing)
        {
            // Both readers and the expressions processor are released here, and base cleanup runs
            // either way.
            if (disposing)
            {
                ExpressionsProcessor?.Dispose();
                FileReader?.Dispose();
                MultiColumnFileReader?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void OnTerminate()
        {
            ExpressionsProcessor?.Terminate();
            FileReader?.Terminate();
            MultiColumnFileReader?.Terminate();

            base.OnTerminate();
        }

        protected override void OnClose()
        {
            ExpressionsProcessor?.Close();
            FileReader?.Close();
            MultiColumnFileReader?.Close();
        }
    }
}
