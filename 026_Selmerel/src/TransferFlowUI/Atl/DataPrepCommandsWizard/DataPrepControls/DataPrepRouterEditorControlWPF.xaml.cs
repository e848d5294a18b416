/*
 * Edits a route item's conditions as grid rows that pair a dataset name with an expression, plus a
 * default dataset name in a text box. RefreshView rebuilds the grid bound to Items and loads the
 * item's conditions through the RulesList setter, which converts each stored ATL expression to
 * display text. Reading RulesList converts the rows back. IsPanelValid installs temporary row
 * rules, runs them together with the default-name check, and runs the route rule only if both
 * pass. OnCancelChanges ends any grid edit and empties Items.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;

/// <summary>
/// Interaction logic for DataPrepRouterEditorControlWPF.xaml
/// </summary>
public partial class DataPrepRouterEditorControlWPF
{
    /// <summary>
    /// The XAML layout must exist before CustomInitialization hooks events onto its controls, and
    /// the handlers are wired once per instance.
    /// </summary>
    public DataPrepRouterEditorControlWPF()
    {
        InitializeComponent();
        CustomInitialization();
    }

    /// <summary>
    /// The only row store for the grid: BuildGrid binds it as ItemsSource, the RulesList setter
    /// refills it, and the getter reads it, so every edit passes through this collection.
    /// </summary>
    private ObservableCollection<NameExpressionViewModel> Items { get; } = new();

    private void CustomInitialization()
    {
        SetEventsToControls();
    }

    /// <summary>
    /// The order matters: columns and binding come first, then rows from the item's conditions,
    /// then the expression column is rebuilt with a fresh interpreter. Setting the default-name
    /// text comes next and raises TextChanged, which rebuilds DefaultRouteRule. Widths are adjusted
    /// last, once all columns exist.
    /// </summary>
    protected override void RefreshView()
    {
        base.RefreshView();
        BuildGrid();
        SetRuleSetConditions();
        SetInterpreter();
        SetDefaultDatasetName();
        AdjustColumnWidths();
    }

    public AtlDefaultRouteRule DefaultRouteRule { get; set; }

    private SelmerelDataGridWpf RouteGrid => DataGridView;

    /// <summary>
    /// Action must be a DataflowItemDataRoute, or the cast throws InvalidCastException on first
    /// use.
    /// </summary>
    private DataflowItemDataRoute RouteItemData => (DataflowItemDataRoute)Action;

    /// <summary>
    /// Holds no value of its own: each read builds a new list from the current rows, and each write
    /// replaces all rows.
    /// </summary>
    public DataflowRouteConditionList RulesList
    {
        get => GetUpdatedRouteList();
        private set => UpdateGrid(value);
    }

    private AtlDatasetInfoList NamedDatasets { get; set; }
    private DataGridColumn ExpressionColumn { get; set; }

    private void SetEventsToControls()
    {
        RouteDefaultDatasetNameTextBox.TextChanged += RouteDefaultDatasetNameTextBoxOnTextChanged;
        RouteDynamicGroupBoxControl.SizeChanged += RouteDynamicGroupBoxControl_SizeChanged;
        DataGridView.SelectionChanged += DataGridView_SelectionChanged;
    }

    private void DataGridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        DataGridValidationHelpers.ClearNewItemPlaceHolderError(DataGridView);
    }

    /// <summary>
    /// Adjust column width when GroupBox Size Changeds Event triggered
    /// </summary>
    private void RouteDynamicGroupBoxControl_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        AdjustColumnWidths();
    }

    /// <summary>
    /// Each text change replaces DefaultRouteRule with a new rule built from the current text and
    /// refreshes the name error right away.
    /// </summary>
    private void RouteDefaultDatasetNameTextBoxOnTextChanged(object sender, EventArgs e)
    {
        DefaultRouteRule = new AtlDefaultRouteRule(new AeIdentifier(RouteDefaultDatasetNameTextBox.Text));
        ValidateDefaultName();
    }

    private void BuildGrid()
    {
        RouteGrid.AutoGenerateColumns = false;
        RouteGrid.Columns.Clear();
        // Clearing ItemsSource before assigning Items resets the binding even when the same
        // collection is already bound.
        RouteGrid.ItemsSource = null;
        RouteGrid.ItemsSource = Items;
        BuildGridColumns();
    }

    private void BuildGridColumns()
    {
        RouteGrid.AddTextColumn(Localizable.Strings.DatasetName, "DatasetName");
        var interpreter = RouteItemData.CreateInterpreter(DesignerContext);
        ExpressionColumn = RouteGrid.AddExpressionColumn(Localizable.Strings.Expression, "Expression", interpreter);
        AdjustColumnWidths();
    }

    private void SetInterpreter()
    {
        // Replaces the expression column created earlier with one whose interpreter is freshly
        // created from the current item and designer context.
        DataGridView.Columns.Remove(ExpressionColumn);
        var interpreter = RouteItemData.CreateInterpreter(DesignerContext);
        ExpressionColumn = RouteGrid.AddExpressionColumn(Localizable.Strings.Expression, "Expression", interpreter);
    }

    /// <summary>
    /// Each row's display expression is converted back to ATL text before the empty check. A row is
    /// dropped only when both its name and its converted expression are empty, so a row with only a
    /// name or only an expression is kept.
    /// </summary>
    private DataflowRouteConditionList GetUpdatedRouteList()
    {
        var list = new DataflowRouteConditionList();
        list.AddRange(from routeGridRow in Items.Cast<NameExpressionViewModel>()
            let ruleName = routeGridRow.DatasetName
            let expression = routeGridRow.Expression
            let atlExpression = DataPrepExpressionBoxWPF.ExpressionTextToAtlText(expression)
            where !DataPrepDatasetNameIsEmpty(ruleName, atlExpression)
            select new DataflowRouteCondition
            {
                Description = ruleName,
                ExpressionText = atlExpression
            });
        return list;
    }

    private static bool DataPrepDatasetNameIsEmpty(string ruleName, string expression)
    {
        // True only when both are null or empty; for example ("Sales", "") gives false and the row
        // is kept.
        return string.IsNullOrEmpty(ruleName) && string.IsNullOrEmpty(expression);
    }

    /// <summary>
    /// Existing rows are cleared first, then one row is added per condition: Description becomes
    /// the dataset name, and the ATL expression is shown in display form.
    /// </summary>
    private void UpdateGrid(DataflowRouteConditionList value)
    {
        Items.Clear();
        value.ForEach(rule =>
        {
            var displayOnlyExpression = DataPrepExpressionBoxWPF.AtlTextToExpressionText(rule.ExpressionText);
            var row = new NameExpressionViewModel
            {
                DatasetName = rule.Description,
                Expression = displayOnlyExpression
            };
            Items.Add(row);
        });
    }

    private void SetRuleSetConditions()
    {
        RulesList = RouteItemData.Conditions;
    }

    private void SetDefaultDatasetName()
    {
        // With no DefaultRouteRule the box is emptied; a text change here raises TextChanged,
        // which replaces DefaultRouteRule.
        RouteDefaultDatasetNameTextBox.Text = DefaultRouteRule?.Dataset.Token ?? string.Empty;
    }

    private bool ValidateDefaultName()
    {
        return DataPrepValidations.ValidateDatasetName(RouteDefaultDatasetNameTextBox.Text, DatasetNameErrorProvider);
    }

    public void GetNamedDatasets(AtlDatasetInfoList namedDatasets)
    {
        NamedDatasets = namedDatasets;
    }

    /// <summary>
    /// The row rules exist only during this call and are cleared before it returns, so they do not
    /// stay on the grid afterwards.
    /// </summary>
    public bool IsPanelValid()
    {
        var isValid = false;
        DataGridView.RowValidationRules.Clear();
        DataGridView.RowValidationRules.Add(new NoRowsSelectedValidationRule(DataGridView,
            Localizable.Messages.ErrorUseDataset.Text));
        DataGridView.RowValidationRules.Add(new IsEmptyColumnValidationRule(DataGridView,
            new System.Collections.Generic.List<string> { DataPrepConstants.Expression, DataPrepConstants.DatasetName }));
        DataGridView.RowValidationRules.Add(new DuplicateRowsSpecificIndexValidationRule(DataGridView,
            Localizable.Messages.DatasetNameExistsAlready.Text, DataPrepConstants.DatasetName));
        DataGridView.RowValidationRules.Add(new IsValidColumnValidationRule(DataGridView,
            new System.Collections.Generic.List<string>{DataPrepConstants.DatasetName}));
        // Both checks are evaluated before the if, so grid errors and the default-name error are
        // shown together even when the first check fails.
        var isAllRowValid = DataGridValidationHelpers.TriggerGridRules(DataGridView, DataPrepConstants.Route);
        var isDefaultDatasetValid = ValidateDefaultName();
        if (isAllRowValid && isDefaultDatasetValid)
        {
            // Runs only when every row rule and the default name pass, and receives the default
            // name text; its result becomes the return value.
            isValid = DataGridValidationHelpers.TriggerSpecificGridRule(DataGridView,
                new RouteValidationRule(DataGridView, RouteDefaultDatasetNameTextBox.Text),
                DataPrepConstants.Route);
        }

        DataGridView.RowValidationRules.Clear();
        return isValid;
    }

    /// <summary>
    /// Splits the group box's inner width evenly across the columns. For example, a width of 600
    /// with margins of 10 and 10 gives 580; with two columns each gets 290 minus
    /// DataPrepConstants.RouteGroupBoxWidth.
    /// </summary>
    private void AdjustColumnWidths()
    {
        var calculatedDataGridMaxWidth =
            RouteDynamicGroupBoxControl.ActualWidth - DataGridView.Margin.Left - DataGridView.Margin.Right;

        var columnCount = DataGridView.Columns.Count;

        if (columnCount > 0)
        {
            // Clamped at 0 so a small or not-yet-measured group box never yields a negative width,
            // which DataGridLength rejects.
            var calculateColumnWidth =
                Math.Max(0, (calculatedDataGridMaxWidth / columnCount) - DataPrepConstants.RouteGroupBoxWidth);

            foreach (var column in DataGridView.Columns)
            {
                column.Width = new DataGridLength(calculateColumnWidth);
            }
        }
    }

    /// <summary>
    /// Grid editing is ended before Items is cleared, and then the name error is cleared;
    /// DefaultRouteRule and the text box stay unchanged.
    /// </summary>
    public void OnCancelChanges()
    {
        EndGridEdit();
        ClearItemsOnCancel();
        DatasetNameErrorProvider.ClearError();
    }

    private void EndGridEdit()
    {
        // The commit comes first, then the row and cell edits are cancelled, leaving the grid out
        // of edit mode.
        RouteGrid.CommitEdit();
        RouteGrid.CancelEdit(DataGridEditingUnit.Row);
        RouteGrid.CancelEdit(DataGridEditingUnit.Cell);
    }

    private void ClearItemsOnCancel()
    {
        Items.Clear();
    }
}
