/*
 * User control wrapping an Infragistics data presenter, PreviewGrid. It shows the first table of
 * an assigned DataSet and follows the application's light or dark scheme. Its context menu offers
 * copy and Excel export. The constructor paints the menu icons and subscribes to theme changes,
 * then applies the current theme once. Export asks for a file through a dialog that opens in the
 * folder of the last exported file, and it remembers each chosen path for next time.
 */
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.IDE.WPF;
using Selmerel.Localization;
using Selmerel.UserInterface;
using QuaneniaSoftware.Windows.Themes;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using Infragistics.Windows.DataPresenter;
using System;
using System.Data;
using IdeForm = Selmerel.IDE.WPF.IdeForm;
// ReSharper disable InconsistentNaming

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for HierarchicalGrid.xaml
    /// </summary>
    public partial class HierarchicalGrid : UserControl
    {
        public bool OverrideLocalRestriction { get; set; } = true;
        private object _dataSource;
        /// <summary>
        /// Key under which DefaultManager keeps the last export path; GetFilePath both reads and
        /// writes it.
        /// </summary>
        private const string _DefaultPathTag = "_LastGridExportFilePath";

        public HierarchicalGrid()
        {
            InitializeComponent();
            PaintContextMenuIcons();
            ThemeManager.CurrentThemeChanged += ThemeManager_CurrentThemeChanged;
            ApplyThemeOnGrid();
        }

        

        private void PaintContextMenuIcons()
        {
            Copy.Icon = new SelmerelDynamicImage() { Source = IconManager.GetImage(Localizable.Images.Copy16_Image) };
            ExportToExcel.Icon = new SelmerelDynamicImage() { Source = IconManager.GetImage(Localizable.Images.Excel16) };
        }

        private void ThemeManager_CurrentThemeChanged(object sender, EventArgs e)
        {
            ApplyThemeOnGrid();
        }
        
        private void ApplyThemeOnGrid()
        {
            // Only the dark visual scheme maps to MetroDark; every other scheme uses Metro.
            if (IdeForm.VisualColorSchemaType == VisualThemes.DarkMode)
                PreviewGrid.Theme = "MetroDark";
            else
                PreviewGrid.Theme = "Metro";
        }
        

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                // Only the first table is shown, as a DataView. Other tables, an empty DataSet and
                // non-DataSet values are stored in _dataSource but leave the grid's current source
                // unchanged.
                if (value is DataSet dataSet && dataSet.Tables.Count > 0)
                {
                    PreviewGrid.DataSource = dataSet.Tables[0].AsDataView();
                }
            }
        }
        public FieldLayoutCollection FieldLayouts => PreviewGrid?.FieldLayouts;
        private void Copy_Click(object sender, RoutedEventArgs e)
        {
            PreviewGrid.ExecuteCommand(DataPresenterCommands.Copy);
        }

        private void ExportToExcel_Click(object sender, RoutedEventArgs e)
        {
            var exporter = new DataPresenterExcelExporter();

            var filePath = GetFilePath();
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            // ExportAsync is not awaited here, and the workbook is written in the Excel 97-2003
            // format.
            exporter.ExportAsync(PreviewGrid, filePath, WorkbookFormat.Excel97To2003);

        }

        private string GetFilePath()
        {
            var fileDialog = new FileSelectionDialogWPF(new[] { FileType.Excel }, FileUsage.Write, string.Empty);

            var lastUsedDirectory = DefaultManager.GetDefault(_DefaultPathTag);

            // The saved value is a full file path. Its directory seeds the dialog only while that
            // path is still valid.
            if (!string.IsNullOrEmpty(lastUsedDirectory) && Common.IsFilePathValid(lastUsedDirectory))
            {
                fileDialog.InitialDirectory = FilePath.GetDirectoryName(lastUsedDirectory, true);
            }

            // Cancel or an empty selection returns null, which ExportToExcel treats as no export,
            // and leaves the saved path untouched.
            if (fileDialog.Show() != MessageBoxResult.OK || string.IsNullOrEmpty(fileDialog.FilePath)) return null;

            DefaultManager.SetDefault(_DefaultPathTag, fileDialog.FilePath);
            return fileDialog.FilePath;
        }
    }
}
