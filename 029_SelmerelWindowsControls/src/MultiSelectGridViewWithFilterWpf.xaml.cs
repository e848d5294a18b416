/*
 * Provides a one-column grid of checkable items with a search box that filters rows by
 * case-insensitive prefix. Assigning Items wraps them in their default collection view and
 * attaches the filter. Each text change sets SearchTerm, which refreshes the view and resyncs the
 * select-all box. The select-all box acts only on rows that pass the filter. SelectedItems reads
 * the whole collection, so checked rows hidden by the filter are still returned.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Selmerel.BaseControls;
using static Selmerel.Localization.Localizable;


namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for MultiSelectGridViewWithFilterWpf.xaml
    /// </summary>
    public partial class MultiSelectGridViewWithFilterWpf : BaseUserControlWPF, INotifyPropertyChanged
    {
        private ObservableCollection<CheckableItem> _items;
        private string _columnHeader;
        private string _searchTerm;

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<CheckableItem> Items
        {
            get => _items;
            set
            {
                _items = value;
                OnPropertyChanged(nameof(Items));
                // The default view is shared by every binding to the same collection, so the
                // filter also applies to them. Items must be set before any search text arrives,
                // because SearchTerm uses ItemsView.
                ItemsView = CollectionViewSource.GetDefaultView(Items);
                ItemsView.Filter = FilterItems;
            }
        }

        public ICollectionView ItemsView { get; private set; }

        public string ColumnHeader
        {
            get => _columnHeader;
            set
            {
                _columnHeader = value;
                textColumn.Header = _columnHeader;
                OnPropertyChanged(nameof(ColumnHeader));
            }
        }

        public string SearchTerm
        {
            get => _searchTerm;
            set
            {
                _searchTerm = value;
                OnPropertyChanged(nameof(SearchTerm));
                ItemsView.Refresh();
                // The Any check keeps an empty filtered view unchecked, since All on an empty
                // sequence is true.
                selectAllCheckBox.IsChecked = ItemsView.Cast<CheckableItem>().Any() && ItemsView.Cast<CheckableItem>().All(item => item.IsSelected == true);
            }
        }

        public IEnumerable<string> SelectedItems
        {
            // Only items with IsSelected exactly true count, so null or false are left out. The
            // query is evaluated on each read.
            get { return Items.Where(item => item.IsSelected == true).Select(item => item.Text); }
        }
        public MultiSelectGridViewWithFilterWpf()
        {
            InitializeComponent();

            // The XAML bindings resolve against this control's own properties.
            DataContext = this;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void searchTextBox_TextChanged(object sender, System.EventArgs e)
        {
            SearchTerm = searchTextBox.Text;
        }

        private void SelectAllCheckBox_Click(object sender, RoutedEventArgs e)
        {
            foreach (var item in ItemsView.Cast<CheckableItem>())
            {
                // Only filtered-in items change; a null IsChecked is treated as false.
                item.IsSelected = (sender as CheckBox)?.IsChecked ?? false;
            }
        }

        private bool FilterItems(object obj)
        {
            // Blank search shows everything; for example, "ord" matches "OrderId" but not
            // "SortOrder".
            return obj is CheckableItem item && (string.IsNullOrWhiteSpace(SearchTerm) || item.Text.StartsWith(SearchTerm, System.StringComparison.OrdinalIgnoreCase));
        }

        protected override void LocalizeStrings()
        {         
            // Only the field is written, so textColumn.Header and PropertyChanged are not updated
            // until the ColumnHeader setter runs.
            _columnHeader = Strings.Column;

        }

        private void DataGrid_OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The search box height plus 40 is subtracted; for example, a 400 group box with a 24
            // search box gives a 336 grid.
            dataGrid.Height = multiSelectGridGroupBox.ActualHeight - searchTextBox.ActualHeight - 40;
        }

        private void searchTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Marking Enter handled stops it from routing further up the element tree.
                e.Handled = true;
            }
        }
    }
}
