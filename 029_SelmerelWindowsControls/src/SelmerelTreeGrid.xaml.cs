/*
 * User control that shows a DataSet as nested data grids. Each table without a parent relation
 * becomes a top-level group, and rows with related child rows carry nested groups built from those
 * children. Setting DataSource rebuilds the DataViewModel tree, assigns it to treeGrid, raises
 * PropertyChanged and then calls the OnPostDataSource hook. Generated grid columns are replaced by
 * template cells that show an error icon and tooltip through the error converters. Row headers get
 * a row-level error icon, and a copy command puts the selected cells on the clipboard as
 * tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.UserInterface;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Interaction logic for SelmerelTreeGrid.xaml
    /// </summary>
    public partial class SelmerelTreeGrid : BaseUserControlWPF, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Read only when columns are generated, so changing it later does not affect columns that
        /// already exist.
        /// </summary>
        public static readonly DependencyProperty CanUserSortColumnsProperty =
            DependencyProperty.Register("CanUserSortColumns",
                typeof(bool), typeof(SelmerelTreeGrid),
                new PropertyMetadata(false));
        public bool OverrideLocalRestriction { get; set; } = true;
        private object _dataSource;

        private List<DataViewModel> _DataViewModels { get; set; }= new List<DataViewModel>();
        /// <summary>
        /// Declared with new, which hides any PropertyChanged on the base control. In this class
        /// only the DataViewModels setter raises it.
        /// </summary>
        public new event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public bool CanUserSortColumns
        {
            get => (bool) GetValue(CanUserSortColumnsProperty);
            set => SetValue(CanUserSortColumnsProperty, value);
        }

        public SelmerelTreeGrid()
        {
            InitializeComponent();
        }

        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                _dataSource = value;
                // The tree is rebuilt before the hook runs, so overrides of OnPostDataSource see
                // the new DataViewModels.
                FormatDataSource();
                OnPostDataSource();
            }
        }

        protected virtual void OnPostDataSource()
        {
        }

        private void FormatDataSource()
        {
            // A value that is not a DataSet, or one with no tables, leaves the current tree and
            // ItemsSource unchanged.
            if (DataSource is DataSet dataSet && dataSet.Tables.Count > 0)
            {
                var viewList = new List<DataView>();
                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.ParentRelations.Count == 0)
                        viewList.Add(table.DefaultView);
                }
                DataViewModels = CreateHierarchicalViewModel(dataSet);
                treeGrid.ItemsSource = DataViewModels;
            }
        }

        public ImageSource Source { get; set; } = IconManager.GetImage(Localizable.Images.ErrorInfo);

        public List<DataViewModel> DataViewModels
        {
            get
            {
                return _DataViewModels;
            }
            set
            {
                _DataViewModels = value;
                PropertyChanged?.Invoke(this,
                    new System.ComponentModel.PropertyChangedEventArgs(nameof(DataViewModels)));

            }
        }

        public List<DataViewModel> CreateHierarchicalViewModel(DataSet dataSet)
        {
            List<DataViewModel> viewModels = new List<DataViewModel>();

            foreach (DataTable table in dataSet.Tables)
            {
                // Only root tables start groups. Child tables are reached through relations from
                // their parent rows, so they are not listed again at the top level.
                if (table.ParentRelations.Count == 0)
                {
                    // viewModels is passed in so that groups closed early by CreateDataViewModel
                    // land in this list ahead of the returned trailing group.
                    var viewModel = CreateDataViewModel(table.DefaultView, viewModels);
                    // Only add DataViewModel if it has data or non-empty children
                    if (viewModel != null && (viewModel.View.Count > 0 || viewModel.Children.Count > 0))
                    {
                        viewModels.Add(viewModel);
                    }
                }
            }

            return viewModels;
        }

        /// <summary>
        /// Walks the view's rows and copies each one into a group view over a schema clone of the
        /// table. A row with any non-empty child view closes the current group: its children are
        /// built recursively into the group's Children, the group is appended to viewModelList if
        /// it is not empty, and a new group starts. The open group is returned for the caller to
        /// add. Rows A, B (with children) and C give a group [A, B] appended with B's child groups,
        /// and [C] returned.
        /// </summary>
        private DataViewModel CreateDataViewModel(DataView view, List<DataViewModel> viewModelList)
        {
            if (view?.Table == null)
            {
                return null;
            }
            var viewModel = new DataViewModel();
            // Clone copies the schema only, so the new view starts empty and receives rows through
            // ImportRow.
            DataView newView = new DataView(view.Table.Clone());
            viewModel.View = newView;

            foreach (DataRowView item in view)
            {
                newView?.Table?.ImportRow(item.Row);
                bool valueSet = false;

                foreach (DataRelation childViewName in view.Table.ChildRelations)
                {
                    DataView childView = item.CreateChildView(childViewName);
                    if (childView.Count > 0)
                    {
                        valueSet = true;
                        // Passing viewModel.Children makes child groups that close early nest
                        // under this group.
                        var dataViewModel = CreateDataViewModel(childView, viewModel.Children);
                        if (dataViewModel != null && (dataViewModel.View.Count > 0 || dataViewModel.Children.Count > 0))
                        {
                            viewModel.Children.Add(dataViewModel);
                        }
                    }
                }

                // Create new DataViewModel only if we have added a child
                if (valueSet)
                {
                    if (viewModel != null && (viewModel.View.Count > 0 || viewModel.Children.Count > 0))
                    {
                        viewModelList.Add(viewModel);
                    }
                    viewModel = new DataViewModel();
                    newView = new DataView(view.Table.Clone());
                    viewModel.View = newView;
                }
            }

            // The returned group may be empty, for example when the last row had children; callers
            // drop it through their count checks.
            return viewModel;
        }

        protected virtual void DataGrid_AutoGeneratedColumns(object sender, EventArgs e)
        {
            var dataGrid = sender as DataGrid;
            // Generated columns are matched to the table's columns by position.
            var columnsList = (dataGrid?.DataContext as DataViewModel)?.View?.Table?.Columns.Cast<DataColumn>().ToList();
            if (columnsList == null)
            {
                return;
            }

            for (int i = 0; i < dataGrid.Columns.Count; i++)
            {
                // Columns beyond the table's count, and KeyColumn columns, are hidden. The others
                // take the DataColumn's Caption as header, which the error converters then compare
                // with the table columns.
                if (i >= columnsList.Count || columnsList[i] is KeyColumn)
                {
                    dataGrid.Columns[i].Visibility = Visibility.Collapsed;
                }
                else
                {
                    dataGrid.Columns[i].Header = columnsList[i].Caption;
                }
            }
        }

        private void ToggleButton_Process(object sender, RoutedEventArgs e)
        {
            if (sender is ToggleButton button)
            {
                var dataGridRow = DataGridRow.GetRowContainingElement(button);
                // IsChecked false or null collapses the details of the row that holds the button.
                dataGridRow.DetailsVisibility = button.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        protected virtual void selmerelDataGridWpf_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            SelmerelDynamicImage image = new SelmerelDynamicImage()
            {
                Source = Source,
                Width = 12,
                Height = 12,
                Margin = new Thickness(4, 4, 4, 4),
            };
            // Neither binding has a path or a ConverterParameter, so each converter gets the row's
            // data item with no column. The icon shows only for errors set on the row itself, and
            // ErrorToolTipConverter returns null because there is no column.
            image.SetBinding(VisibilityProperty, new Binding()
            {
                Converter = new ErrorVisibilityConverter(),
            });
            image.SetBinding(ToolTipProperty, new Binding()
            {
                Converter = new ErrorToolTipConverter(),
            });

            e.Row.Header = image;
        }

        private void selmerelDataGridWpf_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Each generated column is replaced by a template column whose cell shows the error
            // icon followed by the value text.
            DataGridTemplateColumn column = new DataGridTemplateColumn()
            {
                CanUserSort = CanUserSortColumns
            };
            DataTemplate dataTemplate = new DataTemplate();

            FrameworkElementFactory textBlock = new FrameworkElementFactory(typeof(TextBlock));
            // The new column itself is the ConverterParameter, so the converters read the Header
            // that DataGrid_AutoGeneratedColumns later gives it.
            textBlock.SetBinding(TextBlock.ToolTipProperty, new Binding()
            {
                Converter = new ErrorToolTipConverter(),
                ConverterParameter = column
            });

            FrameworkElementFactory image = new FrameworkElementFactory(typeof(SelmerelDynamicImage));
            FrameworkElementFactory stackPanel = new FrameworkElementFactory(typeof(StackPanel));

            // The text binds by the generated property name, which is the data column's name.
            textBlock.SetBinding(TextBlock.TextProperty,
                new Binding(e.PropertyName));

            image.SetValue(Image.SourceProperty, Source);
            image.SetValue(Image.MarginProperty, new Thickness(0, 0, 5, 0));
            image.SetValue(Image.WidthProperty, 12d);
            image.SetValue(Image.HeightProperty, 12d);
            image.SetBinding(VisibilityProperty, new Binding()
            {
                Converter = new ErrorVisibilityConverter(),
                ConverterParameter = column
            });
            image.SetBinding(ToolTipProperty, new Binding()
            {
                Converter = new ErrorToolTipConverter(),
                ConverterParameter = column
            });

            stackPanel.AppendChild(image);
            stackPanel.AppendChild(textBlock);
            stackPanel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            dataTemplate.VisualTree = stackPanel;

            column.CellTemplate = dataTemplate;
            // SortMemberPath is copied from the generated column, so sorting still uses the
            // underlying data column.
            column.SortMemberPath = e.Column.SortMemberPath;
            e.Column = column;
        }

        private void CanExecuteCopyCommandHandler(object sender, CanExecuteRoutedEventArgs e)
        {
            var grid = e.OriginalSource as SelmerelDataGridWpf;
            // Copy is enabled only when at least one cell is selected.
            e.CanExecute = grid.SelectedCells.Count > 0;
        }

        private void CopyCommandHandler(object sender, ExecutedRoutedEventArgs e)
        {
            var grid = e.OriginalSource as SelmerelDataGridWpf;
            var selectedCells = grid?.SelectedCells;
            var text = new System.Text.StringBuilder();

            if (selectedCells == null) return;

            // prevRow starts as null, so no line break comes before the first row. A new line
            // starts whenever a cell's row differs from the previous cell's row.
            DataRowView prevRow = null;
            foreach (var item in selectedCells)
            {
                var rowView = item.Item as DataRowView;
                // The column's position in Columns is used as the index into the row, so it
                // follows the table's column order rather than the displayed order.
                var columnIndex = grid.Columns.IndexOf(item.Column);
                var rowValue = rowView?.Row[columnIndex];
                if (rowView != prevRow && prevRow != null)
                {
                    text.AppendLine();
                }
                // Every value, null included, is followed by a tab. Two rows with cells a, b and
                // c, d give a, tab, b, tab, a line break, then c, tab, d, tab.
                text.Append((rowValue != null ? rowValue.ToString() : null) + "\t");
                prevRow = rowView;
            }

            Clipboard.SetText(text.ToString());
        }
    }
}
