/*
 * Writes records as rows into one worksheet of a spreadsheet file that a shared-file manager
 * supplies. Open builds the manager, loads the file, picks or creates the sheet, fixes the start
 * row and column, and writes a header row when allowed. When the context holds a manager, Open
 * wraps it and locks on it. Each Write fills one row at _StartRow + _RowsWritten, beginning at
 * column _StartCol, and then advances _RowsWritten. Cell edits lock on _SyncRoot, or on this
 * writer's own manager when _SyncRoot is null. Closing hands the file back through the manager's
 * Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GemBox.Spreadsheet;
using Selmerel.Core;
using static Selmerel.Core.FilePath;

namespace Selmerel.Transfer
{
    /// <summary>
    /// Provides the infrastructure for to concrete <see cref="Excel"/>-specific writer components.
    /// </summary>
    internal class ExcelWriter : BaseWriter, IFileWriter
    {
        #region Fields (10)

        /// <summary>
        /// Columns checked, from column 0, when deciding whether a row is blank, so content in
        /// column 50 or beyond does not make a row count as used.
        /// </summary>
        private readonly int _ColumnsToScan = 50;
        private readonly bool Append;
        /// <summary>
        /// Starts as true, and only the constructor taking a MultiFileOption changes it. That
        /// constructor sets it to false when an option is passed, so Open builds a fresh manager
        /// instead of wrapping the context's manager.
        /// </summary>
        private readonly bool UseSharedFile = true;
        private readonly string WorksheetName;   
        
        /// <summary>
        /// Rows written since the sheet was chosen, counting the header. It is the offset below
        /// _StartRow of the next row to fill.
        /// </summary>
        private int _RowsWritten;
        private int _StartCol;
        private int _StartRow;
        private ExcelWorksheet _Worksheet;
        private SharedExcelFile _sharedExcelFile;
        private ISharedExcelFileManager _SharedExcelFileManager;
        /// <summary>
        /// Set only when Open wraps the context's manager. When it stays null, cell writes lock on
        /// this writer's own manager.
        /// </summary>
        private object _SyncRoot;

        /// <summary>
        /// Throws until AddOrSetSheet has chosen a sheet during Open.
        /// </summary>
        private ExcelWorksheet Worksheet
        {
            get
            {
                if (_Worksheet == null)
                {
                    throw new InvalidOperationException();
                }

                return _Worksheet;
            }
        }

        #endregion Fields

        #region Constructors (3)

        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWriter"/> class.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="context">The context.</param>
        public ExcelWriter(ExcelLayout layout, IFlowRuntimeContext context) : base(layout, layout.WriterOptions)
        {
            Context = context;
            FilePath = layout.WriterOptions.FilePath;
            CreateDirectoryIfDoesNotExist(FilePath);
            Append = layout.WriterOptions.Append;            
        }

        public ExcelWriter(ExcelLayout layout, string filePath, ExcelWriterOptions options, 
            IFlowRuntimeContext context = null, Dataflow.MultiFileOption multiFile = null) :
            base(layout, options)
        {
            Context = context;

            CreateDirectoryIfDoesNotExist(filePath);
            FilePath = filePath;

            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new WriterException(Localization.Localizable.Messages.DestinationFilePathNotProvided.Text);
            }

            Options.FilePath = filePath;
            WorksheetName = multiFile?.Worksheet;

            // With a MultiFileOption, Append follows IsFirstFile: the first file is not appended
            // to and every later one is. Without the option, Append comes from the options. The
            // option's Worksheet also takes precedence over Options.Sheet in SetSheet.
            UseSharedFile = multiFile == null;
            Append = multiFile == null ? Options.Append : !multiFile.IsFirstFile;
        }

        private void CreateDirectoryIfDoesNotExist(string filePath)
        {
            // The path is first mapped for the context's host. The existence check and the
            // creation both go through the document context, and each receives null when there is
            // no context.
            string dirName = GetDirectoryName(ToServer(Context?.Host, filePath), true);

            if (!DirectoryExists(dirName, Context?.DocumentContext))
            {
                CreateDirectory(dirName, Context?.DocumentContext);

                Context?.AddTrace($"Directory {dirName} created.", TraceSeverity.Notice);
            }
        }


        /// <summary>
        /// Initializes a new instance of the <see cref="ExcelWriter"/> class.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="filePath">The file path.</param>
        public ExcelWriter(ExcelWriterOptions options, string filePath) : base(options)
        {
            CreateDirectoryIfDoesNotExist(filePath);
            Options.FilePath = filePath;
            FilePath = filePath;
            Append = options.Append;            
        }

        #endregion Constructors

        public ExcelLayout Layout { get => (ExcelLayout)_Layout; set => _Layout = value; }
        public ExcelWriterOptions Options { get => (ExcelWriterOptions)_Options; set => _Options = value; }

        public string FilePath { get; set; }

        public bool SheetAlreadyExists(string sheetName)
        {
            return SharedExcelFile.ContainsWorksheet(sheetName);
        }     

        private void SetStartAddresses()
        {
            // An explicit start address takes precedence over append, and an address that cannot
            // be split throws. With no address and Options.Append set, writing starts at the first
            // blank row. Otherwise the row stays at the 0 that AddOrSetSheet set.
            if (!string.IsNullOrEmpty(Options.StartAddress))
            {
                var address = ExcelAddress.SplitAddress(Options.StartAddress);

                if (address == null)
                {
                    throw new ReaderException(string.Format(Localization.Localizable.Messages.InvalidExcelStartAddressP0.Text, Options.StartAddress));
                }
                _StartRow = address.Row;
                _StartCol = address.Column;
            }
            else if (Options.Append)
            {
                _StartRow = FindFirstBlankRow();
            }
        }

        /// <summary>
        /// Returns the first row, counted from 0, whose first 50 cells are all empty. For example,
        /// if rows 0–9 hold data and row 10 is empty, it returns 10. It throws when no row below
        /// MaxRows is blank.
        /// </summary>
        protected virtual int FindFirstBlankRow()
        {
            for (var row = 0; row < SharedExcelFile.MaxRows; row++)
            {
                if (IsRowBlank(row))
                    return row;
            }
            throw new ReaderException(string.Format(Localization.Localizable.Messages.NoBlankRowsWereFoundInWorksheetP0_CannotProceedWithAppend.Text, Worksheet.Name));
        }

        /// <summary>
        /// Returns the first row of the earliest run of three blank rows, and any non-blank row
        /// resets the count. For example, with rows 3 filled and 4, 5, 6 blank, the count reaches 3
        /// at row 6 and 6 − 2 = 4 is returned.
        /// </summary>
        protected int FindThreeConsecutiveBlankRow()
        {
            int consecutiveBlanks = 0;

            for (var row = 0; row < SharedExcelFile.MaxRows; row++)
            {
                if (IsRowBlank(row))
                {
                    consecutiveBlanks++;

                    if (consecutiveBlanks >= 3)
                    {
                        return row - 2;
                    }
                }
                else
                {
                    consecutiveBlanks = 0; // Reset counter if a non-blank row is found
                }
            }

            throw new ReaderException(string.Format(Localization.Localizable.Messages.NoBlankRowsWereFoundInWorksheetP0_CannotProceedWithAppend.Text, _Worksheet.Name));
        }

        private bool IsRowBlank(int row)
        {
            for (var col = 0; col < _ColumnsToScan; col++)
            {
                if (Worksheet.Cells[row, col].Value != null)
                    return false;
            }
            return true;
        }

        private int GetRow(int currentRecordNumber)
        {
            return _StartRow + currentRecordNumber;
        }

        private int GetCol(int index)
        {
            return _StartCol + index;
        }

        /// <summary>
        /// Takes its header texts from the layout fields cast to DbLayoutField. The array overload
        /// uses only the number of values and reads each header again from the matching
        /// ExcelLayoutField.
        /// </summary>
        public override void WriteHeader()
        {
            var fieldNames = Layout.Fields.Cast<DbLayoutField>().ToList()
                .Select(f => f.Header);

            WriteHeader(fieldNames.ToArray());
        }

        /// <summary>
        /// For writing headers in excel
        /// </summary>
        /// <param name="values"></param>
        public void WriteHeader(string[] values)
        {
            // Writes the header at _StartRow whatever _RowsWritten holds, then counts the row so
            // that data begins below it.
            for (var i = 0; i < values.Length; i++)
            {
                var field = (ExcelLayoutField)Layout.Fields[i];
                SetValue(_Worksheet, _StartRow, GetCol(i), field.Header, field.DataType.IsRightAligned());
            }
            _RowsWritten++;
        }

        /// <summary>
        /// A non-null boolean becomes 1 or 0 when its field has no format, and otherwise goes
        /// through the field's ConvertDestination. Every other value, and null, passes through
        /// unchanged.
        /// </summary>
        private object PreprocessValue(ExcelLayoutField field, object data) 
        {
            if (data == null)
            {
                return null;
            }
            
            if (field.DataType == DataType.Boolean)
            {
                if (string.IsNullOrWhiteSpace(field.Format))
                {
                    return ValueConverter.ConvertBoolean(data.ToString()) ? 1 : 0;
                }

                return field.ConvertDestination(data);
            }
            return data;
        }

        public override void Commit()
        {
        } 

        public override void Rollback()
        {
        }

        private SharedExcelFile SharedExcelFile
        {
            get
            {
                if (_sharedExcelFile == null)
                {
                    throw new InvalidOperationException();
                }
                return _sharedExcelFile;
            }
        }

        private ISharedExcelFileManager SharedExcelFileManager 
        {
            get
            {
                if (_SharedExcelFileManager == null)
                {
                    throw new InvalidOperationException();
                }

                return _SharedExcelFileManager;
            }
        }

        /// <summary>
        /// A header is written when the options ask for one and the sheet is not being appended to.
        /// When appending, it is written only if writing begins at row 0.
        /// </summary>
        protected bool CanProcessHeader => Options.FirstRowContainsHeaders && (!Options.Append || (Options.Append && _StartRow == 0));

        public override void Open()
        {
            if (UseSharedFile)
            {
                if (Context?.SharedExcelFileManager is SharedExcelFileManager fileManager)
                {
                    _SharedExcelFileManager = new SharedExcelFileManager(fileManager);
                    _SyncRoot = fileManager;
                }
                else
                {
                    _SharedExcelFileManager = new SharedExcelFileManager(Context?.MonitoringInfo as JobMonitoringInfoBase, Context?.TraceWriter);
                }
            }
            else
            {
                _SharedExcelFileManager = new SharedExcelFileManager(Context?.MonitoringInfo as JobMonitoringInfoBase, Context?.TraceWriter);
            }

            // The order is needed. The file must be loaded before SetSheet looks up worksheets.
            // The sheet must be chosen before SetStartAddresses runs, because choosing it resets
            // the row counters and the scan for a blank row reads that sheet.
            LoadFile();
            SetSheet();
            SetStartAddresses();
            _IsOpen = true;

            if (CanProcessHeader)
            {
                ProcessHeader();
            }
        }

        private void LoadFile()
        {
            try
            {
                // The writer's own Append flag is passed to the manager. Any failure is rethrown
                // as a WriterException that names the path and the original message.
                _sharedExcelFile = SharedExcelFileManager.Get(FilePath, Context?.DocumentContext, Append);
            }
            catch (Exception ex)
            {
                throw new WriterException(string.Format(Localization.Localizable.Messages.UnableToOpenFileP0_P1.Text, FilePath, ex.Message), ex);
            }
        }

        private void SetValue(ExcelWorksheet worksheet, int row, int column, object value, bool rightAlign = false)
        {
            // Every cell change made by this class runs under this lock. Writers that wrap the
            // same context manager therefore never edit cells at the same time.
            lock (_SyncRoot ?? SharedExcelFileManager)
            {
                worksheet.Cells[row, column].Value = value;
                if (rightAlign)
                {
                    worksheet.Cells[row, column].Style.HorizontalAlignment = HorizontalAlignmentStyle.Right;
                }
            }
        }

        private void SetValueFormat(ExcelWorksheet worksheet, int row, int column, string format)
        {
            lock (_SyncRoot ?? SharedExcelFileManager)
            {
                worksheet.Cells[row, column].Style.NumberFormat = format;
            }
        }

        private void SetSheet()
        {
            var sheet = WorksheetName ?? Options.Sheet;
            AddOrSetSheet(sheet);
        }

        /// <summary>
        /// An existing sheet is reused only when Options.Append is set, and otherwise the call
        /// throws. A name that is not found gets a new sheet, and a blank name calls AddWorksheet
        /// with null. In each case the row counters restart at 0.
        /// </summary>
        public void AddOrSetSheet(string sheet)
        {
            if (!string.IsNullOrWhiteSpace(sheet))
            {
                if (SharedExcelFile.ContainsWorksheet(sheet))
                {
                    if (!Options.Append)
                    {
                        throw new WriterException(string.Format(Localization.Localizable.Messages.WorksheetP0AlreadyExistsInFileP1_PleaseSpecifyANewNameOrSelectAppendToAddRecordsToTheWorksheet.Text, sheet, FilePath));
                    }
                    _Worksheet = SharedExcelFile.GetWorksheet(sheet);
                }
                else
                {
                    _Worksheet = SharedExcelFile.AddWorksheet(sheet);
                }
            } else
            {
                _Worksheet = SharedExcelFile.AddWorksheet(null);

            }

            _StartRow = 0;
            _RowsWritten = 0;
        }

        /// <summary>
        /// Does nothing when the sheet is absent.
        /// </summary>
        public void DeleteWorksheet(string sheet)
        {
            if (SharedExcelFile.ContainsWorksheet(sheet))
            {
                SharedExcelFile.DeleteWorksheet(sheet);
            }
        }

        /// <summary>
        /// Writes the same header row as WriteHeader(string[]), but under _Locker and for every
        /// field in the layout.
        /// </summary>
        protected override void ProcessHeader()
        {
            lock (_Locker)
            {
                for (var i = 0; i < Layout.Fields.Count; i++)
                {
                    var field = (ExcelLayoutField)Layout.Fields[i];
                    SetValue(Worksheet, _StartRow, GetCol(i), field.Header, field.DataType.IsRightAligned());
                }
                _RowsWritten++;
            }
        }

        /// <summary>
        /// Values are produced lazily, and value i comes from record[i] through the layout field at
        /// index i, so the record's order must match the layout's.
        /// </summary>
        private IEnumerable<object> GetValues(IDataObject record)
        {
            for (var i = 0; i < Layout.Fields.Count; i++)
            {
                var field = (ExcelLayoutField)Layout.Fields[i];
                yield return PreprocessValue(field, record[i]);
            }
        }

        public void Write(IEnumerable<object> values)
        {
            try
            {
                lock (_Locker)
                {
                    // Stops once the next row index would reach MaxRows. For example, with
                    // _StartRow 10 and _RowsWritten at MaxRows − 10, the writer is closed first
                    // and then the limit error is thrown.
                    if (_StartRow + _RowsWritten >= SharedExcelFile.MaxRows)
                    {
                        Close();
                        throw new WriterException(string.Format(Localization.Localizable.Messages.ExcelRowCountLimitOfP0Exceeded.Text, SharedExcelFile.MaxRows));
                    }

                    var col = 0;
                    
                    foreach (var value in values)
                    {
                        SetValue(Worksheet, GetRow(_RowsWritten), GetCol(col), value);

                        // Each value's number format is taken from the layout field at the same
                        // position, so the values must not outnumber the layout's fields.
                        if (Layout != null)
                        {
                            var field = (ExcelLayoutField) Layout.Fields[col];
                            if (field.Format != null)
                            {
                                SetValueFormat(Worksheet, GetRow(_RowsWritten), GetCol(col), field.Format);
                            }
                        }
                        col++;
                    }
                    _RowsWritten++;
                }
            }
            catch (WriterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WriterException(ex.Message, ex);
            }
        }

        protected override void Write(RecordObject record)
        {
            try
            {
                // ToArray runs the preprocessing for the whole row before any cell is written.
                // Completion is reported only after the row is stored.
                var valuesToWrite = GetValues(record);
                Write(valuesToWrite.ToArray());
                RaiseTaskCompleted(record, false);
            }
            catch (WriterException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new WriterException(ex.Message, ex);
            }
        }

        /// <summary>
        /// A failure while the manager closes is reported through RaiseUnhandledException rather
        /// than thrown.
        /// </summary>
        protected override void OnClose()
        {
            try
            {
                _SharedExcelFileManager?.Close();
            }
            catch (Exception ex)
            {
                RaiseUnhandledException(ex);
            }
        }

        protected override void OnTerminate()
        {
        }
    }
}
