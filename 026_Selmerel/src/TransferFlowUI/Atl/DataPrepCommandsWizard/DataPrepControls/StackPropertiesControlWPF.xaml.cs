/*
 * Edits a list of stack rows, each holding a column name, a stacking option of Repeat or Stack,
 * and a category, in a WPF DataGrid bound to an ObservableCollection, and turns those rows into
 * Atl value groups. Metadata passed to SetExpressionMeta supplies the column-name dropdown.
 * Setting PreviouslySelectedColumns rebuilds the grid and seeds rows when the collection is still
 * empty. RefreshView rebuilds the columns first and then walks the rows, disabling the category
 * cell of Repeat rows; the grid's edit events repeat that and adjust Category. The generators emit
 * groups that start with every Repeat column, then a quoted category, then stacked names, and
 * IsStackGridValid installs its row rules only for the length of one check.
 */
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.Transfer;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;
using System.Windows.Input;
using Selmerel.WindowsControls;
using System.Collections.ObjectModel;
using System.Windows.Documents;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;
using DataType = Selmerel.Core.DataType;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls
{
    /// <summary>
    /// Interaction logic for StackPropertiesControlWPF.xaml
    /// </summary>
    public partial class StackPropertiesControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// InitializeComponent has to run first, because the later steps wire events to and build
        /// columns on XAML elements. Building at construction yields the Column Name column only if
        /// the shared static name list was already filled.
        /// </summary>
        public StackPropertiesControlWPF()
        {
            InitializeComponent();
            CustomInitialization();
            RefreshView();
        }

        private void CustomInitialization()
        {
            this.LocalizeStrings();
            SetEventsToControls();
        }
        protected override void RefreshView()
        {
            SetSelmerelDataGridProperties();
            // Runs after the columns and rows exist, since it looks up realized cells by column
            // index.
            SetRepeatCategoryToDisabled();
        }
        /// <summary>
        /// Visits every item and skips the new-item placeholder, which is not a StackViewModel.
        /// Rows that virtualization has not created get a layout pass and ScrollIntoView, and then
        /// one retry. Index 2 is the Category column only when Column Name was built; with two
        /// columns GetCell finds no cell and the row is left alone.
        /// </summary>
        private void SetRepeatCategoryToDisabled()
        {
            int rowIndex = 0;
            foreach (var item in LayoutGrid.Items)
            {
                var dc = item as StackViewModel;
                var row = (DataGridRow)LayoutGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);

                if (row == null)
                {
                    LayoutGrid.UpdateLayout();
                    LayoutGrid.ScrollIntoView(LayoutGrid.Items[rowIndex]); // Force row creation
                    row = (DataGridRow)LayoutGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                }

                if (dc != null && row != null)
                {
                    var cell = GetCell(LayoutGrid, row, 2);
                    if (cell != null)
                    {
                        if (dc.StackingOption == "Repeat")
                        {
                            cell.IsEnabled = false;
                        }
                        else
                        {
                            cell.IsEnabled = true;
                        }
                    }
                }

                rowIndex++;
            }

        }

        /// <summary>
        /// AddingNewItem drives the Category and option defaulting in LayoutGrid_CellValueChanged,
        /// and CellEditEnding re-applies the Repeat cell lock in DataGrid_LoadingRow.
        /// </summary>
        private void SetEventsToControls()
        {
            LayoutGrid.AddingNewItem += LayoutGrid_CellValueChanged;
            LayoutGrid.CellEditEnding += DataGrid_LoadingRow;
            GroupBoxLayoutEditor.SizeChanged += GroupBoxLayoutEditor_SizeChanged;
            LayoutGrid.SelectionChanged += LayoutGrid_SelectionChanged;
        }

        private void LayoutGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With at most one item, for example only the placeholder, any error shown on the
            // placeholder row is cleared.
            if(LayoutGrid.Items.Count <= 1)
            {
                DataGridValidationHelpers.ClearNewItemPlaceHolderError(LayoutGrid);
            }
        }

        private void GroupBoxLayoutEditor_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustColumnWidths();
        }
        /// <summary>
        /// Static, so the names are shared by every instance of this control.
        /// </summary>
        private static IEnumerable<string> NamesColumnMeta { get; set; }
        private static List<string> DatasetColumnsName { get; set; }
        private IMetaObject _ExpressionMeta;
        /// <summary>
        /// A null value is ignored and the earlier metadata kept. Only elements of type
        /// IMetaElement contribute names. Setting this does not rebuild the grid, so the names
        /// reach the dropdown on the next RefreshView.
        /// </summary>
        private IMetaObject ExpressionMeta
        {
            get => _ExpressionMeta;
            set
            {
                if (value != null)
                {
                    _ExpressionMeta = value;
                    NamesColumnMeta = _ExpressionMeta.Elements.OfType<IMetaElement>().Select(element =>
                        element.Name).ToList();
                    DatasetColumnsName = new List<string>(NamesColumnMeta);
                }
            }
        }
        /// <summary>
        /// These exact strings are compared case-sensitively in most of the methods below.
        /// </summary>
        private static List<string> StackingOptionsForDropDown = new List<string> { "Repeat", "Stack" };
        /// <summary>
        /// Null is ignored. Any other list replaces the stored one and triggers RefreshView, which
        /// copies it into rows only if the grid has none yet.
        /// </summary>
        public List<StackMapperField> PreviouslySelectedColumns
        {
            get => _PreviouslySelectedColumns;
            set
            {
                if (value == null)
                {
                    return;
                }

                _PreviouslySelectedColumns = value;
                RefreshView();
            }
        }
        private List<StackMapperField> _PreviouslySelectedColumns { get; set; }
        private ObservableCollection<StackViewModel> StackItems = new ObservableCollection<StackViewModel>();
        private void SetValidationRules()
        {
            LayoutGrid.RowValidationRules.Add(new NoRowsSelectedValidationRule(LayoutGrid, ""));
            LayoutGrid.RowValidationRules.Add(new IsEmptyColumnValidationRule(LayoutGrid, new List<string>() { DataPrepConstants.Name, DataPrepConstants.StackingOption }, ""));
            LayoutGrid.RowValidationRules.Add(new DuplicateRowsSelectedValidationRule(LayoutGrid, "", ""));
            LayoutGrid.RowValidationRules.Add(new IsValidColumnValidationRule(LayoutGrid, new List<string>() { DataPrepConstants.Name, DataPrepConstants.Category, DataPrepConstants.StackingOption }));
            LayoutGrid.RowValidationRules.Add(new StackValidationRule(LayoutGrid));
        }


        /// <summary>
        /// _ModifiedByRefresh stays true while the columns are rebuilt, so
        /// LayoutGrid_CellValueChanged ignores events raised during that time. The empty check
        /// keeps repeated refreshes from adding the saved rows twice.
        /// </summary>
        private void SetSelmerelDataGridProperties()
        {
            _ModifiedByRefresh = true;
            SetGridProperties();
            BuildColumnsForDataGridView();
            _ModifiedByRefresh = false;
            if (StackItems.Count == 0 && PreviouslySelectedColumns != null && PreviouslySelectedColumns.Count > 0)
            {
                foreach (var item in PreviouslySelectedColumns)
                {
                    StackItems.Add(new StackViewModel()
                    {
                        Name = item.Name,
                        StackingOption = item.StackingOption,
                        Category = item.Category
                    });
                }
            }
        }
        /// <summary>
        /// Depth-first search that returns the first descendant of type T, or null when there is
        /// none.
        /// </summary>
        private T GetVisualChild<T>(DependencyObject parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// The cell presenter is found inside the row. If the cell is not realized but the index is
        /// a real column, the grid scrolls to that column and tries once more. An out-of-range
        /// index returns null.
        /// </summary>
        private DataGridCell GetCell(DataGrid grid, DataGridRow row, int column)
        {
            var presenter = GetVisualChild<DataGridCellsPresenter>(row);

            var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            if (cell == null && column < grid.Columns.Count)
            {
                grid.ScrollIntoView(row, grid.Columns[column]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(column);
            }

            return cell;
        }

        /// <summary>
        /// Handles CellEditEnding. It disables the Category cell of the edited row when its option
        /// is Repeat and enables it for any other value.
        /// </summary>
        private void DataGrid_LoadingRow(object sender, DataGridCellEditEndingEventArgs e)
        {
            var viewModel = e.Row.Item as StackViewModel;

            if (viewModel != null)
            {
                var grid = sender as DataGrid;

                if (grid != null)
                {
                    var cell = GetCell(grid, e.Row, 2);
                    if (cell != null)
                    {
                        if (viewModel.StackingOption == "Repeat")
                        {
                            cell.IsEnabled = false;
                        }
                        else
                        {
                            cell.IsEnabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search that returns the first descendant of type T, or null.
        /// </summary>
        private static T FindVisualChild<T>(DependencyObject parent) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is T)
                {
                    return (T)child;
                }

                var childOfChild = FindVisualChild<T>(child);
                if (childOfChild != null)
                {
                    return childOfChild;
                }
            }

            return null;
        }
        private void SetGridProperties()
        {
            LayoutGrid.CanUserDeleteRows = true;
            // Columns are built explicitly, so auto-generation is turned off and any existing
            // columns are cleared.
            LayoutGrid.AutoGenerateColumns = false;
            LayoutGrid.Columns.Clear();
        }

        /// <summary>
        /// The order fixes the indexes used elsewhere: with names, 0 is Column Name, 1 is Stacking
        /// Option and 2 is Category. Without names, Stacking Option moves to index 0 and Category
        /// to index 1.
        /// </summary>
        private void BuildColumnsForDataGridView()
        {
            LayoutGrid.Columns.Clear();

            if (DatasetColumnsName != null && DatasetColumnsName.Count > 0)
            {
                LayoutGrid.AddComboBoxColumn("Column Name",
                    DatasetColumnsName.ToList(),
                    "Name", false);
            }

            LayoutGrid.AddComboBoxColumn("Stacking Option",
                StackingOptionsForDropDown.ToList(), "StackingOption",
                false);

            LayoutGrid.AddTextColumn("Category", "Category", false,
                DataType.String, UpdateSourceTrigger.PropertyChanged);

            // Going through null first makes the assignment a real change, so the grid rebinds the
            // same collection against the new columns.
            LayoutGrid.ItemsSource = null; // Reset the ItemsSource
            LayoutGrid.ItemsSource = StackItems; // Bind the ObservableCollection
            LayoutGrid.CanUserAddRows = true;
            AdjustColumnWidths();
        }

        public void SetExpressionMeta(IMetaObject metaObject)
        {
            ExpressionMeta = metaObject;
        }

        /// <summary>
        /// Handles AddingNewItem using the grid's current item and column. An edit in column 0
        /// copies Name into Category and sets Stack; for example, Name Q1 gives Category Q1 with
        /// Stack. In column 1 with a non-empty Category, Stack copies Name back into Category and
        /// unlocks the last column.
        /// </summary>
        private void LayoutGrid_CellValueChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
            {
                return;
            }

            var grid = sender as DataGrid;
            var viewModel = grid?.CurrentItem as StackViewModel;
            if (viewModel != null && grid.CurrentColumn != null)
            {
                var rowIndex = grid.Items.IndexOf(viewModel);
                var columnIndex = grid.Columns.IndexOf(grid.CurrentColumn);
                if (rowIndex == -1 || columnIndex == -1)
                {
                    return;
                }

                if (viewModel != null)
                {
                    if (columnIndex == 0)
                    {
                        viewModel.Category = viewModel.Name;
                        viewModel.StackingOption = "Stack";
                    }
                    else if (columnIndex == 1)
                    {
                        if (!string.IsNullOrEmpty(viewModel.Category))
                        {
                            // The option is compared without regard to case here, unlike the exact
                            // comparisons elsewhere.
                            if (viewModel.StackingOption.ToLower() == "Stack".ToLower())
                            {
                                viewModel.Category = viewModel.Name;
                                grid.Columns.Last().IsReadOnly = false;
                            }
                            else if (viewModel.StackingOption.ToLower() == "Repeat".ToLower())
                            {
                                // A Repeat row keeps no category, and the category column (the
                                // last one) is made read-only.
                                viewModel.Category = string.Empty;
                                grid.Columns.Last().IsReadOnly = true;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Emits one group per Stack row, in row order. Example: rows A (Repeat), Q1 (Stack, Q1)
        /// and Q2 (Stack, Sales) give [A, "Q1", Q1] and [A, "Sales", Q2].
        /// </summary>
        public List<AtlValueGroup> GenerateValueGroupsForAllDistinctCategories()
        {
            var valueGroups = new List<AtlValueGroup>();
            foreach (var item in StackItems)
            {
                if (item.StackingOption == "Stack")
                {
                    var columnIdentifiers = new List<AtlExpression>();
                    // AddDefaultRepeatColumns builds a new list on each call, so appending to it
                    // does not affect other groups.
                    columnIdentifiers = AddDefaultRepeatColumns();

                    columnIdentifiers.Add(new AtlExpression(new AeIdentifier(FormatCategory(item.Category))));
                    columnIdentifiers.Add(new AtlExpression(new AeIdentifier(item.Name)));

                    var columnFunctionParameters = new AtlValueGroup(new[] { new AtlSelectedExpressions(columnIdentifiers) });
                    valueGroups.Add(columnFunctionParameters);
                }
            }

            return valueGroups;
        }

        /// <summary>
        /// Collects an identifier for each Repeat row, in grid order.
        /// </summary>
        public List<AtlExpression> AddDefaultRepeatColumns()
        {
            var repeatColumns = new List<AtlExpression>();
            foreach (var item in StackItems)
            {
               
                if (item.StackingOption == "Repeat")
                {
                    
                    repeatColumns.Add(new AtlExpression(new AeIdentifier(item.Name)));
                    
                }
            }
            return repeatColumns;

        }
        /// <summary>
        /// Wraps the text in double quotes unless it already contains a quote anywhere. Sales
        /// becomes "Sales", a text such as a"b is returned unchanged, and null or empty text
        /// becomes two quotes.
        /// </summary>
        private string FormatCategory(string text)
        {
            var hasQuotation = !string.IsNullOrEmpty(text) && text.Contains('"');
            return hasQuotation? text : '"' + text + '"';
        }
        /// <summary>
        /// Returns false when the grid has no items. Empty categories are skipped.
        /// columnsCountValue is the count of the first category group in order of first appearance,
        /// or 1 when there are none. Example: Q1, Q1, Q2 gives 2, DistinctValues [Q1, Q2], and
        /// false, because a category repeats.
        /// </summary>
        public bool? CheckDistinctCategories(out int columnsCountValue, out List<string> DistinctValues)
        {
            columnsCountValue = 1;
            DistinctValues = new List<string>();
            if (LayoutGrid?.Items?.Count <= 0) return false;
            var categoryType = new List<string>();
            foreach (var item in StackItems)
            {
                if (!string.IsNullOrEmpty(item.Category))
                {
                    categoryType.Add(item.Category);
                }
            }
            var counts = categoryType
                .GroupBy(x => x)
                .Select(g => new { Key = g.Key, Count = g.Count() });

            var distinctCategories = categoryType.Distinct().ToList();

            foreach (var count in counts)
            {
                columnsCountValue = count.Count;
                break;
            }

            // Check if number of distinct categories equals total number of items
            DistinctValues = distinctCategories;
            return distinctCategories.Count() == categoryType.Count();
        }
        /// <summary>
        /// Builds the same per-Stack-row groups as GenerateValueGroupsForAllDistinctCategories.
        /// </summary>
        public List<AtlValueGroup> CheckDistinctCategories()
        {
            var valueGroups = new List<AtlValueGroup>();
            foreach (var item in StackItems)
            {
                if(item.StackingOption == "Stack")
                {
                    var columnIdentifiers = new List<AtlExpression>();
                    columnIdentifiers = AddDefaultRepeatColumns();

                    columnIdentifiers.Add(new AtlExpression(new AeIdentifier(FormatCategory(item.Category))));
                    columnIdentifiers.Add(new AtlExpression(new AeIdentifier(item.Name)));

                    var columnFunctionParameters = new AtlValueGroup(new[] { new AtlSelectedExpressions(columnIdentifiers) });
                    valueGroups.Add(columnFunctionParameters);
                }
            }

            return valueGroups;
        }
        /// <summary>
        /// Emits one group per name: the Repeat columns, the name quoted without the FormatCategory
        /// check, and then each Stack row whose Category matches exactly. Example: [Q1] with A
        /// (Repeat), X (Stack, Q1) and Y (Stack, Q1) gives [A, "Q1", X, Y]. A name with no matching
        /// rows yields only the Repeat columns and the quoted name.
        /// </summary>
        public List<AtlValueGroup> GenerateValueGroupsForDistinctCategories(List<string> GroupNames)
        {
            var valueGroups = new List<AtlValueGroup>();
            foreach (var item in GroupNames)
            {
                var columnIdentifiers = AddDefaultRepeatColumns();
                columnIdentifiers.Add(new AtlExpression(new AeIdentifier("\"" + item + "\"")));
                foreach (var stackitem in StackItems)
                {
                    if (stackitem.StackingOption.Equals("Stack") && stackitem.Category == item)
                    {
                        columnIdentifiers.Add(new AtlExpression(new AeIdentifier(stackitem.Name)));
                    }

                }


                var columnFunctionParameters = new AtlValueGroup(new[] { new AtlSelectedExpressions(columnIdentifiers) });

                valueGroups.Add(columnFunctionParameters);
            }


            return valueGroups;
        }

        /// <summary>
        /// The duplicate-Name check runs first. The general rules run only if it passes, and
        /// StackValidationRule runs only if those pass, so the result is false at the first stage
        /// that fails. Clearing the rules afterwards keeps them from firing during ordinary
        /// editing.
        /// </summary>
        public bool IsStackGridValid()
        {
            bool validateGridRow = DataGridValidationHelpers.TriggerSpecificGridRule(LayoutGrid, new DuplicateRowsSpecificIndexValidationRule(LayoutGrid,
                Selmerel.Localization.Localizable.Messages.ErrorDuplicateColumn.Text, DataPrepConstants.Name), "");
            if (validateGridRow)
            {
                LayoutGrid.RowValidationRules.Clear();
                LayoutGrid.RowValidationRules.Add(new NoRowsSelectedValidationRule(LayoutGrid, ""));
                LayoutGrid.RowValidationRules.Add(new IsEmptyColumnValidationRule(LayoutGrid, new List<string>() { DataPrepConstants.Name , DataPrepConstants.StackingOption }, ""));
                LayoutGrid.RowValidationRules.Add(new IsValidColumnValidationRule(LayoutGrid, new List<string>() { DataPrepConstants.Name, DataPrepConstants.Category, DataPrepConstants.StackingOption }));
                validateGridRow = DataGridValidationHelpers.TriggerGridRules(LayoutGrid, DataPrepConstants.Stack);
                if (validateGridRow)
                {
                    validateGridRow = DataGridValidationHelpers.TriggerSpecificGridRule(LayoutGrid, new StackValidationRule(LayoutGrid), DataPrepConstants.Stack, isGeneralRule: true);
                }
                LayoutGrid.RowValidationRules.Clear();
            }

            return validateGridRow;
        }
        private void AdjustColumnWidths()
        {
            // The grid's own left and right margins are subtracted from the group box width.
            double availableWidth = GroupBoxLayoutEditor.ActualWidth - LayoutGrid.Margin.Left - LayoutGrid.Margin.Right;
            int columnCount = LayoutGrid.Columns.Count;

            if (columnCount > 0)
            {
                // Each column gets an equal share of the group box width, minus a fixed allowance.
                // On a narrow or not-yet-measured box the result is kept at zero, not negative.
                double columnWidth = Math.Max(0, (availableWidth / columnCount) - DataPrepConstants.StackGroupBoxColumnWidth);

                foreach (var column in LayoutGrid.Columns)
                {
                    column.Width = new DataGridLength(columnWidth);
                }
            }
        }

        /// <summary>
        /// The rows are cleared first, and then any pending row and cell edits are cancelled.
        /// </summary>
        public void OnCancelChanges()
        {
            StackItems.Clear();
            LayoutGrid.CancelEdit(DataGridEditingUnit.Row);
            LayoutGrid.CancelEdit(DataGridEditingUnit.Cell);
        }
    }
}
