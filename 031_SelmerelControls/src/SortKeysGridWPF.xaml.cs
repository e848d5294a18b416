/*
 * Edits the SortKeys list of a data-flow sort step in a two-column grid of field and sort order.
 * RefreshView rebuilds the columns and fills an observable copy of SortKeys as the grid's source.
 * Edits, added or loaded rows and removals then copy the whole grid contents back into SortKeys,
 * except while _modifiedByRefresh is set during that rebuild. Once the grid has loaded, rows
 * naming a field that is not among the available fields are marked with an error, and the mark is
 * cleared again when the user picks another combo box entry.
 */
using QuaneniaSoftware.Windows.Controls.DataGrid;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.WPF;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Localization;

namespace Selmerel.Controls
{
    /// <summary>
    /// Interaction logic for SortKeysGridWPF.xaml
    /// </summary>
    public partial class SortKeysGridWPF : BaseDataFlowItemEditorControlWPF
    {
        private readonly string _fieldName = Localizable.Strings.Field;
        private readonly string _sortOrder = Localizable.Strings.SortOrder;
        private bool _modifiedByRefresh;
        /// <summary>
        /// Serves as the grid's ItemsSource. Of its own change notifications, only Remove triggers
        /// a copy back to SortKeys.
        /// </summary>
        private ObservableCollection<SortKey> ObservableSortKeys = new ObservableCollection<SortKey>();

        public SortKeysGridWPF()
        {
            InitializeComponent();
            grid.ColumnWidth = 200;
            grid.CellEditEnding += Grid_CellValueChanged;
            grid.AddingNewItem += Grid_UserAddedRow;
            grid.LoadingRow += Grid_LoadingRow;
            ObservableSortKeys.CollectionChanged += ObservableSortKeys_CollectionChanged;
            //This event is added so that we validate after MappingService has performed auto-mapping.
            grid.Loaded += Grid_Loaded;
            grid.ComboBoxSelectionChanged += Grid_ComboBoxSelectionChanged;
        }

        private void Grid_ComboBoxSelectionChanged(object sender, ComboSelectionEventArgs e)
        {
            // Any combo box selection on the selected row clears that row's error message,
            // including one set by ValidateRows.
            var grid = sender as SelmerelDataGridWpf;
            if (grid != null)
            {
                var row = grid.SelectedRow;

                if (row != null)
                {
                    row.SetRowErrorMessage(string.Empty);
                }
            }
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if(sender is not SelmerelDataGridWpf grid) return;

            ValidateRows(grid);
        }

        private void ValidateRows(SelmerelDataGridWpf grid)
        {
            foreach (var item in grid.Items.OfType<SortKey>())
            {
                // GetFields builds a new list on every call, so here it is rebuilt once for each
                // row.
                if (!GetFields().Contains(item.FieldName)) //If the Field name is not a valid field name.
                {
                    var row = grid.GetRow(item);
                    // A row that GetRow does not return, or one with no ComboBox inside it, is
                    // left without an error mark.
                    var comboBox = row?.FindFirstVisualChild<ComboBox>();
                    
                    if (comboBox != null)
                    {
                        HandleInvalidSortKey(item, comboBox);

                        row.SetRowErrorMessage(Selmerel.Localization.Localizable.Messages.InvalidSortKey.Text);
                    }
                }
            }
        }

        private static void HandleInvalidSortKey(SortKey item, ComboBox comboBox)
        {
            // The unknown name is added to the combo box's own list just long enough to be set as
            // SelectedItem, then removed so it is not offered as a choice. For example, a key on
            // "Amount" while the fields are "Id" and "Name" is selected and then dropped from the
            // list. This happens only when the ItemsSource is a string list.
            if (comboBox.ItemsSource is IList<string> fieldNames && !fieldNames.Contains(item.FieldName))
            {
                fieldNames.Add(item.FieldName);
                comboBox.SelectedItem = item.FieldName;
                fieldNames.Remove(item.FieldName);

                //Adding Tooltip back
                comboBox.ToolTip = new ToolTip
                {
                    Content = Localizable.Messages.InvalidSortKey.Text
                };
            }
        }

