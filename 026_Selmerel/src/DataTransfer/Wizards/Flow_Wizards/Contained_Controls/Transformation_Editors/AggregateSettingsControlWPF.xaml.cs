/*
 * This is a WPF editor for an aggregate transformation. It shows a grid whose rows, held in
 * AggregateItems, pair an output column name with a calculation expression and an aggregate
 * function. SetExpressionMeta supplies the column names that the Name combo box lists and that row
 * loading extends. RefreshView rebuilds the columns, binds the rows and loads them from the stored
 * layout fields. OnApplyChanges writes the rows back into those fields, and OnCancelChanges ends
 * editing and drops the rows. Cell edits trigger row validation, and _ModifiedByRefresh suppresses
 * that validation while rows are being loaded or rebuilt.
 */
using Selmerel.Core;
using Selmerel.TransferFlowUI.Atl;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Collections;
using Selmerel.WindowsControls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.DataTransfer.Wizards.Flow_Wizards;
using Selmerel.DataTransfer.Wizards.Flow_Wizards.Contained_Controls;
using Selmerel.IDE;
using Selmerel.Transfer.Dataflow;
using Telerik.Windows.Controls;
using Selmerel.Core;
using System.ComponentModel.Design;
using Infragistics.Controls.Editors;
using System.Collections;
using Selmerel.IDE;
using Infragistics.Windows.DataPresenter;
using Selmerel.TransferControls;
using Selmerel.BaseControls;
using System.Collections;
using Selmerel.BaseControls;
using Selmerel.Core;

namespace Selmerel.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Transformation_Editors
{
    /// <summary>
    /// Interaction logic for AggregateSettingsControlWPF.xaml
    /// </summary>
    public partial class AggregateSettingsControlWPF : BaseDataFlowItemEditorControlWPF
    {
        private IMetaObject _ExpressionMeta;
        /// <summary>
        /// This width is subtracted once from the group box width and again from each column's
        /// share in AdjustColumnWidths.
        /// </summary>
        const double GroupBoxWidth = 14;

        /// <summary>
        /// Yields null when the editor's Action is not aggregate item data.
        /// </summary>
        private DataflowItemDataAggregate AggregateItemData
        {
            get { return Action as DataflowItemDataAggregate; }
        }

        private IMetaObject ExpressionMeta
        {
            get { return _ExpressionMeta; }
            set
            {
                _ExpressionMeta = value;

                // The names are taken in order from the meta's IMetaElement elements.
                // DatasetColumnsName gets its own copy, so names added for stored fields or typed
                // by the user do not change NamesColumnMeta.
                NamesColumnMeta = _ExpressionMeta.Elements.OfType<IMetaElement>()
                             .Select(element => element.Name)
                             .ToList();

                DatasetColumnsName = new List<string>(NamesColumnMeta);
            }
        }

        /// <summary>
        /// Both lists are static, so they are shared by every instance of this control. The most
        /// recent SetExpressionMeta call sets them for all instances.
        /// </summary>
        private static IEnumerable<String> NamesColumnMeta { get; set; } = null!;
        private static List<String> DatasetColumnsName { get; set; } = null!;
        /// <summary>
        /// This is the grid's ItemsSource. Rows added here appear in the grid, and OnApplyChanges
        /// reads them back.
        /// </summary>
        private ObservableCollection<AggregateItemViewModel> AggregateItems = new();
        /// <summary>
        /// These are the choices in the Aggregate Function column, in display order. Their names
        /// are stored per row and parsed back with Enum.Parse.
        /// </summary>
        private static List<AggregateMapFunctionType> AggregateFunctions = new List<AggregateMapFunctionType>()
        {
            AggregateMapFunctionType.None,
            AggregateMapFunctionType.Sum,
            AggregateMapFunctionType.Average,
            AggregateMapFunctionType.Max,
            AggregateMapFunctionType.Min,
            AggregateMapFunctionType.Concatenate,
            AggregateMapFunctionType.Count,
            AggregateMapFunctionType.CountDistinct,
            AggregateMapFunctionType.Median
        };
        private readonly int GroupBoxColumnWidth = 25;

