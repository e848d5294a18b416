/*
 * Lets the user pick columns of a table through a filterable multi-select grid. The constructor
 * stores the table and fills the grid with one checkable item per named column, passing each
 * column's primary-key flag to its item. When OK is clicked, the texts of the checked items are
 * copied into Columns before the base OK handling runs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;


namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Description for FormColumnPicker.
    /// </summary>
    public partial class FormColumnPickerWpf : OKCancelDialogFormWPF
    {
        private const string ColumnHeader = "Column(s)";

        public List<string> Columns;

        public Table TableInfo;

        public FormColumnPickerWpf(Table tableInfo)
        {
            InitializeComponent();
            // TableInfo must be assigned before PopulateColumns, because CreateCheckableItems
            // reads its Columns.
            TableInfo = tableInfo;
            PopulateColumns();
        }

        private void PopulateColumns()
        {
            multiSelectGridColumns.Items = CreateCheckableItems();
            multiSelectGridColumns.ColumnHeader = ColumnHeader;
        }

        private ObservableCollection<CheckableItem> CreateCheckableItems()
        {
            // Columns whose Name is null are skipped, so the grid only ever shows named columns.
            return new ObservableCollection<CheckableItem>(TableInfo.Columns.Where(tableInfo => tableInfo.Name != null)
                .Select(tableInfo => new CheckableItem(tableInfo.Name, tableInfo.IsPrimaryKey)));
        }

        protected override void bitmapButtonOK_Click(object sender, System.EventArgs e)
        {
            // Columns stays null until OK is clicked; this copies the selection into a list, so
            // later grid changes do not alter it.
            Columns = [.. multiSelectGridColumns.SelectedItems];

            base.bitmapButtonOK_Click(sender, e);
        }

        protected override void LocalizeStringsAfterLoading()
        {
            base.LocalizeStringsAfterLoading();
            Title = Strings.SelectColumns;
        }
    }
}
