/*
 * Reads the rows of one Excel worksheet as records. Open loads the workbook from a read-only
 * stream and picks the named sheet or the first one. It then fixes the start cell and the column
 * count, in that order, because the count is measured from the start cell. ReadRecord takes rows
 * from the start row onward, offset by the record counter, which also advances over header rows.
 * Reading stops at the file type's row limit or after a run of blank rows. ChangeSheet repeats the
 * sheet setup for another sheet of the open workbook.
 */
using System;
using System.IO;
using Selmerel.Core;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using static Selmerel.Localization.Localizable;

namespace Selmerel.Transfer
{
    internal class ExcelReader : FileReader
    {
        /// <summary>
        /// Number of blank rows seen in a row; any non-blank row resets it.
        /// </summary>
        private int _BlankRowsFound;
        private IExcelFile _File;
        private readonly object _Locker = new object();
        private bool? _IsXlsx;
        /// <summary>
        /// Zero means not yet computed; CalculateNumberOfColumns fills it only while it is zero.
        /// </summary>
        internal int _NumberOfColumns;
        private IExcelWorksheet _Sheet;
        private int _StartCol;
        private int _StartRow;
        private Stream _Stream;
        /// <summary>
        /// Scan limits for the search for the first nonblank cell.
        /// </summary>
        private const int _RowsToScan = 500;
        private const int _ColumnsToScan = 50;

        public ExcelReader(ExcelLayout layout, string filePath, IFlowRuntimeContext context) : base(layout, filePath, context)
        {
        }

        public ExcelReader(ExcelLayout layout, IFlowRuntimeContext context) : base(layout, context)
        {
            IsParallelReader = false;
        }

        public ExcelReader(string filePath, ExcelReaderOptions options) : base(filePath, options)
        {
            IsParallelReader = false;
        }

        public new ExcelReaderOptions Options
        {
            get => (ExcelReaderOptions)_Options;
            set => _Options = value;
        }

        private int _ConsecutiveBlankRowsForEof => Options.ConsecutiveBlankRowsToMarkEOF;

        /// <summary>
        /// Computed on first use and cached.
        /// </summary>
        private bool IsXlsx => _IsXlsx ??= FileType == FileType.Xlsx;

        private FileType FileType
        {
            get
            {
                // Without a path, the generic Excel type is assumed.
                if (FilePath == null) return FileType.Excel;
                return FilePath.GetFileType();
            }
        }

        public List<string> WorkSheetNames => _File.GetWorkSheetNames();

        /// <summary>
        /// A new loader is obtained on every access.
        /// </summary>
        public virtual int MaxRows => new ExcelFileLoaderFactory().GetFileLoader(FileType).MaxRows;

        public virtual int MaxColumns => new ExcelFileLoaderFactory().GetFileLoader(FileType).MaxColumns;

        private bool WorksheetExists(string worksheetName) => _File.DoesWorkSheetExist(worksheetName);

        public void ChangeSheet(string sheet)
        {
            var names = _File.GetWorkSheetNames();
            // An unknown sheet name is ignored, and the current sheet stays active.
            if (!names.Contains(sheet)) return;

            _Sheet = _File.GetWorksheet(sheet);
            // The counters restart so that row offsets and blank-row detection begin fresh on the
            // new sheet.
            _CurrentRecordNumber = 0;
            _BlankRowsFound = 0;
            _IsOpen = true;

            HeaderRecord = null;
            // The start cell and column count are worked out again for the new sheet.
            SetStartAndEndAddresses();
            // The count must be zeroed, because CalculateNumberOfColumns keeps any nonzero count
            // left from the previous sheet.
            _NumberOfColumns = 0;
            CalculateNumberOfColumns();
            SetupForHeaderMatchingOptions();
        }