        public AggregateSettingsControlWPF()
        {
            InitializeComponent();

            // The grid handlers are attached on Loaded and removed on Unloaded. A control that is
            // unloaded and loaded again therefore ends up with exactly one subscription each.
            Loaded += AggregateSettingsControlWPF_Loaded;
            Unloaded += AggregateSettingsControlWPF_Unloaded;

            // The SizeChanged handler is attached once here and is never removed on unload.
            SetEventsToControl();
        }

        private void AggregateSettingsControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutGrid.PreviewMouseRightButtonDown -= LayoutGrid_PreviewMouseRightButtonDown;
            LayoutGrid.CellEditEnding -= Grid_CellValueChanged;
        }

        private void Grid_CellValueChanged(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The guard skips validation while rows are being refreshed and while a validation run
            // is already in progress.
            if (_ModifiedByRefresh) return;
            _ModifiedByRefresh = true;
            ValidateAggregatePanel();
            _ModifiedByRefresh = false;
        }

        public bool ValidateAggregatePanel()
        {
            // The three rules check for duplicate names, for the no-rows-selected condition, and
            // for empty Calculation or AggregateType cells. They are installed only for this one
            // check and cleared again afterwards, so the grid does not apply them during later
            // edits.
            LayoutGrid.RowValidationRules.Clear();
            LayoutGrid.RowValidationRules.Add(
                new DuplicateRowsSpecificIndexValidationRule(LayoutGrid, Localization.Localizable.Messages.ErrorDuplicateColumn.Text, ""));
            LayoutGrid.RowValidationRules.Add(
                new NoRowsSelectedValidationRule(LayoutGrid, Localization.Localizable.Messages.ErrorColumnNameRequired.Text));
            
            LayoutGrid.RowValidationRules.Add(
                new IsEmptyColumnValidationRule(LayoutGrid, new List<string>
                {
                    DataPrepConstants.Calculation,
                    DataPrepConstants.AggregateType,
                }, DataPrepConstants.Aggregate));
            
            var isValid = DataGridValidationHelpers.TriggerGridRules(LayoutGrid, DataPrepConstants.Aggregate);
            LayoutGrid.RowValidationRules.Clear();

            return isValid;
        }


