/*
 * Infragistics UltraGrid subclass that applies a white and light-grey look when its layout is
 * initialized and opens a shared popup menu on a single right click. The menu is built once by
 * SelmerelUltraGridViewMenuBuilder and kept in the IDE bar manager under a fixed name, so every
 * grid shows the same menu instance. The command classes work out the clicked grid through
 * ContextControl. Delete removes the selected rows. Export to Excel asks for a file path,
 * remembers it for next time, and writes each table of the grid's DataSet to its own worksheet
 * with GemBox.Spreadsheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Selmerel.Core;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
namespace Selmerel.WindowsControls
{
    public class SelmerelUltraGrid : UltraGrid
    {
        private bool _DisplayNullValues;

        public bool DisplayNullValues
        {
            get { return _DisplayNullValues; }
            set
            {
                _DisplayNullValues = value;
                // Setting the property also updates the layout: true shows "[NULL]" in null cells,
                // and false sets NullText to null.
                DisplayLayout.Override.NullText = _DisplayNullValues ? "[NULL]" : null;
            }
        }

        public SelmerelUltraGrid()
        {
            // Both handlers are attached in the constructor, so every instance gets the styling
            // and the popup menu without further setup.
            InitializeLayout += new InitializeLayoutEventHandler(SelmerelUltraGrid_InitializeLayout);
            MouseClick += new MouseEventHandler(SelmerelUltraGrid_MouseClick);
        }

        private void SelmerelUltraGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Runs on each InitializeLayout, so these settings are applied again every time the
            // layout is initialized and replace whatever was set before.
            TooltipTool.InitialDelay = 100;
            e.Layout.BorderStyle = Infragistics.Win.UIElementBorderStyle.None;
            e.Layout.Appearance.BackColor = System.Drawing.Color.White;
            e.Layout.Appearance.BackColor2 = System.Drawing.Color.White;
            e.Layout.BorderStyleCaption = UIElementBorderStyle.None;
            e.Layout.Appearance.BorderColor = System.Drawing.Color.LightGray;

            // The disabled colors equal the enabled ones, so a disabled grid keeps its white and
            // WhiteSmoke alternating rows.
            e.Layout.Override.RowAppearance.BackColorDisabled = System.Drawing.Color.White;
            e.Layout.Override.RowAlternateAppearance.BackColorDisabled = System.Drawing.Color.WhiteSmoke;

            e.Layout.Override.RowAppearance.BackColor = System.Drawing.Color.White;
            e.Layout.Override.RowAlternateAppearance.BackColor = System.Drawing.Color.WhiteSmoke;
        }

        private void SelmerelUltraGrid_MouseClick(object sender, MouseEventArgs e)
        {
            // Only a single right click opens the menu; left clicks, middle clicks and double
            // clicks return at once.
            if (e.Button != MouseButtons.Right || e.Clicks != 1)
            {
                return;
            }

            ShowPopupMenu();
        }

        /// <summary>
        /// Virtual so that a derived grid can show a different menu or none.
        /// </summary>
        protected virtual void ShowPopupMenu()
        {
            // The menu is built once and registered by name; later grids find it in the bar
            // manager and reuse it. The name must match the one used in
            // SelmerelUltraGridViewMenuBuilder.
            if (!Selmerel.IDE.IdeManager.Instance.BarManager.PopupMenus.Contains("SelmerelUltraGridViewPopupMenu"))
            {
                BuildPopupMenu();
            }

            ((Selmerel.IDE.PopupMenuBase)Selmerel.IDE.IdeManager.Instance.BarManager.PopupMenus["SelmerelUltraGridViewPopupMenu"]).Show(this);
        }

        /// <summary>
        /// Adds a new menu on every call; ShowPopupMenu calls it only when no menu with the shared
        /// name is registered yet.
        /// </summary>
        protected void BuildPopupMenu()
        {
            SelmerelUltraGridViewMenuBuilder builder = new SelmerelUltraGridViewMenuBuilder();
            Selmerel.IDE.IdeManager.Instance.BarManager.PopupMenus.Add(builder.BuildGridContextMenu());
        }


        #region SelmerelUltraGrid Properties

        private bool _AllowSelection = true;
        /// <summary>
        /// The Category attribute groups this property under "Selmerel Properties" in the
        /// designer's property grid.
        /// </summary>
        [System.ComponentModel.Category("Selmerel Properties")]
        public bool AllowSelection
        {
            get
            {
                return _AllowSelection;
            }
            set
            {
                _AllowSelection = value;
            }
        }
        [System.ComponentModel.Category("Selmerel Properties")]
        public IMetaObject DataMeta
        {
            get;
            set;
        }

        private bool _ShowGroupBox = true;
        [System.ComponentModel.Category("Selmerel Properties")]
        public bool ShowGroupBox
        {
            get
            {
                return _ShowGroupBox;
            }
            set
            {
                _ShowGroupBox = value;
            }
        }

        #endregion
        /// <summary>
        /// Copies the element's format string, alignment and tooltip onto the column and its
        /// header.
        /// </summary>
        private void FormatColumn(UltraGridColumn col, CPMetaElement metaElement)
        {
            col.Format = metaElement.Format;
            col.CellAppearance.TextHAlign = GetAlignment(metaElement.Alignment);
            col.Header.ToolTipText = metaElement.Tooltip; 
        }

        /// <summary>
        /// Left maps to HAlign.Default rather than HAlign.Left, so left-aligned elements use the
        /// grid's default alignment; any unlisted value also falls back to Default.
        /// </summary>
        private HAlign GetAlignment(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Right:
                    return HAlign.Right;
                case Alignment.Left:
                    return HAlign.Default;
                case Alignment.Center:
                    return HAlign.Center;
                default:
                    return HAlign.Default;
            }
        }
    }

    /// <summary>
    /// Commands act on whichever control the menu was shown for; Grid is null when that control is
    /// not a SelmerelUltraGrid.
    /// </summary>
    public abstract class SelmerelUltraGridViewCommandsBase : Selmerel.IDE.CommandBase
    {
        /// <summary>
        /// Name is the runtime type's full name, so each derived command gets its own name without
        /// setting one.
        /// </summary>
        public SelmerelUltraGridViewCommandsBase()
        {
            Category = "SelmerelUltraGridView";
            Name = GetType().ToString();
        }

        public SelmerelUltraGrid Grid
        {
            get
            {
                // The type test already fails for null, so any context control that is not a
                // SelmerelUltraGrid gives null.
                if ((ContextControl != null) && ContextControl is SelmerelUltraGrid)
                {
                    return ContextControl as SelmerelUltraGrid;
                }
                else
                {
                    return null;
                }
            }
        }
    }

    public class SelmerelUltraGridViewCommandDelete : SelmerelUltraGridViewCommandsBase
    {
        public SelmerelUltraGridViewCommandDelete()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.SelmerelUltraGridViewCommandDelete;
            ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Remove);
        }

        /// <summary>
        /// Enabled only when at least one row is selected and AllowDelete is explicitly True;
        /// leaving AllowDelete at Default or False disables it.
        /// </summary>
        public override bool PopupEnabled
        {
            get
            {
                // Grid is not null-checked here, so this assumes the menu is only shown from a
                // SelmerelUltraGrid.
                return Grid.Selected.Rows.Count > 0
                    && Grid.DisplayLayout.Override.AllowDelete == DefaultableBoolean.True;      // allow delete is true
            }
        }

        protected override void Perform()
        {
            try
            {
                // The selected rows are copied into a list first, so deleting rows, which can
                // change the selection, does not alter the collection being iterated.
                foreach (UltraGridRow gridRow in Grid.Selected.Rows.Cast<UltraGridRow>().ToList())
                {
                    gridRow.Delete();
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the loop and is shown to the user; rows deleted before the
                // failure stay deleted.
                InfoBox.ShowError(Form, ex);
            }
        }
    }

    public class SelmerelUltraGridViewCommandFind : SelmerelUltraGridViewCommandsBase
    {
        public SelmerelUltraGridViewCommandFind()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.SelmerelUltraGridViewCommandFind;
            ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Find16_Image);
        }

        public override bool PopupEnabled
        {
            // Always false, so this command is never enabled in a popup menu.
            get { return false; }
        }

        protected override void Perform()
        {

        }
    }

    public class SelmerelUltraGridViewCommandExportToExcel : SelmerelUltraGridViewCommandsBase
    {
        /// <summary>
        /// Key under which the last export path is kept in DefaultManager between exports.
        /// </summary>
        const string _DefaultPathTag = "_LastGridExportFilePath";

        public SelmerelUltraGridViewCommandExportToExcel()
        {
            Descriptor = Selmerel.Localization.Localizable.Commands.SelmerelUltraGridViewCommandExportToExcel;
            ToolbarImage = MenuImage = IconManager.GetImage(Selmerel.Localization.Localizable.Images.Excel16);
        }

        public override bool PopupEnabled
        {
            get
            {
                // Requires a grid as the context control, at least one band and at least one row.
                return Grid != null
                        && Grid.DisplayLayout.Bands.Count > 0
                        && Grid.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or gives an empty path; otherwise it stores
        /// the path as the new default before returning it, so the next export opens in that
        /// folder.
        /// </summary>
        string GetFilePath()
        {
            FileSelectionDialog saveDialog = new FileSelectionDialog(
                FileTypes.ExcelFiles, FileUsage.Write, string.Empty, false, null);

            string lastPath = DefaultManager.GetDefault(_DefaultPathTag);

            // The stored path only sets the starting folder when it is non-empty and passes
            // Common.IsFilePathValid.
            if (!string.IsNullOrEmpty(lastPath) &&
                Common.IsFilePathValid(lastPath))
            {
                saveDialog.InitialDirectory = 
                    FilePath.GetDirectoryName(lastPath, true);
            }

            if (saveDialog.Show() != DialogResult.OK ||
                string.IsNullOrEmpty(saveDialog.FilePath))
            {
                return null;
            }

            DefaultManager.SetDefault(_DefaultPathTag, saveDialog.FilePath);

            return saveDialog.FilePath;

        }

        protected override void Perform()
        {
            var filePath = GetFilePath();

            // A null or empty path means the user cancelled, so nothing is exported.
            if (string.IsNullOrEmpty(filePath))
            {
                return;
            }

            ExportToExcel(filePath);
        }

        private void ExportToExcel(string filePath)
        {
            try
            {
                var workbook = new GemBox.Spreadsheet.ExcelFile();
                int sheetNumber = 1;

                // Data is read from the tables of the DataSet behind the DataViewManager, not from
                // the grid's displayed rows.
                var ds = Grid.DataSource as System.Data.DataViewManager;

                foreach (System.Data.DataTable dataTable in ds.DataSet.Tables)
                {
                    int maxColumns;
                    int maxRows;
                    // Limits follow the chosen file type: .xlsx limits for Xlsx, the older .xls
                    // limits for anything else.
                    if (StringExtensionMethods.GetFileType(filePath) == FileTypes.Xlsx)
                    {
                        maxColumns = GemBox.Spreadsheet.SaveOptions.XlsxDefault.Limitations.MaxColumns;
                        maxRows = GemBox.Spreadsheet.SaveOptions.XlsxDefault.Limitations.MaxRows;
                    }
                    else
                    {
                        maxColumns = GemBox.Spreadsheet.SaveOptions.XlsDefault.Limitations.MaxColumns;
                        maxRows = GemBox.Spreadsheet.SaveOptions.XlsDefault.Limitations.MaxRows;
                    }

                    // One worksheet per table, named with the localized sheet word and a counter
                    // that starts at 1.
                    var worksheet = workbook.Worksheets.Add(Selmerel.Localization.Localizable.Strings.Sheet + " " + sheetNumber);
                    // Row 0 holds the captions of non-hidden columns; a hidden column leaves an
                    // empty cell at its own index rather than shifting later columns left.
                    for (int columnNumber = 0; columnNumber < dataTable.Columns.Count; columnNumber++)
                    {
                        if (dataTable.Columns[columnNumber].ColumnMapping != System.Data.MappingType.Hidden)
                        {
                            worksheet.Cells[0, columnNumber].Value = dataTable.Columns[columnNumber].Caption;
                        }
                    }
                    // Data starts at worksheet row 1, below the header, and rows beyond the
                    // format's row limit are left out.
                    for (int rowIndex = 0; rowIndex < dataTable.Rows.Count && rowIndex < maxRows; rowIndex++)
                    {
                        for (int columnIndex = 0; columnIndex < dataTable.Columns.Count && columnIndex < maxColumns; columnIndex++)
                        {
                            // Hidden columns, byte arrays, bitmaps and null values are skipped, so
                            // those cells stay empty in the sheet.
                            if (dataTable.Columns[columnIndex].ColumnMapping != System.Data.MappingType.Hidden &&
                                !(dataTable.Rows[rowIndex][columnIndex] is System.Byte[]) &&
                                !(dataTable.Rows[rowIndex][columnIndex] is System.Drawing.Bitmap) &&
                                dataTable.Rows[rowIndex][columnIndex] != null)
                            {
                                {
                                    worksheet.Cells[rowIndex + 1, columnIndex].Value = dataTable.Rows[rowIndex][columnIndex];
                                }
                            }
                        }
                    }
                    sheetNumber++;
                }
                // The file is written only after every table is filled, so an exception while
                // filling means no file is saved.
                SaveFile(filePath, workbook);
            }
            catch (Exception ex)
            {
                InfoBox.ShowError(Form, ex);
            }
        }

        private static void SaveFile(string filePath, GemBox.Spreadsheet.ExcelFile workbook)
        {
            workbook.Save(filePath);
        }

    }
}
