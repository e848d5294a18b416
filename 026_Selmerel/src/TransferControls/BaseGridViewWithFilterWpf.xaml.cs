/*
 * Shows a list in a data grid with a search box and an optional column of check boxes, one per
 * row. The generic subclass takes an ObservableCollection and wraps it in its default collection
 * view, using the virtual FilterItems as the filter. It then rebuilds the columns and binds the
 * grid to the collection. Typing in the search box sets SearchTerm, which raises PropertyChanged,
 * refreshes the view so FilterItems runs again, and updates the header check box. Items must be
 * assigned before SearchTerm changes, because ItemsView stays null until then.
 */
using Selmerel.Core;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.WindowsControls;
using CheckBox = System.Windows.Controls.CheckBox;
using HorizontalAlignment = System.Windows.HorizontalAlignment;
using VerticalAlignment = System.Windows.VerticalAlignment;

namespace Selmerel.TransferControls
{
    public abstract partial class BaseGridViewWithFilterWpf : BaseUserControlWPF, INotifyPropertyChanged
    {
        /// <summary>
        /// Header check box of the check column, created by AddCheckItemsColumn; it stays null
        /// while there is no check column, and SearchTerm tests for that.
        /// </summary>
        private CheckBox _selectAllCheckBox;
        private string _searchTerm;
        protected GroupBox MultiSelectGrid => multiSelectGridGroupBox;
        protected SelmerelDataGridWpf DataGrid => dataGrid;
        protected ContentControl CustomContentControl => CustomContent;

        protected BaseGridViewWithFilterWpf()
        {
            InitializeComponent();
        }

        public ICollectionView ItemsView { get; protected set; }

        /// <summary>
        /// The new modifier hides an inherited PropertyChanged member, so OnPropertyChanged raises
        /// only this event.
        /// </summary>
        public new event PropertyChangedEventHandler PropertyChanged;
        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                _searchTerm = value;
                OnPropertyChanged(nameof(SearchTerm));
                // Refresh runs the view's Filter, which is FilterItems, over every item again, so
                // the filter sees the new term.
                ItemsView.Refresh();

                if (_selectAllCheckBox == null)
                {
                    return;
                }
                