        private void AggregateSettingsControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutGrid.PreviewMouseRightButtonDown += LayoutGrid_PreviewMouseRightButtonDown;
            LayoutGrid.CellEditEnding += Grid_CellValueChanged;
        }

        private void LayoutGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // On a right-click over a row that is being edited, that row's pending edit is
            // committed first.
            if (sender is DataGrid dataGrid)
            {
                var selectedRow = DeleteCommandDisplayHandler.GetRowFromMousePosition(LayoutGrid);
                if (selectedRow != null)
                {
                    if (selectedRow.IsEditing)
                    {
                        dataGrid.CommitEdit(DataGridEditingUnit.Row, true);
                    }
                }
            }
        }
        private void SetEventsToControl()
        {
            GroupBoxLayoutEditor.SizeChanged += GroupBoxLayoutEditor_SizeChanged;
        }

        private void GroupBoxLayoutEditor_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            AdjustColumnWidths();
        }
        

        protected override void RefreshView()
        {
            SetSelmerelDataGridProperties();
        }

        private void ClearItemsOnCancel()
        {
            AggregateItems.Clear();
        }
        private void SetGridProperties()
        {
            LayoutGrid.CanUserDeleteRows = true;
            LayoutGrid.AutoGenerateColumns = false;
            // The columns cleared here are rebuilt by BuildColumnsForDataGridView.
            LayoutGrid.Columns.Clear();
        }

        private void AddRowsToGridView()
        {
            // With no stored fields, the grid's first item is given None as its function when it
            // is an AggregateItemViewModel; otherwise, or when the grid shows no rows, nothing is set.
            if (AggregateItemData.Layout.Fields.Count == 0)
            {
                if (LayoutGrid.Items.Count > 0 && LayoutGrid.Items[0] is AggregateItemViewModel firstItem)
                    firstItem.AggregateType = AggregateMapFunctionType.None.ToString();
                return;
            }

            // Loading rows must not trigger the cell-edit validation, so the flag is raised for
            // the duration of the loop.
            _ModifiedByRefresh = true;

            foreach (AggregateMapperField field in AggregateItemData.Layout.Fields)
            {
                var aggregateType = field.AggregateFunction;
                var name = field.Name;
                var calculation = field.Expression;

                // A single field with an empty name or the placeholder name is shown as a blank
                // row. For example, a lone field named "AggregatePlaceholder" becomes a row with
                // an empty name, an empty calculation and the function None.
                if (AggregateItemData.Layout.Fields.Count == 1)
                {
                    if (String.IsNullOrEmpty(name) || name == "AggregatePlaceholder")
                    {
                        aggregateType = AggregateMapFunctionType.None;
                        name = calculation = string.Empty;
                    }
                }

                // A stored name that is not among the dataset columns is added to the combo list,
                // so the saved choice can still be shown and selected.
                if (!string.IsNullOrEmpty(name) && !DatasetColumnsName.Contains(name))
                {
                    DatasetColumnsName.Add(name);
                }

                var aggregateItem = new AggregateItemViewModel()
                {
                    AggregateType = aggregateType.ToString(),
                    Calculation = calculation,
                    Name = name
                };

                // Rows are matched by Name. A field whose name already has a row is skipped, so
                // repeated refreshes do not duplicate rows, and if two fields share a name only
                // the first one appears.
                var existingRow = AggregateItems?
                    .FirstOrDefault(x => x.Name == aggregateItem.Name);

                if (existingRow == null)
                {
                    AggregateItems.Add(aggregateItem);
                }
            }


            // The placeholder field is removed from the stored layout once it has been shown as a
            // blank row.
            if (AggregateItemData.Layout.Fields.Count == 1 && AggregateItemData.Layout.Fields[0].Name == "AggregatePlaceholder")
            {
                AggregateItemData.Layout.Fields.Clear();
            }

            _ModifiedByRefresh = false;
        }

        private void BuildColumnsForDataGridView()
        {
            LayoutGrid.Columns.Clear();
            string nameFieldName = "Name";

            LayoutGrid.AddComboBoxColumn(nameFieldName, DatasetColumnsName, nameFieldName, true, OnLostFocus);

            // This temporary aggregate item data exists only to create an interpreter for the
            // Calculation column. When no ExpressionMeta is set, it is built from an empty
            // RecordLayout.
            DataflowItemDataAggregate aggregateItemData = new()
            {
                Layout = new AggregateMapperLayout(ExpressionMeta ?? new RecordLayout()),
                Name = Localization.Localizable.Strings.Aggregate,
            };

            var interpreter = aggregateItemData.CreateInterpreter(DesignerContext);

            LayoutGrid.AddExpressionColumn("Calculation", "Calculation", interpreter, false, null, true);
            LayoutGrid.AddComboBoxColumn("Aggregate Function",
                new ObservableCollection<string>(AggregateFunctions.Select(func => func.ToString())), "AggregateType");

            AdjustColumnWidths();
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Nothing happens while keyboard focus is still inside the combo box.
            if (sender is not ComboBox comboBox || comboBox.IsKeyboardFocusWithin)
                return;

            if (comboBox.ItemsSource is not IList<string> itemsSource)
                return;

            // Text typed into the combo box that is not in its string list is appended to that
            // list and selected. For the Name column, that list is the shared DatasetColumnsName.
            if (!string.IsNullOrWhiteSpace(comboBox.Text) && !itemsSource.Contains(comboBox.Text))
            {
                itemsSource.Add(comboBox.Text);

                comboBox.SelectedItem = comboBox.Text;
            }
        }

        private
        void SetSelmerelDataGridProperties()
        {
            // The flag covers the column rebuild and the rebinding of the grid. It is cleared
            // before AddRowsToGridView, which raises it again itself.
            _ModifiedByRefresh = true;
            SetGridProperties();
            BuildColumnsForDataGridView();
            LayoutGrid.ItemsSource = AggregateItems;
            _ModifiedByRefresh = false;
            AddRowsToGridView();
        }

        private AggregateMapperField CreateAggregateFieldFromRow(AggregateItemViewModel row)
        {
            var functionTypeString = row.AggregateType;

            string squiggleEnabledExpression = row.Calculation ?? string.Empty;
            var name = row.Name ?? string.Empty;

            // The Calculation text is converted with AtlTextToExpressionText before it is stored.
            // A null calculation or name becomes an empty string.
            var expression = DataPrepExpressionBoxWPF.AtlTextToExpressionText(squiggleEnabledExpression);
            // Enum.Parse throws for text that is not an AggregateMapFunctionType member name.
            // UpdateAggregateItemData only passes rows whose AggregateType is non-empty.
            var aggregateMapperField = new AggregateMapperField
            {
                Name = name,
                AggregateFunction = Enum.Parse<AggregateMapFunctionType>(functionTypeString),
                Expression = expression
            };
            return aggregateMapperField;
        }

        public void SetExpressionMeta(IMetaObject metaObject)
        {
            ExpressionMeta = metaObject;
        }

        private void EndGridEdit()
        {
            // Any pending change is committed first, then any row or cell edit still open is
            // cancelled.
            LayoutGrid.CommitEdit();
            LayoutGrid.CancelEdit(DataGridEditingUnit.Row);
            LayoutGrid.CancelEdit(DataGridEditingUnit.Cell);
        }

        public DataGrid GetAggregateGrid()
        {
            return this.LayoutGrid;
        }

        public bool IsRowFilled()
        {
            // Only the first grid item is examined. The result is false when that item is not an
            // AggregateItemViewModel or its Name is null or empty.
            return !String.IsNullOrEmpty((LayoutGrid.Items[0] as AggregateItemViewModel)?.Name);
        }
        
        private void UpdateAggregateItemData()
        {
            // The fields are rebuilt from scratch in row order. A row is skipped when it is null,
            // has a null Name, has an empty AggregateType, or has a name the fields already
            // contain.
            AggregateItemData.Layout.Fields.Clear();

            foreach (var item in AggregateItems)
            {
                if (item is not null && item.Name is not null && !string.IsNullOrEmpty(item.AggregateType) &&
                    !AggregateItemData.Layout.Fields.Contains(item.Name))
                {
                    // Inserting at the current count appends the field to the end.
                    int index = AggregateItemData.Layout.Fields.Count;

                    AggregateItemData.Layout.Fields.Insert(index, CreateAggregateFieldFromRow(item));
                }
            }
        }

        public void OnApplyChanges()
        {
            UpdateAggregateItemData();
        }

        public void OnCancelChanges()
        {
            EndGridEdit();
            ClearItemsOnCancel();
        }

        private void AdjustColumnWidths()
        {
            double desiredGridWidth = GroupBoxLayoutEditor.ActualWidth - LayoutGrid.Margin.Left - LayoutGrid.Margin.Right - GroupBoxWidth;

            int columnCount = LayoutGrid.Columns.Count;

            if (columnCount > 0)
            {
                // Example: with ActualWidth 614, zero margins and three columns, desiredGridWidth
                // is 614 − 14 = 600, so each column is 600 / 3 − 14 = 186 wide. With a small
                // ActualWidth this value is kept at zero rather than going negative.
                double columnWidth = Math.Max(0, ( desiredGridWidth / columnCount) - GroupBoxWidth);

                foreach (var column in LayoutGrid.Columns)
                {
                    column.Width = new DataGridLength(columnWidth);
                }
            }
        }
    }
}