        public SortKeyList SortKeys
        {get;set;} = default;

        public event Action OnSortKeysNull;

        public IMetaObject Meta
        {get;set;}

        /// <summary>
        /// Action must be a DataflowItemDataSort or null; a null Action makes this null too.
        /// </summary>
        private DataflowItemDataSort SortAction => (DataflowItemDataSort)Action;

        public event Action OnSortKeysDelete;

        public void RefreshGrid()
        {
            RefreshView();
        }

        private void Grid_CellValueChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Leaving another cell before a field has been chosen is refused. The field cell is
            // skipped, because its choice is committed only after this event.
            if (e.Column != grid.Columns[0] && e.Row.Item is SortKey item && item.FieldName == null)
            {
                InfoBoxWPF.ShowError(Localizable.Messages.PleaseSelectAFieldFirst.Text);
                e.Cancel = true;
            }
            else
            {
                UpdateSortKeys();
            }
        }

        private void Grid_UserAddedRow(object sender, AddingNewItemEventArgs e)
        {
            UpdateSortKeys();
        }

        private void Grid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            UpdateSortKeys();
        }

        private void ObservableSortKeys_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                UpdateSortKeys();
            }
        }

        private void UpdateSortKeys()
        {
            if (_modifiedByRefresh)
            {
                return;
            }

            if (SortKeys is null)
            {
                // With no list attached, subscribers get the chance to supply one through this
                // event. If SortKeys is still null afterwards, the grid contents are not saved.
                OnSortKeysNull?.Invoke();

                if (SortKeys is null) return;
            }

            // The list is replaced wholesale from the grid's source, so order and deletions carry
            // over exactly. With three rows shown, SortKeys ends up holding those three in grid
            // order.
            SortKeys.Clear();
            SortKeys.AddRange(grid.ItemsSource.Cast<SortKey>().ToList());
        }

        private void BuildGrid()
        {
            grid.Columns.Clear();
            // A null Meta, or one with no referenced and no child elements, gets the flat combo
            // box of field names instead of the tree column.
            if (Meta != null && (Meta.Referenced.Count > 0 || Meta.Children.Count > 0))
            {
                grid.AddTreeViewColumn(_fieldName, nameof(SortKey.FieldName), GetNetContext());
            }
            else
            {
                grid.AddComboBoxColumn(_fieldName, GetFields(), nameof(SortKey.FieldName));
            }
            grid.AddComboBoxColumn(_sortOrder, new[] { SortOrder.Ascending, SortOrder.Descending }, nameof(SortKey.SortOrder));
        }

        private IEnumerable<string> GetFields()
        {
            List<string> fields = new List<string>();

            // The sort action's outbound metadata takes precedence over Meta. With neither
            // available, the result is an empty list.
            if (SortAction?.OutboundMeta is null && Meta is null)
            {
                return fields;
            }

            var collection = SortAction?.OutboundMeta?.Elements ?? Meta?.Elements;

            if (collection != null)
            {
                fields.AddRange(collection.Cast<IMetaElement>()
                    .Select(element => element.Name));
            }

            return fields;
        }

        private NetContext GetNetContext()
        {
            var interpreter = new NetInterpreter(false);
            // BuildGrid calls this only when Meta is non-null. Meta is declared under its own name
            // in a fresh interpreter, whose context feeds the tree column.
            interpreter.Declare(Meta.Name, Meta, true);
            return interpreter.Context;
        }

        protected override void RefreshView()
        {
            base.RefreshView();
            // The flag is raised after the base refresh, so grid events caused by rebuilding and
            // refilling do not copy rows back.
            _modifiedByRefresh = true;
            BuildGrid();
            FillGrid();
            _modifiedByRefresh = false;
        }

        private void FillGrid()
        {
            // When SortKeys is null, the observable collection keeps its previous rows.
            if (SortKeys != null)
            {
                // Clear raises a Reset rather than a Remove, so it does not reach UpdateSortKeys.
                ObservableSortKeys.Clear();

                foreach (var sortKey in SortKeys)
                {
                    ObservableSortKeys.Add(sortKey);
                }
            }

            grid.ItemsSource = ObservableSortKeys;
        }
    }
}