                // The header is checked only when at least one item is visible and every visible
                // item is checked. With three visible rows and two checked, it is cleared; if the
                // search hides every row, it is cleared too. Every item must implement ICheckable,
                // or Cast throws.
                _selectAllCheckBox.IsChecked = ItemsView.Cast<ICheckable>().Any()
                                               && ItemsView.Cast<ICheckable>()
                                                   .All(item => item.IsChecked);
            }
        }

        /// <summary>
        /// Init-only, so it is fixed when the control is built; BuildGridColumns reads it each time
        /// Items is assigned.
        /// </summary>
        public bool IsCheckable { get; init; }

        protected void AddCheckItemsColumn()
        {
            var cellTemplate = GetCellTemplate();
            var dataGridTemplateColumn = GetDataGridTemplateColumn();
            // Index 0 puts the check column before the custom columns that BuildGridColumns has
            // just added.
            DataGrid.Columns.Insert(0, dataGridTemplateColumn);

            DataTemplate GetCellTemplate()
            {
                var checkBoxFactory = new FrameworkElementFactory(typeof(CheckBox));
                // Each row's check box calls ItemCheckChanged on click, giving subclasses a hook
                // for each item toggle.
                checkBoxFactory.AddHandler(CheckBox.ClickEvent, new RoutedEventHandler(ItemCheckChanged));
                // TwoWay with a PropertyChanged trigger writes the item's IsChecked at the moment
                // the box toggles, so later reads of IsChecked see the new state.
                checkBoxFactory.SetBinding(CheckBox.IsCheckedProperty, new Binding(nameof(ICheckable.IsChecked))
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                });
                checkBoxFactory.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
                checkBoxFactory.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);

                return new DataTemplate { VisualTree = checkBoxFactory };
            }

            DataGridTemplateColumn GetDataGridTemplateColumn()
            {
                _selectAllCheckBox = new CheckBox()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center
                };

                _selectAllCheckBox.Click += SelectAllCheckBox_Click;
                
                var leftAlignedHeaderStyle = new Style(typeof(DataGridColumnHeader));
                leftAlignedHeaderStyle.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
                leftAlignedHeaderStyle.Setters.Add(new Setter(VerticalContentAlignmentProperty, VerticalAlignment.Center));
                // FindResource throws if no resource with this key can be found from this control.
                leftAlignedHeaderStyle.Setters.Add(new Setter(BackgroundProperty, (SolidColorBrush)FindResource("ADGVGridHeader")));

                var dataGridTemplateColumn = new DataGridTemplateColumn
                {
                    Header = _selectAllCheckBox,
                    CellTemplate = cellTemplate,
                    HeaderStyle = leftAlignedHeaderStyle,
                };

                return dataGridTemplateColumn;
            }
        }       

        /// <summary>
        /// Does nothing by default; subclasses override it to react when a row is ticked or
        /// cleared.
        /// </summary>
        protected virtual void ItemCheckChanged(object sender, RoutedEventArgs e) { }
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        
        protected virtual void searchTextBox_TextChanged(object sender, EventArgs e)
        {
            // Goes through the SearchTerm setter, so filtering and the header update run on every
            // text change.
            SearchTerm = searchTextBox.Text;
        }
        
        /// <summary>
        /// Only items that pass the current filter are changed; rows hidden by the search keep
        /// their state, and items that are not ICheckable are skipped. If the sender's state is
        /// null or the sender is not a CheckBox, the items are cleared.
        /// </summary>
        protected virtual void SelectAllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in ItemsView)
            {
                if (item is ICheckable checkable)
                {
                    checkable.IsChecked = (sender as CheckBox)?.IsChecked ?? false;
                }
            }
        }

        protected void SetGroupBoxHeader(string header)
        {
            multiSelectGridGroupBox.Header = header;
        }
        /// <summary>
        /// The default keeps every item; subclasses override it, usually to match against
        /// SearchTerm.
        /// </summary>
        protected virtual bool FilterItems(object obj) => true;

        private void MultiSelectGridGroupBox_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves the search box height plus 40 pixels. For example, a 300 px group box and a
            // 25 px search box give a 235 px grid; if nothing would be left, the grid height is
            // not changed.
            if (multiSelectGridGroupBox.ActualHeight - searchTextBox.ActualHeight - 40 > 0)
            {
                dataGrid.Height = multiSelectGridGroupBox.ActualHeight - searchTextBox.ActualHeight - 40;
            }
        }
    }

    public abstract class GridViewWithFilterWpf<T> : BaseGridViewWithFilterWpf
    {
        /// <summary>
        /// Backing list of the grid; its default view is ItemsView.
        /// </summary>
        private ObservableCollection<T> _items;

        protected abstract void BuildCustomColumns();
        
        public ObservableCollection<T> Items
        {
            get => _items;
            set
            {
                // The steps run in order: set the view and its filter, rebuild the columns, then
                // bind. WPF uses the same default view for a collection used as ItemsSource, so
                // the filter applies to the grid.
                _items = value;
                OnPropertyChanged("Items");
                ItemsView = CollectionViewSource.GetDefaultView(Items);
                ItemsView.Filter = FilterItems;
                BuildGridColumns();
                DataGrid.ItemsSource = Items;
            }
        }

        private void BuildGridColumns()
        {   
            // Columns are cleared on every assignment so that a new list does not add a second set
            // of columns.
            DataGrid.Columns.Clear();
            BuildCustomColumns();
            if (IsCheckable)
            {
                AddCheckItemsColumn();
            }
        }

        public IEnumerable<T> CheckedItems
        {
            get
            {
                if(!IsCheckable)
                    return Enumerable.Empty<T>();

                // Reads Items, not ItemsView, so checked items that the search hides are still
                // returned.
                return Items.OfType<ICheckable>().Where(item => item.IsChecked).Cast<T>();
            }
        }
    }
}
