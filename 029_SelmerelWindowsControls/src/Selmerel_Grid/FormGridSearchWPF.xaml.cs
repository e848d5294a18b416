/*
 * Search window bound to one SelmerelDataGridWpf. The embedded search control finds matches
 * through a FindInGridWPF built over the grid, and each hit it reports is scrolled into view and
 * selected. Handlers on the search control are attached on Loaded and detached on Unloaded. Hits
 * are shown with the grid in Single selection mode, while Extended mode is set at construction and
 * put back on unload.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;

namespace Selmerel.WindowsControls.Selmerel_Grid
{
    /// <summary>
    /// Interaction logic for FormGridSearchWPF.xaml /// 
    /// </summary>
    public partial class FormGridSearchWPF : BaseWindowWpf
    {
        public override bool ShowMaximizeButton => false;

        public FormGridSearchWPF(SelmerelDataGridWpf grid)
        {
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;

            Grid = grid;

            if (Grid != null)
            {
                Grid.SelectionMode = DataGridSelectionMode.Extended;
            }

            // The finder is built once here, so assigning Grid later does not change it; a null
            // grid leaves the search control without a finder.
            controlSearchWpf.FindInControl = GetControlFind();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
       
             controlSearchWpf.OnSelectObject += SelectObject;
             controlSearchWpf.RequestClose += ControlSearchWpfOnRequestClose;

        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            controlSearchWpf.OnSelectObject -= SelectObject;
            controlSearchWpf.RequestClose -= ControlSearchWpfOnRequestClose;

            if (Grid != null)
            {
                // Restores multi-selection, which SelectObject switched to Single while showing
                // hits.
                Grid.SelectionMode = DataGridSelectionMode.Extended;
            }
        }

        private void ControlSearchWpfOnRequestClose(object sender, EventArgs e)
        {
            Close();
        }

        public SelmerelDataGridWpf Grid { get; set; }

        private FindInControlWPF GetControlFind()
        {
            if (Grid == null)
                return null;

            return new FindInGridWPF(Grid, controlSearchWpf.FindOptions);
        }

        /// <summary>
        /// Switches the grid to Single selection first; a CellDetails hit selects its row in
        /// full-row mode or its cell otherwise, and any other object is treated as the row item
        /// itself.
        /// </summary>
        private void SelectObject(object nextObject, EventArgs eventArgs)
        {
            if (Grid == null || nextObject == null) return;

            Grid.SelectionMode = DataGridSelectionMode.Single;

            CellDetails cellDetails;
            if (nextObject is CellDetails details)
            {
                cellDetails = details;
            }
            else
            {
                SelectRow(nextObject);
                return;
            }

            if (Grid.SelectionUnit == DataGridSelectionUnit.FullRow)
            {
                var row = cellDetails.Drv;
                SelectRow(row);
            }
            else
            {
                SelectCell(cellDetails);
            }
        }

        private DataGridCellInfo? GetCellInfo(CellDetails cellDetails)
        {
            // A column index of -1 yields null, and the hit is then skipped by SelectCell.
            if (Grid == null || cellDetails.Index == -1) return null;

            var col = Grid.Columns[cellDetails.Index];
            return new DataGridCellInfo(cellDetails.Drv, col);
        }

        private void SelectCell(CellDetails cellDetails)
        {
            if (Grid == null) return;

            var cellInfo = GetCellInfo(cellDetails);
            if (cellInfo == null) return;

            Grid.ScrollIntoView(cellInfo.Value.Item, cellInfo.Value.Column);

            // Adds the cell only when it is not already selected, so a repeated hit does not add
            // it twice.
            if (!Grid.SelectedCells.Contains(cellInfo.Value))
                Grid.SelectedCells.Add(cellInfo.Value);
        }

        private void SelectRow(object row)
        {
            if (Grid == null) return;

            // Scrolls the row into view before it becomes the selected item.
            Grid.ScrollIntoView(row);
            Grid.SelectedItem = row;
        }
    }
}