        public override void Open()
        {
            try
            {
                var options = new CPStreamOptions(FilePath)
                {
                    Mode = FileMode.Open,
                    Access = FileAccess.Read,
                    Share = System.IO.FileShare.Read
                };
                // The file context comes from the reader, or from the run context when the reader
                // has none.
                options.FileContext = FileContext ?? Context?.DocumentContext;
                var streamOpenOption = options;
                _Stream = CPFileStream.Create(streamOpenOption);

                var fileType = FilePath.GetFileType();
                _File = ExcelLayout.LoadFile(_Stream, fileType);
                CurrentRecordNumber = 0;

                if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
                    Context?.AddTrace($"Using {_File.GetType()} for Excel Reading");
            }
            catch (ArgumentOutOfRangeException e)
            {
                // Out-of-range errors during loading are reported as a possibly corrupted file;
                // any other error is reported as an access error.
                throw new ReaderException(
                    string.Format(Messages.ErrorReadingExcelWorksheetP0_FileMayBeCorrupted_P1.Text, FilePath, e.Message), e);
            }
            catch (Exception e)
            {
                throw new ReaderException(
                    string.Format(Messages.ErrorAccessingExcelWorksheetP0_P1.Text, FilePath, e.Message), e);
            }

            // A named sheet must exist; when no name is given, the first sheet is used.
            if (!string.IsNullOrWhiteSpace(Options.Sheet) && !WorksheetExists(Options.Sheet))
                throw new ReaderException(string.Format(Messages.ExcelFileDoesNotContainWorksheetP0.Text, Options.Sheet));

            try
            {
                _Sheet = !string.IsNullOrEmpty(Options.Sheet)
                    ? _File.GetWorksheet(Options.Sheet)
                    : _File.GetWorksheet(0);
            }
            catch (Exception)
            {
                throw new ReaderException(string.Format(Messages.ExcelWorksheetP0NotFoundInWorkbookP1.Text, Options.Sheet,
                    FilePath));
            }

            SetStartAndEndAddresses();

            _IsOpen = true;
            Context?.AddFilePathTrace(FilePath, FileDescriptionForTrace ?? Strings.SourceFile);

            CalculateNumberOfColumns();
            SetupForHeaderMatchingOptions();
        }

        protected override void OnClose()
        {
            _Stream?.Close();
            // For xlsx files the workbook reference is dropped on close; other file types keep it.
            if (_File != null && FilePath != null && FilePath.GetFileType() == FileType.Xlsx)
                _File = null;

            base.OnClose();
        }

        protected override void OnTerminate()
        {
            _Stream?.Close();
            base.OnTerminate();
        }

        protected override void ReadHeaderRecord()
        {
            HeaderRecord = new Record();

            // At least one header row is read, even when HeaderRowCount is zero.
            for (var i = 0; i < Math.Max(Options.HeaderRowCount, 1); i++)
            {
                var excelRow = _Sheet.GetRow(_StartRow + i);
                // The bound is re-read on each pass, so a header row wider than the current count
                // widens it, and later records read that many columns.
                for (var j = 0; j < _NumberOfColumns; j++)
                {
                    _NumberOfColumns = Math.Max(_NumberOfColumns, GetNumberOfColumns(excelRow, _NumberOfColumns + _StartCol));
                    var fieldValue = excelRow.GetCellValue(j + _StartCol);
                    SetHeaderFieldValue(i, j, fieldValue);
                }

                // Each header row advances the record counter, and that is what moves ReadRecord
                // past the header. With start row 3 and two header rows, data begins at row 5.
                Interlocked.Increment(ref _CurrentRecordNumber);
            }
        }

        protected override ILayout BuildLayoutFromFile()
        {
            var options = Options.CloneObject();
            // The layout is inferred from the first 1000 records using a copy of the options, so
            // this reader's options stay unchanged.
            options.NumberOfRecordsToReadForLayoutBuilding = 1000;
            var excelBuilder = new UiSupport.ExcelSingleSheetLayoutBuilder(FilePath, options, Context);
            var layout = excelBuilder.Build(new DesignerContext
            {
                DocumentContext = Context.DocumentContext
            });
            return layout;
        }

        private void CalculateNumberOfColumns()
        {
            // A nonzero count was already set and is kept.
            if (_NumberOfColumns != 0) return;

            // With a layout, the count is the wider of the start row's filled cells and the
            // layout's fields. Without a layout, it is the widest header row.
            if (Layout != null)
            {
                var row = _Sheet.GetRow(_StartRow);
                _NumberOfColumns = Math.Max(GetNumberOfColumns(row), Layout.Fields.Count);
            }
            else
            {
                for (var i = 0; i < Math.Max(Options.HeaderRowCount, 1); i++)
                {
                    var headerRow = _Sheet.GetRow(_StartRow + i);
                    _NumberOfColumns = Math.Max(_NumberOfColumns, GetNumberOfColumns(headerRow, _StartCol));
                }
            }
        }

        private ExcelAddress FindFirstNonblankCell(IExcelWorksheet worksheet)
        {
            // Scans the top-left block of 500 rows by 50 columns row by row; ExcelAddress takes
            // the column first and then the row. Returns null when the block is empty.
            for (var i = 0; i < _RowsToScan; i++)
            {
                for (var j = 0; j < _ColumnsToScan; j++)
                {
                    if (worksheet.GetRow(i).GetCellValue(j) != null)
                        return new ExcelAddress(j, i);
                }
            }

            return null;
        }

        private int GetNumberOfColumns(IExcelRow headerRow, int startAt = 0)
        {
            var i = startAt;
            // The count ends at the first pair of adjacent empty cells, so a single gap inside a
            // header does not cut it short. Example: with _StartCol 2, cells 2 to 4 filled and
            // cells 5 and 6 empty, it returns 3. When no such pair exists, MaxColumns is returned.
            for (; i < MaxColumns; i++)
            {
                if (headerRow.GetCellValue(i) == null
                    && i < MaxColumns - 1
                    && headerRow.GetCellValue(i + 1) == null)
                {
                    return i - _StartCol;
                }
            }

            return MaxColumns;
        }

