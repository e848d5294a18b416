/*
 * Displays a database table's schema as a read-only grid that fills the document window. A schema
 * description can be passed in already built as a DataTable, or as a Table plus DatabaseInfo that
 * SchemaDataTableBuilder converts first. Each call replaces the window content with a new grid.
 */
using System.Data;
using Selmerel.TransferControls;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.IDE;
using Table = Selmerel.Core.Table;

namespace Selmerel.QueryEditor
{
    public class DocumentWindowTableStructureWPF : DocumentWindowBaseWPF
    {
        public DocumentWindowTableStructureWPF(IDocumentWindow holder) : base(holder)
        {
            CurrentMode = "TableSchemaViewer";
            FileType = Strings.DatabaseTableStructure;
        }

        public void SetGridData(DataTable dataTable)
        {
            // Rows cannot be added, deleted or edited, and columns cannot be reordered. The grid
            // binds to the table's default view.
            var grid = new SelmerelDataGridWpf
            {
                CanUserAddRows = false,
                CanUserDeleteRows = false,
                CanUserReorderColumns = false,
                IsReadOnly = true,
                ItemsSource = dataTable.DefaultView
            };
            
            Content = grid;
        }

        public void SetGridData(Table table, DatabaseInfo dbInfo)
        {
            var dataTableBuilder = new SchemaDataTableBuilder();
            SetGridData(dataTableBuilder.BuildDataTable(table, dbInfo));
        }
    }
}
