/*
 * Holds one GemBox workbook shared by several writers and saves it to FilePath when closed. The
 * constructor loads an existing workbook from a local or cloud path when asked and the file
 * exists, and otherwise starts an empty one. Indexers and worksheet methods read and change cells
 * and sheets, and Close saves through ExcelLayout.SaveExcelFile. Cell writes, Load, AddWorksheet
 * and Save are serialized on _Locker, while cell reads and worksheet lookups take no lock. IsXlsx,
 * set from the path's extension, picks which row and column limits apply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GemBox.Spreadsheet;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Functions;
using Console = System.Console;

namespace Selmerel.Transfer
{
    public class SharedExcelFile
    {
        private readonly TraceWriter TraceWriter;
        private readonly object _Locker = new ();
        private bool _IsClosed;


        public SharedExcelFile(string filePath, bool loadExisting, TraceWriter traceWriter, IFileContext context)
        {
            Append = loadExisting;
            FilePath = filePath;
            Context = context;
            TraceWriter = traceWriter;

            if (FilePath.GetFileType() == FileType.Xlsx)
            {
                IsXlsx = true;
            }

            // The single & evaluates both operands; a cloud path is checked for existence first,
            // since loading a missing cloud file throws.
            if (CloudPath.IsCloudPath(filePath) & loadExisting)
            {
                if (CloudPath.FileExists(filePath, context))
                {
                    Load();
                }
                else
                {
                    // CloudPath will throw an exception if the file does not already exist so we just
                    // create a new ExcelFile object and it will be saved to the file when the job completes.
                    ExcelFile = new ExcelFile();
                }
            }
            else if (loadExisting && FileFunctions.FileExists(filePath))
            {
                // Load is a no-op once ExcelFile is set; here it is still null, so the file is
                // read.
                Load();
            }
            else
            {
                ExcelFile = new ExcelFile();
            }

            _IsClosed = false;
        }

        public bool Append { get; set; }
        public bool IsXlsx { get; }
        public bool IsClosed => _IsClosed;

        /// <summary>
        /// Only the setter locks; a read can run during another thread's write.
        /// </summary>
        public object this[ExcelWorksheet worksheet, int row, int column]
        {
            get => worksheet.Cells[row, column].Value;

            set
            {
                lock (_Locker)
                {
                    worksheet.Cells[row, column].Value = value;
                }
            }
        }

        public object this[string worksheetName, int row, int column]
        {
            get
            {
                var sheet = GetWorksheet(worksheetName);
                return this[sheet, row, column];
            }

            set
            {
                // The lock is taken around both lookup and write; Monitor locks are reentrant, so
                // the inner indexer locking again on the same thread does not block.
                lock (_Locker)
                {
                    var sheet = GetWorksheet(worksheetName);
                    this[sheet, row, column] = value;
                }
            }
        }

        public string FilePath { get; set; }

        public ExcelFile ExcelFile { get; set; }

        public IFileContext Context { get; set; }

        public int StartAtRow { get; set; }

        /// <summary>
        /// Any path that is not .xlsx gets the .xls limits.
        /// </summary>
        public int MaxRows
        {
            get
            {
                if (!IsXlsx)
                {
                    return SaveOptions.XlsDefault.Limitations.MaxRows;
                }
                
                return SaveOptions.XlsxDefault.Limitations.MaxRows;
            }
        }

        public int MaxColumns
        {
            get
            {
                if (!IsXlsx)
                {
                    return SaveOptions.XlsDefault.Limitations.MaxColumns;
                }

                return SaveOptions.XlsxDefault.Limitations.MaxColumns;
            }
        }

        /// <summary>
        /// Returns at once if a workbook is already present; accepts only .xls and .xlsx, and wraps
        /// any read or parse failure in a TransferException with the original message.
        /// </summary>
        public void Load()
        {
            lock (_Locker)
            {
                if (ExcelFile != null)
                {
                    return;
                }

                var fileType = FilePath.GetFileType();
                if (fileType != FileType.Xlsx && fileType != FileType.Xls)
                {
                    throw new TransferException(string.Format(Localizable.Messages.UnrecognizedExtensionForExcelFileP0.Text, FilePath));
                }

                try
                {
                    using (var stream = CPFileStream.CreateRead(FilePath, Context))
                    {
                        if (fileType == FileType.Xls)
                        {
                            ExcelFile = ExcelFile.Load(stream, LoadOptions.XlsDefault);
                        }
                        else if (fileType == FileType.Xlsx)
                        {
                            ExcelFile = ExcelFile.Load(stream, LoadOptions.XlsxDefault);
                        }

                        TraceWriter?.WriteActionTrace(TraceEvent.FileOpened, string.Empty, FilePath);
                    }
                }
                catch (Exception ex)
                {
                    throw new TransferException(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Throws a TransferException for an unknown name rather than returning null.
        /// </summary>
        public ExcelWorksheet GetWorksheet(string worksheetName)
        {
            if (!ContainsWorksheet(worksheetName))
            {
                throw new TransferException(
                    string.Format(Localizable.Messages.WorksheetP0NotFoundInFileP1.Text, worksheetName, FilePath));
            }

            return ExcelFile.Worksheets[worksheetName];
        }

        public List<string> GetWorksheetNames()
        {
            return ExcelFile.Worksheets.Select(worksheet => worksheet.Name).ToList();
        }

        public bool ContainsWorksheet(string name)
        {
            // Name comparison is exact and case-sensitive.
            return ExcelFile.Worksheets.Any(worksheet => worksheet.Name == name);
        }

        /// <summary>
        /// Does nothing when the sheet is missing, and takes no lock.
        /// </summary>
        public void DeleteWorksheet(string name)
        {
            if (ExcelFile.Worksheets.Contains(name))
            {
                ExcelFile.Worksheets.Remove(name);
            }
        }

        /// <summary>
        /// A blank name gets a generated unique name; an existing name throws. The trace is written
        /// before the sheet is added.
        /// </summary>
        public ExcelWorksheet AddWorksheet(string name = null)
        {
            lock (_Locker)
            {
                var sheetName = name;

                if (string.IsNullOrWhiteSpace(name))
                {
                    sheetName = GetUniqueWorksheetName();
                }
                else if (ContainsWorksheet(name))
                {
                    throw new TransferException(string.Format(
                        Localizable.Messages.WorksheetP0AlreadyExistInFileP1.Text, name, FilePath));
                }

                TraceWriter?.WriteActionTrace(
                    TraceEvent.WorksheetAdd,
                    string.Empty,
                    Localizable.Messages.WorksheetP0AddedToFileP1.Text,
                    sheetName,
                    FilePath);

                return ExcelFile.Worksheets.Add(sheetName);
            }
        }

        /// <summary>
        /// Appends a counter starting at 1 to the localized sheet prefix; if prefix+"1" and
        /// prefix+"2" exist, prefix+"3" is returned.
        /// </summary>
        private string GetUniqueWorksheetName()
        {
            lock (_Locker)
            {
                var count = 1;
                var sheetName = Localizable.Strings.Sheet + count;
                while (ContainsWorksheet(sheetName))
                {
                    sheetName = Localizable.Strings.Sheet + ++count;
                }

                return sheetName;
            }
        }

        /// <summary>
        /// The checks run under the lock; any exception, including the TransferExceptions thrown
        /// here, is wrapped again in a TransferException with the same message.
        /// </summary>
        public void Save()
        {
            try
            {
                lock (_Locker)
                {
                    if (ExcelFile == null)
                    {
                        throw new TransferException(string.Format(Localizable.Messages.NoExcelFileIsLoaded_CannotSave.Text));
                    }

                    if (string.IsNullOrWhiteSpace(FilePath))
                    {
                        throw new TransferException(string.Format(Localizable.Messages.CannotSaveExcelFile_NoFilePathProvided.Text));
                    }

                    var fileType = FilePath.GetFileType();

                    if (fileType != FileType.Xls && fileType != FileType.Xlsx)
                    {
                        throw new TransferException(string.Format(Localizable.Messages.FileExtensionIsInvalidForDestinationFileP0_OnlyXlsAndXlsxAreAllowed.Text, FilePath));
                    }

                    ExcelLayout.SaveExcelFile(ExcelFile, FilePath, Context);

                    TraceWriter?.WriteActionTrace(TraceEvent.FileCreate, string.Empty, FilePath);
                }
            }
            catch (Exception ex)
            {
                throw new TransferException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Does nothing without a path or workbook; _IsClosed becomes true only after Save
        /// succeeds, so a failed save leaves it false.
        /// </summary>
        internal void Close()
        {
            var excelFile = ExcelFile;

            if (string.IsNullOrWhiteSpace(FilePath) || excelFile == null)
            {
                return;
            }

            this.Save();
            _IsClosed = true;
        }
    }
}
