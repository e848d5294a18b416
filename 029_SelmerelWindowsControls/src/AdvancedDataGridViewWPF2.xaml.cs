/*
 * WPF data grid whose columns carry ADGVHeader headers; it turns the state of each header's filter
 * and sort menu into combined FilterString and SortString values and raises FilterStringChanged or
 * SortStringChanged when they change. Columns are expected to go through SetDataGridColumnData or
 * the CreateAdvanced helpers, which wire the menu events and register the column in
 * _columnDataPairs, the map CreateFilterString uses to find columns by property name. Menu events
 * keep _filterOrder and _sortOrder in the order columns were last filtered or sorted. Changing
 * ItemsSource clears filters, sorts and the record of menus already filled. A separate checkbox
 * column with a header CheckBox can set every row at once and reflects whether all rows are
 * checked.
 */
using Selmerel.BaseControls;
using Selmerel.UserInterface;
using Selmerel.UserInterface.WPFWrappers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Pairs a filter menu with the grid column it belongs to.
    /// </summary>
    public class AdgvFilterEventArgs : EventArgs
    {
        public AdgvFilterEventArgs(ADGVFilterMenuWPF filterMenu,
                                   DataGridColumn column)
        {
            FilterMenu = filterMenu;
            Column = column;
        }

        public ADGVFilterMenuWPF FilterMenu { get; }

        public DataGridColumn Column { get; }
    }

    public class AdvancedDataGridViewWPF: SelmerelDataGridWpf
    {
        #region Variables/Constructors

        /// <summary>
        /// These defaults are read in CreateColumnHeader, so changing them later affects only
        /// headers created afterwards.
        /// </summary>
        public AdvancedDataGridViewWPF()
        {
            DefaultCellBehavior = AdgvColumnHeaderCellBehavior.SortingFiltering;
            DefaultDateTimeGrouping = ADGVFilterMenuDateTimeGrouping.Second;
            HeadersVisibility = DataGridHeadersVisibility.Column;
        }

        /// <summary>
        /// Row field read by SetHeaderCheckbox and the only column name that method reacts to.
        /// </summary>
        public const string SelectAllColumn = "SelectAll";
        /// <summary>
        /// Both events start with an empty handler, so the setters can invoke them without a null
        /// check.
        /// </summary>
        public event EventHandler SortStringChanged = delegate { };
        public event EventHandler FilterStringChanged = delegate { };
        /// <summary>
        /// Sort and filter order lists hold DataPropertyName values; on each change a name is
        /// removed and re-added, so the most recently changed column is last.
        /// </summary>
        private readonly List<string> _sortOrder = new List<string>();
        /// <summary>
        /// Filled by SetDataGridColumnData; Dictionary.Add throws if the same column object is
        /// registered twice.
        /// </summary>
        private Dictionary<DataGridColumn, ColumnData> _columnDataPairs = new Dictionary<DataGridColumn, ColumnData>();
        private readonly List<string> _filterOrder = new List<string>();
        /// <summary>
        /// Property names whose menus were already filled since the last ItemsSource change;
        /// Menu_DropdownOpened reopens those without reloading values.
        /// </summary>
        private readonly List<string> _readyToShowFilters = new List<string>();
        private string _sortString;
        private string _filterString;
        #endregion

        /// <summary>
        /// Null or whitespace is stored as null and read back as an empty string, so readers never
        /// get null; SortStringChanged fires only when the normalized value differs, e.g. setting "
        /// " when nothing is set raises nothing.
        /// </summary>
        public string SortString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_sortString)) return _sortString;
                return "";
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (value == _sortString)
                    return;

                _sortString = value;
                SortStringChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same normalization and change rule as SortString; the setter is private, so the value
        /// only comes from Menu_FilterChanged or ClearFilter.
        /// </summary>
        public string FilterString
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(_filterString)) return _filterString;
                return "";
            }
            private set
            {
                if (string.IsNullOrWhiteSpace(value))
                    value = null;
                if (value == _filterString)
                    return;

                _filterString = value;
                FilterStringChanged(this, new EventArgs());
            }
        }

        public ADGVFilterMenuDateTimeGrouping DefaultDateTimeGrouping { get; set; }

        public AdgvColumnHeaderCellBehavior DefaultCellBehavior { get; set; }

        /// <summary>
        /// A null column applies the behavior to every column with an ADGVHeader; a column not in
        /// this grid is ignored. Header icons only reflect the new behavior at their next filter or
        /// sort change.
        /// </summary>
        public void SetFilterBehavior(AdgvColumnHeaderCellBehavior behavior, DataGridColumn column = null)
        {
            if (column == null)
            {
                foreach (DataGridColumn item in Columns)
                {
                    if(item.Header is ADGVHeader h) h.CellBehavior = behavior;
                }
            }
            else
            {
                if (!Columns.Contains(column)) return;
                if (column.Header is ADGVHeader h) h.CellBehavior = behavior;
            }
        }

        /// <summary>
        /// With fireEvent the reset goes through the SortString setter and raises SortStringChanged
        /// if a sort was set; without it only the field is cleared and nothing is raised. Header
        /// menus are always cleared without their own events.
        /// </summary>
        public void ClearSort(bool fireEvent = false, DataGridColumn column = null)
        {
            if (column == null)
            {
                foreach (var c in FilterCells)
                {
                    c.ClearSorting();
                }
                _sortOrder.Clear();
            }
            else
            {
                if (!Columns.Contains(column)) return;
                if (column.Header is ADGVHeader h)
                {
                    h.ClearSorting();
                    _sortOrder.Remove(h.Data.DataPropertyName);
                }
            }
            if(fireEvent)SortString = null;
            else  _sortString = null;
        }

        /// <summary>
        /// Re-evaluated on every access; columns with a CheckBox or other header are skipped.
        /// </summary>
        private IEnumerable<ADGVHeader> FilterCells =>
            Columns.Cast<DataGridColumn>()
                .Where(c => c.Header is ADGVHeader)
                .Select(c => c.Header as ADGVHeader);

        /// <summary>
        /// New data makes cached menu values and active sorts and filters stale; both clears run
        /// with fireEvent false, so no change events follow.
        /// </summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            _readyToShowFilters.Clear();
            ClearFilter();
            ClearSort();
        }

        /// <summary>
        /// Mirrors ClearSort: one column or all, with the string reset raising FilterStringChanged
        /// only when fireEvent is true.
        /// </summary>
        public void ClearFilter(bool fireEvent = false, DataGridColumn column = null)
        {
            if (column == null)
            {
                foreach (var c in FilterCells)
                {
                    c.ClearFilter();
                }
                _filterOrder.Clear();
            }
            else
            {
                if (Columns.Contains(column) && column.Header is ADGVHeader h)
                {
                    h.ClearFilter();
                    _filterOrder.Remove(h.Data.DataPropertyName);
                }
            }
            if(fireEvent)FilterString = null;
            else _filterString = null;
        }

        /// <summary>
        /// Builds a two-way bound checkbox column headed by a CheckBox that toggles all rows.
        /// HeaderCheckBox and the binding path are single fields, so each call replaces the
        /// previously tracked header.
        /// </summary>
        public DataGridColumn CreateCheckBoxHeaderColumn(string bindingPath)
        {
            var column = new DataGridCheckBoxColumn
            {
                Binding = new Binding(bindingPath) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay }
            };
            HeaderCheckBox = new CheckBox
            {
                IsThreeState = false,
                HorizontalAlignment = HorizontalAlignment.Center
            };
            HeaderCheckBox.Click += CheckBox_Click;

            column.Header = HeaderCheckBox;
            _checkBoxColumnBindingPath = bindingPath;
            ApplyHeaderStyles(column);
            ApplyEditingElementStyle(column);
            return column;
        }

        private void ApplyEditingElementStyle(DataGridCheckBoxColumn column)
        {
            // One style serves display and editing and hooks Checked and Unchecked on every cell
            // checkbox, so any row change recomputes the header state. FindResource throws if the
            // CheckBoxStyle resource is absent.
            var editingStyle = new Style(typeof(CheckBox), (Style)FindResource("CheckBoxStyle"));
            editingStyle.Setters.Add(new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Center));
            editingStyle.Setters.Add(new EventSetter(CheckBox.CheckedEvent, new RoutedEventHandler(OnCheckBoxClicked)));
            editingStyle.Setters.Add(new EventSetter(CheckBox.UncheckedEvent, new RoutedEventHandler(OnCheckBoxClicked)));

            column.ElementStyle = editingStyle;
            column.EditingElementStyle = editingStyle;
        }
        
        private void OnCheckBoxClicked(object sender, RoutedEventArgs e)
        {
            // Skipped while CheckBox_Click writes all rows, so the header is not recomputed once
            // per row.
            if (_headerCheckboxClicked) return;
            var checkedFields = Items.Cast<object>()
                .Select(item => new { item, rowView = item as DataRowView })
                .Where(a => a.rowView != null && Convert.ToBoolean(a.rowView[_checkBoxColumnBindingPath]))
                .Select(a => a.rowView);

            // Checked only when there are items and every one is a DataRowView whose bound field
            // is true; e.g. 3 rows with 2 true gives 2 >= 3, false.
            HeaderCheckBox.IsChecked = Items.Count > 0 && checkedFields.Count() >= Items.Count;
        }

        CheckBox HeaderCheckBox;
        string _checkBoxColumnBindingPath;

        private bool _headerCheckboxClicked;

        private void ApplyHeaderStyles(DataGridCheckBoxColumn column)
        {
            column.HeaderStyle = new Style(typeof(DataGridColumnHeader));
            column.HeaderStyle.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            column.HeaderStyle.Setters.Add(new Setter(BackgroundProperty, (SolidColorBrush)FindResource("ADGVGridHeader")));
        }

        /// <summary>
        /// The lambdas capture data and column, so each handler knows which column raised it.
        /// Defaults are applied after the handlers are attached. The header style stretches the
        /// header content across the column and needs the ADGVGridHeader and
        /// ADGVGridHeaderForeground brush resources.
        /// </summary>
        public ADGVHeader CreateColumnHeader(DataGridColumn column,
            ColumnData data)
        {
            ADGVHeader header = new ADGVHeader
            {
                Text = data.HeaderText,
                Data = data,
                Column = column
            };
            header.FilterMenu.FilterChanged += (sender, e) =>
            {
                Menu_FilterChanged(sender, e, data.DataPropertyName, column);
            };
            header.FilterMenu.SortChanged += (sender, e) =>
            {
                Menu_SortChanged(sender, e, data.DataPropertyName, column);

            };
            header.FilterMenu.DropdownOpened += (sender, e) =>
            {
                Menu_DropdownOpened(header.FilterMenu, e, data, column);
            };

            header.DateTimeGrouping = DefaultDateTimeGrouping;
            header.CellBehavior = DefaultCellBehavior;

            column.HeaderStyle = new Style(typeof(DataGridColumnHeader));
            column.HeaderStyle.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Stretch));
            column.HeaderStyle.Setters.Add(new Setter(BackgroundProperty, (SolidColorBrush)FindResource("ADGVGridHeader")));
            column.HeaderStyle.Setters.Add(new Setter(ForegroundProperty, (SolidColorBrush)FindResource("ADGVGridHeaderForeground")));
            return header;
        }

        /// <summary>
        /// Menus of columns no longer in the grid are ignored. A still-filtered column moves to the
        /// end of _filterOrder, an unfiltered one is dropped, and the whole filter string is
        /// rebuilt from all headers.
        /// </summary>
        private void Menu_FilterChanged(object sender, EventArgs e, string columnName, DataGridColumn column)
        {
            if (!Columns.Contains(column)) return;

            ADGVFilterMenuWPF menu = sender as ADGVFilterMenuWPF;

            _filterOrder.Remove(columnName);

            if (menu.ActiveFilterType != ADGVFilterType.None)
            {
                _filterOrder.Add(columnName);
            }

            FilterString = CreateFilterString();
            SetHeaderCheckbox(SelectAllColumn);
        }

        /// <summary>
        /// Same reordering as for filters, but the sort string is edited in place by
        /// CreateSortString rather than rebuilt from _sortOrder.
        /// </summary>
        private void Menu_SortChanged(object sender, EventArgs e, string columnName, DataGridColumn column)
        {
            if (!Columns.Contains(column)) return;

            ADGVFilterMenuWPF menu = sender as ADGVFilterMenuWPF;

            _sortOrder.Remove(columnName);

            if (menu.ActiveSortType != ADGVSortType.None)
            {
                _sortOrder.Add(columnName);
            }

            SortString = CreateSortString(menu, columnName);
            SetHeaderCheckbox(SelectAllColumn);
        }

        /// <summary>
        /// Returns at once while the header checkbox is writing rows, or for any column name other
        /// than SelectAllColumn.
        /// </summary>
        public void SetHeaderCheckbox(string colName)
        {
            if (_headerCheckboxClicked || colName != SelectAllColumn) return;
            var trueRows = Items.Cast<DataRowView>().Where(r => Convert.ToBoolean(r[SelectAllColumn]));

            if (Columns.Count >= 0) return;
            HeaderCheckBox.IsChecked = Items.Count > 0 && trueRows.Count() >= Items.Count;
        }

        /// <summary>
        /// Joins the filter of each name in _filterOrder, in that order, with AND; names with no
        /// registered column or whose header has no active filter are skipped.
        /// </summary>
        private string CreateFilterString()
        {
            StringBuilder builder = new StringBuilder("");
            foreach (string name in _filterOrder)
            {
                var col = Columns.FirstOrDefault(column => _columnDataPairs.TryGetValue(column, out var columnData) && columnData.DataPropertyName == name);

                if (col != null)
                {
                    var data = _columnDataPairs[col];
                    if (col?.Header is ADGVHeader h && h.ActiveFilterType != ADGVFilterType.None)
                    {
                        // The header's filter string is used as a format, so any {0} in it becomes
                        // the column's DataPropertyName.
                        builder.AppendFormat("(" + h.FilterString + ") AND ", data.DataPropertyName);
                    }
                }
            }

            // Cuts the last four characters of the trailing separator, e.g. "(A) AND (B) AND "
            // becomes "(A) AND (B) "; an empty builder stays empty.
            if (builder.Length > 4)
                builder.Length -= 4;
            return builder.ToString();
        }

        /// <summary>
        /// Splits the current string on ", ", removes the entry starting with "[columnName]", and
        /// appends the new entry at the end when sorting is active. Example with entries like "[A]
        /// ASC": "[A] ASC, [B] DESC" with A changed to DESC gives "[B] DESC, [A] DESC".
        /// </summary>
        private string CreateSortString(ADGVFilterMenuWPF menu, string columnName)
        {
            if (SortString == null) SortString = "";

            List<string> splitted = SortString.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();

            int index = splitted.FindIndex(s => s.StartsWith("[" + columnName + "]"));
            if (index != -1)
            {
                splitted.RemoveAt(index);
            }

            if (menu.ActiveSortType != ADGVSortType.None)
            {
                // The menu's sort string is a format whose {0} is replaced with the column name.
                string item = string.Format(menu.SortString, columnName);
                splitted.Add(item);
            }

            return string.Join(", ", splitted);
        }

        /// <summary>
        /// The value type is set before any Show call. A menu already opened since the last data
        /// change reopens with Show(false). On first open, Show(true) is used if this column holds
        /// the most recent filter; otherwise the menu is filled with GetValuesForFilter for this
        /// column.
        /// </summary>
        private void Menu_DropdownOpened(object sender, EventArgs e, ColumnData data, DataGridColumn column)
        {
            if (!Columns.Contains(column)) return;

            ADGVFilterMenuWPF menu = sender as ADGVFilterMenuWPF;
            if (menu == null) return;

            menu.DataTypeCore = data.ValueType;

            if (_readyToShowFilters.Contains(data.DataPropertyName))
            {
                menu.Show(false);
                return;
            }

            _readyToShowFilters.Add(data.DataPropertyName);
            if (_filterOrder.Any() && _filterOrder.Last() == data.DataPropertyName)
            {
                menu.Show(true);
            }
            else
                menu.Show(ADGVFilterMenuWPF.GetValuesForFilter(this, data.DataPropertyName));
        }

        /// <summary>
        /// Registers the column and turns off the grid's built-in click sorting, so sort state
        /// lives only in the header menu and SortString.
        /// </summary>
        public void SetDataGridColumnData(DataGridColumn column, ColumnData data)
        {
            column.Header = CreateColumnHeader(column, data);
            column.IsReadOnly = data.ReadOnly;
            column.Width = data.Width;
            column.MinWidth = data.MinimumWidth;
            column.Visibility = data.Visible ? Visibility.Visible : Visibility.Collapsed;
            column.CanUserSort = false;
            _columnDataPairs.Add(column, data);
        }

        public DataGridTextColumn CreateAdvancedTextBoxColumn(ColumnData data)
        {
            DataGridTextColumn column = new DataGridTextColumn();
            SetDataGridColumnData(column, data);
            // A blank DataPropertyName leaves the column unbound.
            if (!string.IsNullOrWhiteSpace(data.DataPropertyName))
                column.Binding = new Binding(data.DataPropertyName);
            return column;
        }

        public DataGridComboBoxColumn CreateAdvancedComboBoxColumn(ColumnData data)
        {
            DataGridComboBoxColumn column = new DataGridComboBoxColumn();
            SetDataGridColumnData(column, data);
            column.DisplayMemberPath = data.DisplayMember;
            column.SelectedValuePath = data.ValueMember;
            if (!string.IsNullOrWhiteSpace(data.DataPropertyName))
                column.SelectedValueBinding = new Binding(data.DataPropertyName);
            return column;
        }

        public DataGridCheckBoxColumn CreateAdvancedCheckBoxColumn(ColumnData data)
        {
            DataGridCheckBoxColumn column = new DataGridCheckBoxColumn();
            SetDataGridColumnData(column, data);
            if (!string.IsNullOrWhiteSpace(data.DataPropertyName))
                column.Binding = new Binding(data.DataPropertyName)
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };
            return column;
        }

        /// <summary>
        /// The column is found through the checkbox's parent, so the CheckBox must sit directly in
        /// a DataGridColumnHeader or nothing happens. Rows are written by the grid column's index
        /// into the DataRowView, which relies on that index matching the table column.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is CheckBox checkbox)) return;
            var dataGridColumn = (checkbox.Parent as System.Windows.Controls.Primitives.DataGridColumnHeader)?.Column;
            var columnIndex = dataGridColumn != null ? Columns.IndexOf(dataGridColumn) : -1;
            if (columnIndex < 0) return;

            // The flag makes OnCheckBoxClicked and SetHeaderCheckbox return early during the bulk
            // write and is reset once every row is set.
            _headerCheckboxClicked = true;
            for (var rowIndex = Items.Count - 1; rowIndex >= 0; rowIndex--)
            {
                if (Items[rowIndex] is DataRowView rowView)
                {
                    rowView[columnIndex] = checkbox?.IsChecked ?? false;
                }
            }
            _headerCheckboxClicked = false;
        }
    }
}
