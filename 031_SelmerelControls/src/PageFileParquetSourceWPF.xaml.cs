/*
 * Editor page for a Parquet file source that maps ReaderOptions onto its controls and checks the
 * chosen file before the wizard moves on. RefreshView passes the action to the nested Parquet page
 * and its file control, shows the path and batch size, and hides advanced options that do not
 * apply, all with the shared _ChangingProgrammatically flag set. Reading CanMoveNext may clear the
 * layout fields, then requires the default extension and a successful trial read in
 * IsSupportedParquetFile. The batch size handler writes BatchReadSize back.
 */
using System;
using System.Data;
using System.Data.Common;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using Parquet;
using Parquet.Data;

namespace Selmerel.Controls
{
    public partial class PageFileParquetSourceWPF
    {

        /// <summary>
        /// Set true and false together with PageFileParquet._ChangingProgrammatically in
        /// RefreshView.
        /// </summary>
        private bool _Refreshing;

        public override DesignerContext DesignerContext
        {
            get => base.DesignerContext;
            set
            {
                base.DesignerContext = value;
                PageFileParquet.DesignerContext = value;
            }
        }

        public PageFileParquetSourceWPF()
        {
            InitializeComponent();
            PageFileParquet.pageFileControl.FileUsage = FileUsage.Read;

            // Subscribed here, so values set by RefreshView also reach the handler, which filters
            // them by the shared flag.
            batchSizeNumericUpDown.ValueChanged += BatchSizeNumericUpDown_ValueChanged;
        }

        public bool CanMoveNext
        {
            get
            {
                // When the file control reports the layout must be rebuilt, the fields are
                // cleared, and for a virtual data-model document the cached layout stored under
                // this item's name is cleared too. This happens before validation, so the fields
                // are cleared even if the checks below fail.
                if (PageFileParquet.pageFileControl.NeedToRebuildLayout())
                {
                    ItemData.Layout.Fields.Clear();
                    if (DesignerContext.Document is DataModelDocumentVirtual document)
                    {
                        document.GetCacheInfo(ItemData.Name).VirtualModelLayout.Fields.Clear();
                    }
                }

                // string.Equals is ordinal and case-sensitive, so with the default "parquet" a
                // file named data.PARQUET is rejected.
                if (!FilePath.GetExtensionWithoutDot(FilePath.ToString().Trim()).Equals(PageFileParquet.pageFileControl.DefaultExtension))
                {
                    InfoBoxWPF.ShowError(Localizable.Messages.ErrorNotParquetFile.Text);
                    return false;
                }


                // Opens and reads the file each time this getter is evaluated.
                if (!IsSupportedParquetFile())
                {
                    return false;
                }
                return true;
            }
        }

        private DataflowItemDataSourceParquet ItemData => (DataflowItemDataSourceParquet) Action;

        public override FilePath FilePath
        {
            get => ((ParquetLayout)ItemData.Layout).ReaderOptions.FilePathResolved;
            set => ((ParquetLayout)ItemData.Layout).ReaderOptions.FilePathResolved = value;
        }

        public override FileUsage FileUsage => PageFileParquet.pageFileControl.FileUsage;

        private void BatchSizeNumericUpDown_ValueChanged(object? sender, EventArgs e)
        {
            if (PageFileParquet._ChangingProgrammatically)
            {
                return;
            }

            ((ParquetLayout)ItemData.Layout).ReaderOptions.BatchReadSize =
	            (int)(((double)batchSizeNumericUpDown.Value!));
        }

        protected override void RefreshView()
        {
            // Both flags are raised before any control is touched, so change handlers skip their
            // writes.
            _Refreshing = PageFileParquet._ChangingProgrammatically = true;
            base.RefreshView();

            // The action is pushed to the nested page and its file control before the path is set
            // on that control.
            PageFileParquet.Action = Action;
            PageFileParquet.pageFileControl.Action = Action;

            var layout = (ParquetLayout) ItemData.Layout;
            PageFileParquet.pageFileControl.SetControlFilePath(FilePath);

            advancedFileOptions.FileLayout = ItemData.Layout as FileLayout;
            batchSizeNumericUpDown.Value = layout.ReaderOptions.BatchReadSize;

            // Header, raw text filter, skip records and tree options are hidden for Parquet
            // sources.
            advancedFileOptions.ShowHeaderOtions = false;
            advancedFileOptions.ShowRawTextFilter = false;
            advancedFileOptions.ShowSkipRecords = false;
            advancedFileOptions.ShowTreeOptions = false;

            _Refreshing = PageFileParquet._ChangingProgrammatically = false;
        }

        /// <summary>
        /// Opens the file and builds one column per data field; any exception, including a
        /// DuplicateNameException from DataTable (two fields with the same name) and I/O or format
        /// errors, is treated as unsupported.
        /// </summary>
        public bool IsSupportedParquetFile()
        {
            try
            {
                var dataTable = new DataTable();
                using var stream = CPFileStream.CreateRead(FilePath.ToString(), DesignerContext.DocumentContext);
                // The async reader API is blocked on synchronously.
                var reader = ParquetReader.CreateAsync(stream, null, true).GetAwaiter().GetResult();
                var fields = reader.Schema.GetDataFields();

                foreach (var field in fields)
                {
                    var dataColumn = new DataColumn(field.Name);
                    dataTable.Columns.Add(dataColumn);
                }

                // Reading the first field of row group 0 shows that data can actually be decoded;
                // an empty field list makes fields[0] throw, which the catch reports as
                // unsupported.
                using var rowGroupReader0 = reader.OpenRowGroupReader(0);
                _ = rowGroupReader0.ReadRawColumnDataBaseAsync(fields[0]).GetAwaiter().GetResult();
                // The reader is disposed explicitly here, while the stream and row group reader
                // are disposed by their using declarations at scope end.
                reader.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
            catch (Exception)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.ErrorUnsupportedParquetFile.Text);
                return false;
            }

            return true;
        }
    }
}
