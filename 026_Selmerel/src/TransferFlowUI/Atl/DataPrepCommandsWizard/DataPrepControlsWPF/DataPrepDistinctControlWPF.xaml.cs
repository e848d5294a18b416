/*
 * Lets the user build a list of column names in a grid, where each row is a combo box over the
 * available columns. Setting DistinctColumnProperties loads the column metadata and the previously
 * chosen names into the ColumnGridWPF helper, rebuilds the single combo column and refills
 * DistinctItems, which the grid is bound to. Reading DistinctColumnProperties pairs the current
 * metadata with whatever names DistinctItems holds at that moment. Column widths are recomputed
 * when the surrounding group box resizes and whenever columns are rebuilt. Removing a row clears
 * the grid's validation errors.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.DataGridViewModels;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF.HelperClasses;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF
{
    public partial class DataPrepDistinctControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Backing list for the grid once properties have been set, with one NameViewModel per
        /// selected column name.
        /// </summary>
        private ObservableCollection<NameViewModel> DistinctItems = new ObservableCollection<NameViewModel>();

        private ColumnGridWPF _ColumnGridWPF { get; set; }
        /// <summary>
        /// The getter builds a new properties object on every read, and the setter rebuilds the
        /// whole grid from the value it is given.
        /// </summary>
        public GridColumnPropertiesWPF DistinctColumnProperties
        {
            get
            {
                var gridProperties = new GridColumnPropertiesWPF(
                    _ColumnGridWPF.ColumnMeta,
                    ExtractCellNamesFromColumnGrid());

                return gridProperties;
            }

            set => UpdateSelectControl(value);
        }

        public DataPrepDistinctControlWPF()
        {
            InitializeComponent();

            // The helper is created over LayoutGrid here, and gets its ColumnMeta and
            // PreviousSelectedColumns later in UpdateSelectControl.
            _ColumnGridWPF = new ColumnGridWPF(LayoutGrid, _ModifiedByRefresh);

            DistinctItems.CollectionChanged += DistinctItems_CollectionChanged;

            GroupBoxLayoutEditor.SizeChanged += GroupBoxLayoutEditor_SizeChanged;
        }


        private void GroupBoxLayoutEditor_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustColumnWidths();
        }

        #region Event Handlers

        private void DistinctItems_CollectionChanged(
            object sender,
            NotifyCollectionChangedEventArgs e)
        {
            // Only Remove actions clear errors. ObservableCollection.Clear raises Reset instead,
            // so ClearItems and AddRowsToGridView do not reach this branch.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                DataGridValidationHelpers.RemoveGridErrors(LayoutGrid);
            }
        }

        #endregion

        /// <summary>
        ///     Clears the existing column and rebuilds columns grid based on collection
        /// </summary>
        /// <param name="columnList"></param>
        private void BuildColumnsForDataGridView(
            IEnumerable<string> columnList)
        {
            LayoutGrid.Columns.Clear();

            // A single combo box column whose cells bind to NameViewModel.Name and offer the
            // entries of columnList.
            LayoutGrid.AddComboBoxColumn("Column Names(s)", columnList, "Name", false, null);
            AdjustColumnWidths();
        }
        private void AdjustColumnWidths()
        {
            // Any exception while measuring or resizing is swallowed, so a resize event never
            // throws, and the widths stay as they were if something fails.
            try
            {
                // Both margins are subtracted twice. For example, an ActualWidth of 400 with left
                // and right margins of 5 leaves 400 - 10 - 10 = 380.
                double totalWidth = GroupBoxLayoutEditor.ActualWidth
                                    - LayoutGrid.Margin.Left * 2
                                    - LayoutGrid.Margin.Right * 2;

                int columnCount = LayoutGrid.Columns.Count;

                if (columnCount > 0)
                {
                    // Each column gets an equal share minus SingleColumnGridWidth, floored at 0.
                    // With one column and the 380 above, that is 380 minus the constant.
                    double singleColumnWidth = Math.Max(0, totalWidth / columnCount - DataPrepConstants.SingleColumnGridWidth);

                    foreach (var column in LayoutGrid.Columns)
                    {
                        column.Width = new DataGridLength(singleColumnWidth);
                    }
                }
            }
            catch
            {
                // ignored
            }
        }


        private void UpdateSelectControl(GridColumnPropertiesWPF properties)
        {
            _ColumnGridWPF.ColumnMeta = properties.GridColumns;
            _ColumnGridWPF.PreviousSelectedColumns = properties.PreviouslySelectedColumns;
            LayoutGrid.CanUserDeleteRows = true;
            LayoutGrid.AutoGenerateColumns = false;
            LayoutGrid.Columns.Clear();
            BuildColumnsForDataGridView(properties.GridColumns);

            // The source is reset to null before it is assigned again, so the grid rebinds even
            // though the same collection instance is reassigned.
            LayoutGrid.ItemsSource = null;
            LayoutGrid.ItemsSource = DistinctItems;

            // Rows are restored from the previously selected columns that were just stored on the
            // helper.
            AddRowsToGridView(_ColumnGridWPF.PreviousSelectedColumns);
        }

        #region Extract

        private IEnumerable<string> ExtractCellNamesFromColumnGrid()
        {
            // ToList takes a snapshot, so later edits in the grid do not change a properties
            // object that has already been returned.
            return DistinctItems.Select(item => item.Name).ToList();
        }

        #endregion

        #region Validation

        public bool IsPanelValid()
        {
            return _ColumnGridWPF.ValidateAllRows();
        }

        #endregion



        private void AddRowsToGridView(IEnumerable<string> columnList)
        {
            // The flag stays raised while rows are added in code, and is lowered only after the
            // last row is in.
            _ModifiedByRefresh = true;

            DistinctItems.Clear();
            foreach (var columnName in columnList)
            {
                DistinctItems.Add(new NameViewModel { Name = columnName });
            }
            _ModifiedByRefresh = false;
        }

        #region Clear

        public void ClearValidationErrors()
        {
            // Pending row and cell edits are cancelled before the items are cleared, so no
            // uncommitted edit is left on a removed row.
            LayoutGrid.CancelEdit(DataGridEditingUnit.Row);
            LayoutGrid.CancelEdit(DataGridEditingUnit.Cell);
            ClearItems();
        }

        private void ClearItems()
        {
            DistinctItems.Clear();
        }
        #endregion


    }
}