        private void SetStartAndEndAddresses()
        {
            ExcelAddress firstCell;
            // Without a StartAddress, the first nonblank cell is used, and an empty scan area is
            // an error. Otherwise the address is parsed and must be valid.
            if (string.IsNullOrEmpty(Options.StartAddress))
            {
                firstCell = FindFirstNonblankCell(_Sheet);
                if (firstCell == null)
                    throw new ReaderException(string.Format(Messages.NoDataFoundInTheWorksheetP0.Text, _Sheet.Name));

                _StartRow = firstCell.Row;
                _StartCol = firstCell.Column;

                return;
            }

            var excelStart = ExcelAddress.SplitAddress(Options.StartAddress);
            if (excelStart == null)
                throw new ReaderException(string.Format(Messages.InvalidExcelStartAddressP0.Text, Options.StartAddress));

            _StartRow = excelStart.Row;
            _StartCol = excelStart.Column;
        }

        protected override Record ReadRecord()
        {
            // The lock makes reading the row index and advancing the counter a single step.
            lock (_Locker)
            {
                int rowIndex;

                do
                {
                    // The counter doubles as the row offset: every row consumed, blank or not, and
                    // every header row advances it.
                    rowIndex = CurrentRecordNumber + _StartRow;
                    // Rows at or beyond the file type's row limit are never read.
                    if (rowIndex >= MaxRows) return null;

                    var excelRow = _Sheet.GetRow(rowIndex);
                    var record = Layout != null ? new Record(Layout) : new Record();
                    FillRecord(record, excelRow);

                    record.RecordIndex = Interlocked.Increment(ref _CurrentRecordNumber);
                    record.ExcelSheet = _Sheet.Name;
                    // Blank rows are consumed but not returned, and reading continues while a
                    // nonzero limit has not been reached. With a limit of 3, two blank rows
                    // followed by data return the data, while three blank rows end the sheet. With
                    // a limit of 0, the first blank row ends it.
                    if (record.AreAllFieldsNull(record.RecordValues)) _BlankRowsFound++;
                    else
                    {
                        _BlankRowsFound = 0;
                        return record;
                    }
                } while (_ConsecutiveBlankRowsForEof != 0 && _BlankRowsFound < _ConsecutiveBlankRowsForEof);
            }

            return null;
        }

        private void FillRecord(Record record, IExcelRow row)
        {
            if (Layout != null)
            {
                // Layout readers use the computed column count when it is known, and the layout's
                // field count otherwise.
                var fieldCount = _NumberOfColumns > 0 ? _NumberOfColumns : Layout.Fields.Count;

                for (var i = 0; i < fieldCount; i++)
                    record.RecordValues.Add(GetCellValue(row, i));
            }
            else
            {
                for (var i = 0; i < _NumberOfColumns; i++)
                    record.RecordValues.Add(GetCellValue(row, i));
            }
        }

        protected virtual object GetCellValue(IExcelRow row, int i)
        {
            // Finds the layout field mapped to file column i, or -1 when there is none; without a
            // map, the column index is the field index.
            var index = _FileToLayoutFieldMap == null ? i : _FileToLayoutFieldMap.IndexOf(i);

            if (Layout != null && index != -1)
            {
                var dataType = Layout.Fields[index].DataType;
                // Date fields are read through the row's date accessor instead of the raw cell
                // value.
                if (dataType == DataType.Date)
                {
                    return row.GetCellValueAsDate(i + _StartCol);
                }
            }

            var cellValue = row.GetCellValue(i + _StartCol);
            if (cellValue is DateTime date)
            {
                if (Layout != null && index != -1)
                {
                    var dataType = Layout.Fields[index].DataType;
                    if (dataType == DataType.Real)
                    {
                        // A date cell feeding a Real field becomes its OLE Automation date number.
                        return date.ToOADate();
                    }
                }
            }
            
            return cellValue;
        }

        public static List<string> EnumerateSheets(string filePath)
        {
            try
            {
                // This stream is closed when the method returns.
                using var stream = CPFileStream.CreateRead(filePath);
                // Lists sheet names without opening a reader; any failure becomes a
                // ReaderException that names the file.
                var fileType = filePath.GetFileType();

                ExcelFileLoader fileLoader = new ExcelFileLoaderFactory().GetFileLoader(fileType);
                var file = fileLoader.Load(stream);
                return file.GetWorkSheetNames();
            }
            catch (Exception e)
            {
                throw new ReaderException(string.Format(Messages.UnableToOpenExcelWorkbookP0_P1.Text, filePath, e.Message),
                    e);
            }
        }
    }
}
