/*
 * Shows a Filter's elements as read-only grid rows of path and criteria text, with each row's
 * error text taken from verifying its element. Setting Filter rebuilds every row, and UpdateGrid
 * patches a single row in place. Row N is always treated as Filter.Elements[N], so deleting a row
 * removes the element at that index and raises FilterElementValueChanged. The context menu is one
 * bar-manager menu shared by every grid, and a static field tracks which filter control its
 * commands were built for.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using static Selmerel.Localization.Localizable;
using Selmerel.Query;
using Selmerel.WindowsControls;
using QuaneniaSoftware.UIStudio.Bar;
using Selmerel.IDE;
using Selmerel.Core;

namespace Selmerel.TransferControls
{
    public partial class QueryFilterListGrid : SelmerelDataGridView
    {
        private const string _MenuName = "FilterListGridPopupMenu";
        private Filter _Filter;

        public QueryFilterControl FilterControl { get; set; }

        public Filter Filter
        {
            get { return _Filter; }
            set
            {
                // Assigning, even the same filter again, clears the rows and rebuilds them from
                // the elements.
                _Filter = value;
                RefreshGrid();
            }
        }

        public QueryFilterListGrid()
        {
            InitializeComponent();
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            CurrentCellDirtyStateChanged += FilterListGrid_CurrentCellDirtyStateChanged;
            UserDeletingRow += QueryFilterListGrid_UserDeletingRow;
            UserDeletedRow += QueryFilterListGrid_UserDeletedRow;
            DataError += QueryFilterListGrid_DataError;
            RowsAdded += QueryFilterListGrid_RowsAdded;
        }

        /// <summary>
        /// Checks the control itself first, then each Parent in turn, and returns null once the
        /// chain runs out without a match.
        /// </summary>
        private QueryFilterControl GetQueryFilterControl(Control control)
        {
            if (control == null) return null;
            if (control is QueryFilterControl) return control as QueryFilterControl;
            return GetQueryFilterControl(control.Parent);
        }

        private void DeleteFilterElement(int index)
        {
            // The row index is used directly as the element index, which holds because RefreshGrid
            // adds one row per element in list order.
            Filter.Elements.RemoveAt(index);
            RaiseFilterElementValueChanged();
        }

        private void RaiseFilterElementValueChanged()
        {
            FilterElementValueChanged?.Invoke(this);
        }

        private void QueryFilterListGrid_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            // The placeholder new row has no element behind it, so only real rows remove an
            // element.
            if (!e.Row.IsNewRow)
                DeleteFilterElement(e.Row.Index);
        }

        /// <summary>
        /// The menu is shared by name through the bar manager. Its commands are rebuilt whenever
        /// a grid in a different filter control shows it.
        /// </summary>
        protected override void ShowPopupMenu()
        {
            var filterControl = GetQueryFilterControl(Parent);
            // The first grid to show the menu creates and registers it under the shared name.
            if (!IdeManager.Instance.BarManager.PopupMenus.Contains(_MenuName))
            {
                var menu = new PopupMenuBase(_MenuName, IdeManager.Instance);
                IdeManager.Instance.BarManager.PopupMenus.Add(menu);
                var builder = new FilterToolbarBuilder(IdeManager.Instance, filterControl);
                builder.BuildFilterListPopupMenu(menu.CommandLinks);
                _MenuFilterControl = filterControl;
            }
            var popup = (PopupMenuBase)IdeManager.Instance.BarManager.PopupMenus[_MenuName];
            if (_MenuFilterControl != filterControl)
            {
                popup.CommandLinks.Clear();
                var builder = new FilterToolbarBuilder(IdeManager.Instance, filterControl);
                builder.BuildFilterListPopupMenu(popup.CommandLinks);
                _MenuFilterControl = filterControl;
            }
            popup.Show(this);
        }

        /// <summary>
        /// Static, so every grid compares against the same record of whose commands the shared menu
        /// holds.
        /// </summary>
        private static QueryFilterControl _MenuFilterControl;

        public void RefreshGrid()
        {
            // While this is set, the dirty-state handler skips committing edits.
            _Refreshing = true;
            Rows.Clear();
            if (Filter == null) return;
            foreach (FilterElement item in Filter.Elements)
            {
                AddGridRow(item);
            }
            // Errors are set in a second pass, after all rows exist, so every index passed to
            // SetError has a row.
            for (var i = 0; i < Filter.Elements.Count; i++)
            {
                SetError(i);
            }
            _Refreshing = false;
        }

        public void UpdateGrid(int index)
        {
            UpdateGrid(index, true);
        }

        /// <summary>
        /// Writes a cell only when its text differs, so unchanged cells are left alone; for
        /// example, UpdateGrid(2, false) refreshes row 2 from Elements[2] and leaves its error text
        /// as it was.
        /// </summary>
        public void UpdateGrid(int index, bool checkErrors)
        {
            var row = Rows[index];
            var element = Filter.Elements[index];
            if (element.PathString != (string)row.Cells[Path.Name].Value)
                row.Cells[Path.Name].Value = element.PathString;
            // The criteria text comes from the element's operator, which formats the RangeFrom and
            // RangeTo bounds.
            var detail = QbeOperatorList.Instance[element.Operator].GetDetail(element.RangeFrom, element.RangeTo);
            if (detail != (string)row.Cells[Criteria.Name].Value)
                row.Cells[Criteria.Name].Value = detail;
            if (checkErrors)
                SetError(index);
        }

        public void SetError(int rowIndex)
        {
            var filterElement = Filter.Elements[rowIndex];
            var context = new VerificationContext();
            // Only the first verification message is shown, and no messages clears the row's error
            // text.
            filterElement.Verify(context, -1, null);
            if (context.Messages.Count > 0)
            {
                Rows[rowIndex].ErrorText = context.Messages[0].Message;
            }
            else
            {
                Rows[rowIndex].ErrorText = string.Empty;
            }
        }

        public void AddGridRow(FilterElement item)
        {
            var detail = QbeOperatorList.Instance[item.Operator].GetDetail(item.RangeFrom, item.RangeTo);
            // Value order matches the column order, Path then Criteria.
            object[] values = new object[] { item.PathString, detail };
            Rows.Add(values);
        }

        bool _Refreshing;

        private void FilterListGrid_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (_Refreshing) return;
            CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        public event FilterElementValueChanged FilterElementValueChanged;
        private void QueryFilterListGrid_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // The row and column indexes are filled into the message, and cancelling stops the
            // grid from raising the exception itself.
            InfoBox.ShowError(e.Exception, string.Format(Messages.ErrorInGridCellP0P1ReasonP2.Text, e.RowIndex, e.ColumnIndex, e.Exception));
            e.Cancel = true;
        }

        private void QueryFilterListGrid_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            // Each add checks the row just before the new one; for example, adding the row at
            // index 2 sets the error for index 1, and the first row added is skipped because Count
            // is then 1.
            if (Rows.Count > 1)
                SetError(e.RowIndex - 1);
        }

        private void QueryFilterListGrid_UserDeletedRow(object sender, DataGridViewRowEventArgs e)
        {
        }
    }
}
