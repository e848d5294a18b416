/*
 * Edits the expression of a DataflowItemDataFilter. RefreshView loads an interpreter and the
 * stored expression into FilterExpressionBox, and each later edit writes the box's
 * variable-parameterized expression back to the filter and revalidates it. Cancelling moves focus
 * away and resets the text to DataPrepConstants.True.
 */
using System;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

public partial class FilterEditorControlWPF
{
    public FilterEditorControlWPF()
    {
        InitializeComponent();
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    private void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
        FilterExpressionBox.ExpressionChanged += ExpressionBoxOnExpressionChanged;
    }

    private void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
        FilterExpressionBox.ExpressionChanged -= ExpressionBoxOnExpressionChanged;
    }

    /// <summary>
    /// Null when Action is not a DataflowItemDataFilter. RefreshView then shows empty text.
    /// </summary>
    private DataflowItemDataFilter FilterProperty => Action as DataflowItemDataFilter;

    protected override void RefreshView()
    {
        base.RefreshView();
        FilterExpressionBox.Interpreter = Action.CreateInterpreter(DesignerContext);
        FilterExpressionBox.Text = FilterProperty?.Expression;
    }

    private void ExpressionBoxOnExpressionChanged(object sender, EventArgs e)
    {
        if (FilterExpressionBox == null)
            return;

        // The parameterized form is stored, not the raw Text, and validation runs after every
        // change with error display through FilterErrorProvider.
        FilterProperty.Expression = FilterExpressionBox.VariableParameterizedExpression;
        ValidateFilterExpression();
    }

    private void EndEdit() => ConditionGroupBox.Focus();

    public bool ValidateFilterExpression()
    {
        return DataPrepValidations.ValidateExpressionBox(FilterExpressionBox, FilterErrorProvider, false);
    }

    private void ResetFilterText() => FilterExpressionBox.Text = DataPrepConstants.True;

    /// <summary>
    /// Focus leaves the expression box before the text is reset.
    /// </summary>
    public void OnCancelChanges()
    {
        EndEdit();
        ResetFilterText();
    }
}
