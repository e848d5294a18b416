/*
 * Describes a bulk Excel source for a dataflow: a set of Excel files, listed as
 * ExcelFileInfoOption entries, whose sheets each map to an entity table in Items. BuildLayout
 * scans the configured path with a multi-sheet layout builder and replaces the source layout with
 * the result, keeping the reader options.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Selmerel.Core;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using ExcelReaderOptions = Selmerel.Transfer.ExcelReaderOptions;

namespace Selmerel.DataTransfer.Dataflow
{
    public class ExcelFileInfoOption
    {
        public bool IsSelected { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public bool ReadAllSheets { get; set; }

        public string FileType
        {
            // Returns the extension without the dot, in upper case, so "Orders.xlsx" gives "XLSX".
            // A path without an extension, or a null path, gives "".
            get { return Path.GetExtension(FilePath)?.TrimStart('.').ToUpper() ?? string.Empty; }
        }
    }

    public class ExcelSheetItemDataPair
    {
        public string SheetName { get; set; }

        public DataModelItemDataEntityTable ItemData { get; set; }
    }

    [FlowTemplateName("ExcelSourceDataBulk")]
    public class DataModelItemDataBulkExcelSource : DataflowItemDataSourceExcel, ISupportsFileSystemActions,
        IContainsDataModelItemData
    {
        private FilePath _parentDirectory;
        public List<ExcelFileInfoOption> ExcelFileInfoOptions { get; set; } = new List<ExcelFileInfoOption>();

        /// <summary>
        /// Entries are keyed by the (fileName, sheetName) pair, so the same sheet name in two files
        /// gives two separate entries.
        /// </summary>
        public SerializableDictionary<(string fileName, string sheetName), DataModelItemDataEntityTable> Items { get; set; } =
            new SerializableDictionary<(string fileName, string sheetName), DataModelItemDataEntityTable>();

        public bool CreateDataFlow;

        public DataModelItemDataBulkExcelSource()
        {
            Layout = new ExcelMultiSheetLayout();
        }

        public override FlowActionTemplateType TemplateType => FlowActionTemplateType.Source;

        public FilePath ParentDirectory
        {
            get => _parentDirectory;
            set
            {
                _parentDirectory = value;
                // Setting the directory also sets the reader options' resolved path, which
                // BuildLayout reads later.
                ReaderOptions.FilePathResolved = value;
            }
        }

        public FilePath FilePathResolved { get; set; }

        public bool ShowDirectories { get; set; }

        public bool SearchInSubdirectories { get; set; }

        public string Filter { get; set; }

        public DataModelItemDataEntityTable DataModelItemData { get; set; }
        public DatabaseInfo DbInfo { get; set; }

        public override void BuildLayout(IFlowContext context, LayoutBuildingModes mode = LayoutBuildingModes.Default)
        {
            var layout = (ExcelLayout)Layout;
            var readerOptions = layout.ReaderOptions;
            // Parameters in the path are resolved through the context. With a null context, the
            // layout's own reader-options path is used instead.
            var path = context?.ResolveParameters(ReaderOptions.FilePathResolved.UncPath);
            // Only this many records are read to infer the column data types.
            readerOptions.NumberOfRecordsToReadForLayoutBuilding = NumberOfRecordsToScanForDataTypes;
            var builder = new ExcelMultiSheetLayoutBuilder(path ?? readerOptions.FilePathResolved.UncPath, readerOptions, context);
            // The builder returns a new layout object, so the reader options are assigned back
            // onto it below.
            layout = (ExcelLayout)builder.Build(context);
            Layout = layout;
            Layout.ReaderOptions = readerOptions;
        }
    }
}
