/*
 * Hosts a WPF editor for the route conditions of a dataflow router: a grid lists the router's
 * conditions, and a detail panel (expression box, name box, active check box) edits the one that
 * is current. The grid is filled by hand from RuleList (Router.Conditions) rather than bound to
 * it, so add, remove and move change both the list and the grid items and must keep them in the
 * same order. While the code itself sets control values, the inherited _ModifiedByRefresh flag is
 * raised so the change handlers do not write those values back into the conditions.
 * Double-clicking or typing in the grid never edits a cell; edits flow from the detail panel into
 * the current condition and then refresh the grid rows.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
using CheckBox = System.Windows.Controls.CheckBox;
using ContextMenu = System.Windows.Controls.ContextMenu;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridCheckBoxColumn = System.Windows.Controls.DataGridCheckBoxColumn;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGridTextColumn = System.Windows.Controls.DataGridTextColumn;
using Label = System.Windows.Controls.Label;
using MenuItem = System.Windows.Controls.MenuItem;
using RoutedEventArgs = System.Windows.RoutedEventArgs;
using SizeChangedEventArgs = System.Windows.SizeChangedEventArgs;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBox = System.Windows.Controls.TextBox;
using Button = System.Windows.Controls.Button;

namespace Selmerel.Controls;

public partial class RouterControlWPF : ConditionControlBaseWPF
{
    private NetInterpreter _Interpreter;
    /// <summary>
    /// These header strings are used both to label the columns and, later, to find those columns
    /// again by comparing headers.
    /// </summary>
    private readonly string _Active = Localizable.Strings.Active;
    private readonly string _Description = Localizable.Strings.RuleName;
    private readonly string _Expression = Localizable.Strings.Expression;

    private IExpressionTextValidationRule validationRule { get; set; }

    /// <summary>
    /// When this is false, setting Interpreter stores it without passing it on to the expression
    /// box.
    /// </summary>
    private bool _SetExpressionBoxInterpreter = true;

    /// <summary>
    /// Router is null when Action is not a DataflowItemDataRoute, so this property needs a route
    /// action to be set.
    /// </summary>
    protected override IList RuleList => Router.Conditions;

    protected DataflowItemDataRoute Router => Action as DataflowItemDataRoute;

    protected new DataflowRouteCondition CurrentRule => base.CurrentRule as DataflowRouteCondition;

    public RouterControlWPF()
    {
        InitializeComponent();

        // WPF raises Checked and Unchecked separately, so both are wired to one handler; the same
        // pattern is used for checkBoxActive below.
        checkBoxMatchOnlyFirstCondition.Checked += checkBoxFallThrough_CheckedChanged;
        checkBoxMatchOnlyFirstCondition.Unchecked += checkBoxFallThrough_CheckedChanged;
        rulesGrid.RulesControl = this;

        BuildGrid();
        BuildToolbars();

        // The rule's Interpreter and name hash are only filled in when the expression text
        // changes.
        validationRule = new IExpressionTextValidationRule();
        rulesGrid.RowValidationRules.Add(validationRule);

        rulesGrid.BeginningEdit += myDataGrid_BeginningEdit;
        expressionBox.ExpressionChanged += expressionBox_ExpressionChanged;
        textBoxConditionName.TextChanged += textBoxConditionName_TextChanged;
        checkBoxActive.Checked += checkBoxActive_CheckedChanged;
        checkBoxActive.Unchecked += checkBoxActive_CheckedChanged;

        groupBoxExpression.SizeChanged += GroupBoxExpression_SizeChanged;
    }

    private void BuildGrid()
    {
        rulesGrid.AutoGenerateColumns = false;
        rulesGrid.SelectionChanged += rulesGrid_SelectionChanged;
        BuildGridColumns();
        rulesGrid.MRUTag = rulesGrid.MRUTag;
        rulesGrid.Height = 140;
    }

    private void GroupBoxExpression_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // The editor height is fixed at 120 and its width tracks the group box minus 50, e.g. a
        // 400-wide box gives 350.
        expressionBox.SetRuleEditorHeightandWidth(120, groupBoxExpression.ActualWidth - 50);
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override NetInterpreter Interpreter
    {
        get => _Interpreter;
        set
        {
            // Routing through this setter is what hands the interpreter to the expression box, so
            // assign the property rather than the field.
            _Interpreter = value;
            if (_SetExpressionBoxInterpreter)
            {
                expressionBox.Interpreter = value;
            }
        }
    }

    public string ExpressionDescriptionNameLabel
    {
        get => (string)label1.Content;
        set => label1.Content = value;
    }

    public override bool CanMoveToPreviousRule
    {
        get
        {
            if (rulesGrid.SelectedItems.Count == 0)
            {
                return false;
            }

            // With row 0 selected this is false; with row 2 selected it is true.
            return rulesGrid.SelectedIndex > 0;
        }
    }

    public override bool CanMoveToNextRule
    {
        get
        {
            if (rulesGrid.SelectedItems.Count == 0)
            {
                return false;
            }

            // With three rows, row 2 is the last, so moving next is only allowed from rows 0 and
            // 1.
            return rulesGrid.SelectedIndex < rulesGrid.Items.Count - 1;
        }
    }

    public override bool CanDeleteRule => rulesGrid.SelectedItems.Count == 1;

    protected override void SetInterpreter()
    {
        var action = Action as DataflowItemDataWithLayout;
        // Assigning through Interpreter also updates the expression box.
        Interpreter = action.CreateInterpreter(DesignerContext);
    }

    private void myDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
    {
        var editedColumn = e.Column;
        var editedColumnIndex = rulesGrid.Columns.IndexOf(editedColumn);
        // The Active column is found by comparing headers with the localized _Active string.
        var activeColumn = rulesGrid.Columns.FirstOrDefault(x => Equals(x.Header, _Active));
        var active = rulesGrid.Columns.IndexOf(activeColumn);

        if (editedColumnIndex == active)
        {
            // An index of -1 means the row is not one of the grid's items.
            if (e.Row.GetIndex() != -1)
            {
                if (CurrentRule != null)
                {
                    // A click on the Active column flips the current rule directly instead of
                    // entering cell edit, then reloads the detail panel so its check box agrees.
                    CurrentRule.IsActive = !CurrentRule.IsActive;
                    RefreshDetails();
                }

                var cell = e.EditingEventArgs.Source as DataGridCell;
                if (cell.Content != null)
                {
                    CheckBox activeCheckBox;

                    activeCheckBox = cell.Content as CheckBox;
                    if (activeCheckBox != null)
                    {
                        activeCheckBox.IsChecked = CurrentRule.IsActive;
                    }
                }
            }
        }

        // Every cell edit is cancelled, including the Active toggle above, so the grid stays
        // read-only and edits happen in the detail panel.
        e.Cancel = true;
    }

    private void checkBoxFallThrough_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // IsChecked is read with .Value, which assumes the check box never holds the indeterminate
        // (null) state.
        Router.ReturnOnlyFirstMatchedCondition =
            checkBoxMatchOnlyFirstCondition.IsChecked.Value;
    }

    private void rulesGrid_SelectionChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // An empty selection keeps the current rule unchanged.
        if (rulesGrid.SelectedItems.Count == 0)
        {
            return;
        }

        var rule = rulesGrid.SelectedItems[0] as DataflowRouteCondition;
        SetCurrentRuleValue(rule);
    }

    private void expressionBox_ExpressionChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The validation rule is updated before the text is stored so row validation uses the
        // current interpreter and name hash.
        validationRule.Interpreter = Interpreter;
        validationRule._NameHash = _NameHash;

        CurrentRule.ExpressionText = expressionBox.Text;
        // Items.Refresh re-reads every row, so the grid shows the new text at once.
        RefreshRow();
    }

    private void textBoxConditionName_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentRule.Description = textBoxConditionName.Text;
        RefreshRow();
    }

    private void checkBoxActive_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentRule.IsActive = checkBoxActive.IsChecked.Value;
        RefreshRow();
    }

    protected virtual void RefreshRow()
    {
        rulesGrid.Items.Refresh();
    }

    protected override void RefreshView()
    {
        base.RefreshView();
        // The flag is raised after the base refresh so that setting the check box and filling the
        // grid do not write back or change the current rule per row.
        _ModifiedByRefresh = true;

        checkBoxMatchOnlyFirstCondition.IsChecked = Router.ReturnOnlyFirstMatchedCondition;
        FillGrid();
        // After the refill, the first condition becomes current, or the expression box is cleaned
        // when there are none.
        SetDefaultRuleAsCurrent(0);
        _ModifiedByRefresh = false;
    }

    protected override void RefreshDetails()
    {
        base.RefreshDetails();
        _ModifiedByRefresh = true;

        // Controls are disabled and the name cleared first, then enabled only if a rule is
        // current; with no rule the expression box keeps its old text but is disabled.
        expressionBox.IsEnabled = false;
        textBoxConditionName.Text = string.Empty;
        textBoxConditionName.IsEnabled = false;
        checkBoxActive.IsEnabled = false;

        if (CurrentRule != null)
        {
            expressionBox.Text = CurrentRule.ExpressionText;
            textBoxConditionName.Text = CurrentRule.Description;
            checkBoxActive.IsChecked = CurrentRule.IsActive;

            expressionBox.IsEnabled = true;
            textBoxConditionName.IsEnabled = true;
            checkBoxActive.IsEnabled = true;
        }

        _ModifiedByRefresh = false;
    }

    protected override void BuildToolbars()
    {
        var toolbarBuilder = new ConditionToolbarBuilderWPF(this);
        toolbarBuilder.BuildRulesEditorToolbar(ToolBar, rulesGrid);
    }

    protected override IExpressionText CreateRule()
    {
        return new DataflowRouteCondition();
    }

    protected override void BuildGridColumns()
    {
        // Each column binds one condition property; Description, ExpressionText and IsActive must
        // match the property names on DataflowRouteCondition.
        var theCol1 = new DataGridTextColumn
        {
            Header = _Description,
            Binding = new Binding("Description"),
            Width = 200
        };
        rulesGrid.Columns.Add(theCol1);

        var theCol2 = new DataGridTextColumn();
        theCol2.Header = _Expression;
        theCol2.Binding = new Binding("ExpressionText");
        theCol2.Width = 200;
        rulesGrid.Columns.Add(theCol2);

        var theCol3 = new DataGridCheckBoxColumn();
        theCol3.Header = _Active;
        theCol3.Binding = new Binding("IsActive");
        theCol3.Width = 200;
        rulesGrid.Columns.Add(theCol3);
    }

    private void FillGrid()
    {
        // The grid is rebuilt in RuleList order, so grid index and list index refer to the same
        // condition.
        rulesGrid.Items.Clear();

        foreach (DataflowRouteCondition rule in RuleList)
        {
            AddRuleToGrid(rule);
        }
    }

    private void AddRuleToGrid(DataflowRouteCondition rule)
    {
        rulesGrid.Items.Add(rule);
        // Outside a refresh, each added row also becomes the current rule.
        if (_ModifiedByRefresh == false)
        {
            SetCurrentRuleValue(rule);
        }
    }

    private void SetSelectedRow(int index)
    {
        // Out-of-range indexes are ignored, e.g. index 3 with three rows leaves the selection as
        // it is.
        if (index < 0 || index >= rulesGrid.Items.Count)
        {
            return;
        }

        rulesGrid.SelectedIndex = index;
    }

    private void SetDefaultRuleAsCurrent(int index)
    {
        if (RuleList.Count == 0)
        {
            expressionBox.Clean();
            return;
        }

        SetSelectedRow(index);
        // Unlike SetSelectedRow, this indexes RuleList directly, so the index must be within the
        // list.
        SetCurrentRuleValue((IExpressionText)RuleList[index]);
    }

    protected DataflowRouteCondition GetRow(IExpressionText dataflowRouterCondition)
    {
        if (dataflowRouterCondition == null)
        {
            return null;
        }

        // Matching is by reference, so only the very instance held in the grid is returned.
        foreach (DataflowRouteCondition variable in rulesGrid.Items)
        {
            if (variable != null && variable == dataflowRouterCondition)
            {
                return variable;
            }
        }

        return null;
    }

    public override void RemoveRule()
    {
        if (CurrentRule == null)
        {
            return;
        }

        var oldIndex = rulesGrid.SelectedIndex;

        // The rule leaves the list before its row leaves the grid; both removals use the same
        // position, so the two stay aligned.
        RuleList.Remove(CurrentRule);
        SetNameCollectionHash();

        rulesGrid.Items.RemoveAt(rulesGrid.SelectedIndex);
        rulesGrid.Items.Refresh();

        SetCurrentRuleValue(null);
        // The previous row becomes current: removing row 2 of four selects row 1, and removing row
        // 0 selects the new row 0.
        SetDefaultRuleAsCurrent(oldIndex < 1 ? 0 : oldIndex - 1);
        RefreshDetails();
    }

    public override void AddRule()
    {
        var newRule = CreateRule();
        if (newRule == null)
        {
            return;
        }

        // The name is taken before the rule is added, so with two rules the new one is named
        // Rule3.
        newRule.Description = GetNextRuleName();
        RuleList.Add(newRule);
        SetNameCollectionHash();

        AddRuleToGrid((DataflowRouteCondition)newRule);
        SetSelectedRow(rulesGrid.Items.Count - 1);
        SetCurrentRuleValue(newRule);

        // Selecting and focusing the name box lets the user type over the generated name straight
        // away.
        textBoxConditionName.SelectAll();
        textBoxConditionName.Focus();

        // Only if a column header reads "Active" is the last row's IsActive set to true, through
        // reflection.
        var activeColumn = rulesGrid.Columns.FirstOrDefault(column => column.Header.ToString() == "Active");
        if (activeColumn != null)
        {
            int addedRuleIndex = rulesGrid.Items.Count - 1;
            if (addedRuleIndex >= 0)
            {
                var addedRule = rulesGrid.Items[addedRuleIndex];
                var isActiveProperty = addedRule.GetType().GetProperty("IsActive");
                isActiveProperty?.SetValue(addedRule, true);
            }
        }
    }

    public virtual void MoveToPreviousRule()
    {
        // With no selection this starts from 1, so the first row (index 0) is selected; otherwise
        // the row above is. No bounds check is done here, so CanMoveToPreviousRule should be
        // checked first.
        var selectedIndex = 1;

        if (rulesGrid.SelectedItems.Count > 0)
        {
            selectedIndex = rulesGrid.SelectedIndex;
        }

        rulesGrid.SelectedIndex = --selectedIndex;
    }

    public virtual void MoveToNextRule()
    {
        // With no selection this starts from -1, so row 0 is selected; otherwise the row below is.
        var selectedIndex = -1;

        if (rulesGrid.SelectedItems.Count > 0)
        {
            selectedIndex = rulesGrid.SelectedIndex;
        }

        rulesGrid.SelectedIndex = ++selectedIndex;
    }

    protected virtual string GetNextRuleName()
    {
        // The number comes from the current count, e.g. three rules give "Rule4".
        var i = RuleList.Count + 1;

        return "Rule" + i;
    }

    public override void MoveRuleUp()
    {
        MoveRule(true);
    }

    public override void MoveRuleDown()
    {
        MoveRule(false);
    }

    private void MoveRule(bool up)
    {
        try
        {
            // The flag stays raised for the whole move, and the finally block lowers it on every
            // exit, including the early returns.
            _ModifiedByRefresh = true;
            if (CurrentRule == null)
            {
                return;
            }

            var oldIndex = RuleList.IndexOf(CurrentRule);
            int newIndex;

            if (up)
            {
                // Moving up from the top or down from the bottom does nothing.
                if (oldIndex == 0)
                {
                    return;
                }

                newIndex = oldIndex - 1;
            }
            else
            {
                if (oldIndex == RuleList.Count - 1)
                {
                    return;
                }

                newIndex = oldIndex + 1;
            }

            if (newIndex < 0)
            {
                return;
            }

            // The current rule swaps places with its neighbour, e.g. moving index 2 up exchanges
            // items 2 and 1.
            var nextRule = (IExpressionText)RuleList[newIndex];
            RuleList[newIndex] = CurrentRule;
            RuleList[oldIndex] = nextRule;
            // While the flag is raised, the refill and reselection do not change the current rule,
            // which is now at newIndex.
            FillGrid();
            SetSelectedRow(newIndex);
        }
        finally
        {
            _ModifiedByRefresh = false;
        }
    }

    protected override DataGridColumn GetExpressionColumn()
    {
        // Header is an object, so == compares references; it matches because the headers were
        // assigned these same string instances.
        return rulesGrid.Columns.FirstOrDefault(x => x.Header == _Expression);
    }

    protected override DataGridColumn GetDescriptionColumn()
    {
        return rulesGrid.Columns.FirstOrDefault(x => x.Header == _Description);
    }

    protected override DataGridColumn GetActiveColumn()
    {
        return rulesGrid.Columns.FirstOrDefault(x => x.Header == _Active);
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        // Each call sets the label's content, replacing any value set through
        // ExpressionDescriptionNameLabel.
        label1.Content = Localizable.Controls.RouterControl_label1_Text;
        checkBoxMatchOnlyFirstCondition.Content =
            Localizable.Controls.RouterControl_checkBoxMatchOnlyFirstCondition_Text;
    }
}
