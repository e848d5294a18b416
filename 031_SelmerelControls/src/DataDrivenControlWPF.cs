/*
 * Hosts an editable grid of data-driven write rules, each holding an expression, an action type
 * (Skip, Insert, Update, Upsert or Error), an active flag, a description and a message. The
 * constructor builds the grid columns, toolbar and action combo, then wires the detail editors.
 * RefreshView fills the grid from the action's Actions list and selects the first rule, and
 * RefreshDetails copies the current rule into the editors. Edits in the editors write straight
 * into the current rule and refresh the grid. The shared _ModifiedByRefresh flag mutes those
 * handlers while the control itself is writing values into the controls.
 */
using Selmerel.Core;
using Selmerel.Localization;
using System.ComponentModel;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using System.Collections.Generic;
using System.Linq;
using Selmerel.WindowsControls;
using System.Windows.Controls;
using System;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using System.Windows;
using System.Collections;
using System.Windows.Data;
using System.Reflection;

namespace Selmerel.Controls
{
    /// <summary>
    /// This class acts as a host for the expression box (where user enters database
    /// query expressions that are evaluated at runtime to determine whether to do an
    /// insert, update or upsert).
    /// </summary>
    public partial class DataDrivenControlWPF : ConditionControlBaseWPF
    {
        /// <summary>
        /// Setup comes before the event subscriptions, so filling the grid and combo here cannot
        /// reach the change handlers. BuildGrid runs before BuildToolbars because the toolbar
        /// builder is handed the grid. Checked and Unchecked both go to one handler, so either
        /// change of the active checkbox is written back.
        /// </summary>
        public DataDrivenControlWPF()
        {
            InitializeComponent();
            rulesGrid.RulesControl = this;

            BuildGrid();
            BuildToolbars();
            FillCombo();

            // The rule's Interpreter and _NameHash are assigned only in
            // expressionBox_ExpressionChanged, just before each new expression is stored.
            validationRule = new IExpressionTextValidationRule();
            rulesGrid.RowValidationRules.Add(validationRule);
            // The BeginningEdit handler cancels every inline cell edit, so rules change only
            // through the detail editors and the Active checkbox toggle.
            this.rulesGrid.BeginningEdit += myDataGrid_BeginningEdit;

            this.expressionBox.ExpressionChanged += expressionBox_ExpressionChanged;
            this.textBoxConditionName.TextChanged += textBoxConditionName_TextChanged;
            this.checkBoxActive.Checked += checkBoxActive_CheckedChanged;
            this.checkBoxActive.Unchecked += checkBoxActive_CheckedChanged;
            this.comboBox1.SelectionChanged += comboBox1_SelectedIndexChanged;
            this.textBoxMessage.TextChanged += textBoxMessage_TextChanged;
            this.groupBoxExpression.SizeChanged += GroupBoxExpression_SizeChanged;
        }

        private void GroupBoxExpression_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The height is fixed at 120 and the width follows the group box less 50, so a
            // 650-wide group box gives a 600-wide editor.
            expressionBox.SetRuleEditorHeightandWidth(120, groupBoxExpression.ActualWidth - 50);
        }

        private bool _SetExpressionBoxInterpreter = true;

        #region Properties

        /// <summary>
        /// Interpreter for various expressions.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Hidden)]
        public override NetInterpreter Interpreter
        {
            get { return _Interpreter; }
            set
            {
                _Interpreter = value;
                // While the flag is true, each interpreter assigned here also becomes the
                // expression box's interpreter, so both evaluate with the same one.
                if (_SetExpressionBoxInterpreter)
                {
                    expressionBox.Interpreter = value;
                }
            }
        }
        private NetInterpreter _Interpreter;

        private IExpressionTextValidationRule validationRule
        {
            get;
            set;
        }

        /// <summary>
        /// These localized strings are both the column headers and the keys for finding columns
        /// again, because columns are looked up by comparing their Header with them.
        /// </summary>
        private readonly string _ActionType = Localizable.Strings.ActionType;
        private readonly string _Active = Localizable.Strings.Active;
        private readonly string _Description = Localizable.Strings.Description;
        private readonly string _Expression = Localizable.Strings.Expression;

        /// <summary>
        /// Label for the description and name textboxes.
        /// </summary>
        public string ExpressionDescriptionNameLabel
        {
            get { return label1.Content as string; }
            set { label1.Content = value; }
        }

        /// <summary>
        /// Returns true if it is possible to move to a previous rule by consulting the control state.
        /// </summary>
        public override bool CanMoveToPreviousRule
        {
            get
            {
                // Returns false with no selection, otherwise true only past the first row, so a
                // selected index of 0 gives false.
                if ((rulesGrid.SelectedItems.Count == 0))
                    return false;

                var index = rulesGrid.SelectedIndex;
                return (index > 0);
            }
        }

        /// <summary>
        /// Returns true if it is possible to move to the next rule.
        /// </summary>
        public override bool CanMoveToNextRule
        {
            get
            {
                if ((rulesGrid.SelectedItems.Count == 0)) return false;

                var index = rulesGrid.SelectedIndex;
                // With 3 rows and index 2 selected, 2 < 2 is false, so the last row cannot move
                // on.
                return (index < rulesGrid.Items.Count - 1);
            }
        }

        public override bool CanDeleteRule
        {
            get
            {
                // True only for exactly one selected row, so both an empty and a multiple
                // selection block deletion.
                return rulesGrid.SelectedItems.Count == 1;
            }
        }

        // code to reset the Active state of a rule when it is not current
        // in the data driven control, when a rule is set to Active
        // it is possible by only using the checkbox in the property grid
        // that other rules reset to inactive state as the checkbox
        // resides in the property grid and not the grid that holds
        // the rules themselves.
        // The DataGridCheckBoxColumn is being used to have validations
        // done and to prevent the checkbox from being cleared if
        // bad condition (in expression box), this issue may have to
        // revisited if another column has to be added to the grid.
        // So how we are trying to do it, on check or uncheck the
        // checkbox to change Active state of a rule, event (BeginningEdit)
        // is catched and the current rule's active state is changed right
        // there but do not allow the grid to update the rule by setting
        // the same state as is on the check box, this is followed by an
        // explicit state setting for the active state checkbox in the grid

        void myDataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // The Active column is found by its localized header, and its index is compared with
            // the index of the column being edited.
            var currentColumn = e.Column;
            var currentColumnIndex = rulesGrid.Columns.IndexOf(currentColumn);

            var activeColumn = rulesGrid.Columns.FirstOrDefault(x => (string)x.Header == _Active);
            var activeColumnIndex = rulesGrid.Columns.IndexOf(activeColumn);

            // Only an edit starting in the Active column on a real row (GetIndex not -1) toggles
            // the current rule's IsActive and refreshes the detail editors.
            if (currentColumnIndex == activeColumnIndex && e.Row.GetIndex() != -1)
            {
                if (CurrentRule != null)
                {
                    CurrentRule.IsActive = !CurrentRule.IsActive;
                    RefreshDetails();
                }

                if (e.EditingEventArgs?.Source is DataGridCell cell && cell.Content != null)
                {
                    if (cell.Content is CheckBox checkbox)
                    {
                        // The edit is cancelled below, so the cell's checkbox is set directly to
                        // the rule's new state to show the toggle.
                        checkbox.IsChecked = CurrentRule.IsActive;
                    }
                }
            }
            // Every edit is cancelled, whatever the column, so no grid cell is ever edited inline.
            e.Cancel = true;
            return;
        }

        /// <summary>
        /// The collection to use for work.
        /// </summary>
        protected override IList RuleList
        {
            // The rules come from the Actions list of the data-driven write strategy, so RuleList
            // and the grid show the same objects.
            get { return CurrentInstance.Actions; }
        }

        /// <summary>
        /// The collection to use for work.
        /// </summary>
        protected DataflowItemDataWriteStrategyDataDriven CurrentInstance
        {
            // The `as` cast yields null when Action is any other type.
            get { return Action as DataflowItemDataWriteStrategyDataDriven; }
        }

        /// <summary>
        /// Current rule.
        /// </summary>
        protected DataDrivenAction CurrentRule
        {
            // Null when the base class holds no current rule or one that is not a
            // DataDrivenAction.
            get { return base.CurrentRule as DataDrivenAction; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the View based on the Instance.
        /// </summary>
        protected override void RefreshView()
        {
            // The grid must be filled before the first row can be selected, and the base call runs
            // last so it sees that rule.
            FillGrid();
            SetDefaultRuleAsCurrent(0);
            base.RefreshView(); // This will in turn refresh the details
        }

        /// <summary>
        /// Updates the Details based on the current Rule.
        /// </summary>
        protected override void RefreshDetails()
        {
            base.RefreshDetails();

            // The flag mutes the editor handlers while the rule's values are written into the
            // controls. The editors are first cleared and disabled, so with no current rule they
            // stay blank and disabled.
            _ModifiedByRefresh = true;
            expressionBox.IsEnabled = false;
            textBoxConditionName.Text = string.Empty;
            textBoxMessage.Text = string.Empty;

            textBoxConditionName.IsEnabled = false;
            checkBoxActive.IsEnabled = false;
            comboBox1.IsEnabled = false;
            textBoxMessage.IsEnabled = false;

            comboBox1.SelectedIndex = -1;


            if (CurrentRule != null)
            {
                expressionBox.Text = CurrentRule.ExpressionText;
                textBoxConditionName.Text = CurrentRule.Description;
                checkBoxActive.IsChecked = CurrentRule.IsActive;
                // The combo holds enum names as strings, so the action type is matched by its
                // name.
                comboBox1.SelectedItem = CurrentRule.ActionType.ToString();


                comboBox1.IsEnabled = true;
                expressionBox.IsEnabled = true;
                textBoxConditionName.IsEnabled = true;
                checkBoxActive.IsEnabled = true;
                textBoxMessage.IsEnabled = true;

                textBoxMessage.Text = CurrentRule.MessageToAttach;

                // Shows the error message panel when the action is Error.
                SetControlState();
            }

            // This also runs with no current rule; IsRuleNameValid returns false for null, so the
            // editors it controls stay disabled.
            ValidateRuleName(CurrentRule);

            _ModifiedByRefresh = false;
        }


        #endregion

        #region FillCombo

        private void FillCombo()
        {
            _ModifiedByRefresh = true;
            // The items are the names of the five listed WriteStrategyAction flags.
            // comboBox1_SelectedIndexChanged parses the chosen name back into the enum.
            comboBox1.ItemsSource = EnumProcessor.GetNamesWithFilter(
                typeof(WriteStrategyAction), WriteStrategyAction.Skip
                    | WriteStrategyAction.Insert | WriteStrategyAction.Update | WriteStrategyAction.Upsert | WriteStrategyAction.Error);
            _ModifiedByRefresh = false;
        }

        #endregion

        #region Required Implementation

        protected override void SetInterpreter()
        {
            // The interpreter is built from the action viewed as a DataflowItemDataWithLayout. It
            // is assigned through the Interpreter property, so the expression box receives it too.
            var currentInstance = Action as DataflowItemDataWithLayout;
            Interpreter = currentInstance.CreateInterpreter(DesignerContext);
        }

        protected override IExpressionText CreateRule()
        {
            // New rules start active.
            return new DataDrivenAction { IsActive = true };
        }

        #endregion

        #region Methods: UI Dependent

        protected override void BuildToolbars()
        {
            var toolbarBuilder = new ConditionToolbarBuilderWPF(this);
            toolbarBuilder.BuildRulesEditorToolbar(ToolBar, rulesGrid);
        }

        #endregion

        #region Grid

        /// <summary>
        /// Each of the four columns is 200 wide and bound to a rule property. The Action Type
        /// column is read-only and changes only through the combo. The headers are the keys used by
        /// the column lookups below.
        /// </summary>
        protected override void BuildGridColumns()
        {
            var descriptionColumn = new DataGridTextColumn();
            descriptionColumn.Header = _Description;
            descriptionColumn.Binding = new Binding("Description");
            descriptionColumn.Width = 200;
            rulesGrid.Columns.Add(descriptionColumn);

            var exprColumn = new DataGridTextColumn();
            exprColumn.Header = _Expression;
            exprColumn.Binding = new Binding("ExpressionText");
            exprColumn.Width = 200;
            rulesGrid.Columns.Add(exprColumn);

            var commandColumn = new DataGridTextColumn();
            commandColumn.Header = _ActionType;
            commandColumn.Binding = new Binding("ActionType");
            commandColumn.Width = 200;
            commandColumn.IsReadOnly = true;
            rulesGrid.Columns.Add(commandColumn);

            var activeColumn = new DataGridCheckBoxColumn();
            activeColumn.Header = _Active;
            activeColumn.Binding = new Binding("IsActive");
            activeColumn.Width = 200;
            rulesGrid.Columns.Add(activeColumn);
        }

        protected override System.Windows.Controls.DataGridColumn GetExpressionColumn()
        {
            // Returns null when no header matches the localized expression string.
            return rulesGrid.Columns.FirstOrDefault(x => (string)x.Header == _Expression);
        }

        protected override System.Windows.Controls.DataGridColumn GetDescriptionColumn()
        {
            return rulesGrid.Columns.FirstOrDefault(x => (string)x.Header == _Description);
        }

        protected override System.Windows.Controls.DataGridColumn GetActiveColumn()
        {
            return rulesGrid.Columns.FirstOrDefault(x => (string)x.Header == _Active);
        }


        private void BuildGrid()
        {
            rulesGrid.IsReadOnly = false;
            rulesGrid.AutoGenerateColumns = false;
            // Selection changes in the grid decide which rule is current.
            rulesGrid.SelectionChanged += rulesGrid_SelectionChanged;
            BuildGridColumns();
            rulesGrid.MRUTag = rulesGrid.MRUTag;
            rulesGrid.Height = 140;
        }

        #endregion

        #region Event Handlers

        private void rulesGrid_SelectionChanged(object sender, System.EventArgs e)
        {
            // Selection changes made while the control refills the grid are ignored. With several
            // rows selected, the first becomes current.
            if (_ModifiedByRefresh) return;

            if (rulesGrid.SelectedItems.Count == 0) return;

            var rowTag = rulesGrid.SelectedItems[0] as DataDrivenAction;
            SetCurrentRuleValue(rowTag);
        }

        private void expressionBox_ExpressionChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh) return;

            // The validation rule is given the current interpreter and name table before the new
            // expression is stored. Like the other editor handlers, this relies on a current rule;
            // RefreshDetails disables the editors when there is none.
            validationRule.Interpreter = Interpreter;
            validationRule._NameHash = _NameHash;
            CurrentRule.ExpressionText = expressionBox.Text;
            RefreshRow(CurrentRule);
        }

        private void textBoxConditionName_TextChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The new name is stored and shown in the grid, then checked again; a duplicate or
            // empty name disables the other editors.
            CurrentRule.Description = textBoxConditionName.Text;
            RefreshRow(CurrentRule);
            ValidateRuleName(CurrentRule);
        }

        private bool IsRuleNameValid(IExpressionText rule)
        {
            // A rule is valid only when it exists, has a non-empty Description, and that name is
            // not mapped in _NameHash to a different rule. If two rules are named "Rule1", the one
            // not held in the table fails, while a rule found under its own name passes. With a
            // null table, only the null and empty checks apply.
            if (rule == null
                || string.IsNullOrEmpty(rule.Description)
                || (_NameHash != null
                && _NameHash.Contains(rule.Description)
                && (_NameHash[rule.Description] as IExpressionText) != rule))
                return false;

            return true;
        }

        private void ValidateRuleName(IExpressionText rule)
        {
            // One result enables or disables all four editors together. The name textbox stays
            // enabled so the user can correct the name.
            checkBoxActive.IsEnabled = comboBox1.IsEnabled = expressionBox.IsEnabled = textBoxMessage.IsEnabled = IsRuleNameValid(rule);
        }

        private void checkBoxActive_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh) return;
            // The Active grid column follows the checkbox through the row refresh.
            CurrentRule.IsActive = this.checkBoxActive.IsChecked.Value;
            RefreshRow(CurrentRule);
        }

        private void comboBox1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // The null check covers a combo with no selection, as after RefreshDetails sets the
            // index to -1.
            if (_ModifiedByRefresh || comboBox1?.SelectedItem == null) return;
            CurrentRule.ActionType = (WriteStrategyAction)EnumProcessor.Parse(typeof(WriteStrategyAction), comboBox1.SelectedItem.ToString());
            RefreshRow(CurrentRule);
            // Switching to or from Error shows or hides the message panel.
            SetControlState();
        }

        private void textBoxMessage_TextChanged(object sender, System.EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // The message has no grid column, so the grid is not refreshed.
            CurrentRule.MessageToAttach = textBoxMessage.Text;
        }
        #endregion Event Handlers

        #region Grid Related Methods

        private void FillGrid()
        {
            // The grid is rebuilt in RuleList order.
            rulesGrid.Items.Clear();
            foreach (DataDrivenAction action in RuleList)
            {
                AddRuleToGrid(action);
            }
        }

        private void AddRuleToGrid(DataDrivenAction rule)
        {
            rulesGrid.Items.Add(rule);

            // When the flag is clear, each added rule becomes current in turn. After FillGrid the
            // last rule is current until a caller picks another, as RefreshView does.
            if (!_ModifiedByRefresh)
                SetCurrentRuleValue(rule);
        }

        private void SetSelectedRow(int index)
        {
            // Out-of-range indexes are ignored, leaving the selection as it was.
            if (index < 0 || index >= rulesGrid.Items.Count) return;
            rulesGrid.SelectedIndex = index;
        }

        private void SetDefaultRuleAsCurrent(int index)
        {
            // With no rules the expression box is cleared and no rule is made current. Otherwise
            // index must be valid for RuleList, because it is used to read RuleList directly.
            if (RuleList.Count == 0)
            {
                expressionBox.Clean();
                return;
            }
            SetSelectedRow(index);
            SetCurrentRuleValue((DataDrivenAction)RuleList[index]);
        }

        protected DataDrivenAction GetRow(IExpressionText dataflowRouterCondition)
        {
            if (dataflowRouterCondition == null) return null;

            // Matches by reference and returns null when the rule is not in the grid.
            foreach (DataDrivenAction r in rulesGrid.Items)
            {
                if (r == dataflowRouterCondition)
                    return r;
            }

            return null;
        }

        protected virtual void RefreshRow(IExpressionText rule)
        {
            // The whole grid is redrawn whatever rule is passed.
            rulesGrid.Items.Refresh();
        }
        #endregion

        #region Add / Remove / Move Rule

        public override void RemoveRule()
        {
            if (CurrentRule == null)
                return;

            // The index is saved to pick a neighbour once the row is gone.
            var oldSelection = rulesGrid.SelectedIndex;

            RuleList.Remove(CurrentRule);
            // The name table is rebuilt so the removed rule's name is freed for other rules.
            SetNameCollectionHash();
            // The grid's selected index is taken to be the current rule's row.
            rulesGrid.Items.RemoveAt(rulesGrid.SelectedIndex);
            rulesGrid.Items.Refresh();
            SetCurrentRuleValue(null);
            // The row above is selected, or the first row when the removed row was at the top.
            // Removing index 2 selects 1, and removing index 0 selects the new index 0.
            SetDefaultRuleAsCurrent(oldSelection < 1 ? 0 : oldSelection - 1);
            RefreshDetails();
        }

        public override void AddRule()
        {
            var rule = CreateRule();
            if (rule == null)
                return;

            // The default name counts the existing rules, so a fourth rule gets "Rule4".
            rule.Description = GetNextRuleName();

            RuleList.Add(rule);
            // The name table is rebuilt before the grid shows the rule, so the new name is known
            // when it is validated.
            SetNameCollectionHash();

            AddRuleToGrid((DataDrivenAction)rule);

            SetSelectedRow(rulesGrid.Items.Count - 1);
            SetCurrentRuleValue(rule);

            // With its default name selected and focused, typing replaces the name at once.
            textBoxConditionName.SelectAll();
            textBoxConditionName.Focus();

            // Runs only when a column header's text is exactly "Active". It then sets IsActive to
            // true on the last grid item, found by reflection.
            if (rulesGrid.Columns.FirstOrDefault(column => column.Header.ToString() == "Active") != null)
            {
                int lastRowIndex = rulesGrid.Items.Count - 1;

                if (lastRowIndex >= 0)
                {
                    object lastRow = rulesGrid.Items[lastRowIndex];
                    var dataItem = lastRow.GetType().GetProperty("IsActive");
                    if (dataItem != null)
                    {
                        dataItem.SetValue(lastRow, true);
                    }
                }
            }

        }

        public virtual void MoveToPreviousRule()
        {
            // With no selection, old_row starts at 1 and the first row (index 0) is selected.
            // Otherwise the row above is selected, and -1 from the first row leaves no selection.
            var old_row = 1;
            if (rulesGrid.SelectedItems.Count > 0)
                old_row = rulesGrid.SelectedIndex;

            old_row = (old_row - 1);
            rulesGrid.SelectedIndex = old_row;
        }

        public virtual void MoveToNextRule()
        {
            // With no selection, old_row starts at -1 and the first row (index 0) is selected.
            int old_row = -1;
            if (rulesGrid.SelectedItems.Count > 0)
                old_row = rulesGrid.SelectedIndex;

            old_row = (old_row + 1);
            rulesGrid.SelectedIndex = old_row;
        }

        protected virtual string GetNextRuleName()
        {
            // The name is based on the count, not on existing names: with 2 rules it returns
            // "Rule3".
            var count = RuleList.Count + 1;
            return "Rule" + count.ToString();
        }

        public override void MoveRuleUp()
        {
            MoveRule(up: true);
        }

        public override void MoveRuleDown()
        {
            MoveRule(up: false);
        }

        private void MoveRule(bool up)
        {
            try
            {
                // The flag is set for the whole move, and the finally block clears it even after
                // an early return. Selection changes while the grid is rebuilt therefore do not
                // change the current rule.
                _ModifiedByRefresh = true;

                if (CurrentRule == null)
                    return;

                // Moving the first rule up or the last rule down does nothing.
                int index = RuleList.IndexOf(CurrentRule);
                int newIndex;

                if (up)
                {
                    if (index == 0) return;

                    newIndex = (index - 1);
                }
                else
                {
                    if (index == (RuleList.Count - 1)) return;

                    newIndex = (index + 1);
                }

                if (newIndex < 0)   // just in case, although exceptions shouldn't happen, you never know...
                    return;

                // Swaps the current rule with its neighbour. For [A, B, C] with B current, moving
                // up gives [B, A, C] and row 0 is selected.
                var temp = RuleList[newIndex];

                RuleList[newIndex] = CurrentRule;
                RuleList[index] = temp;

                FillGrid();
                SetSelectedRow(newIndex);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }


        private void SetControlState()
        {
            // The error message panel is visible only for a current rule whose action is Error.
            panelErrorMessage.Visibility = CurrentRule != null && CurrentRule.ActionType == WriteStrategyAction.Error ? Visibility.Visible: Visibility.Collapsed;
        }


        #endregion
        /// <summary>
        /// Localizes the labels, group box and toolbar text. The column headers take their
        /// localized strings from the fields when the control is created.
        /// </summary>
        protected override void LocalizeStrings()
        {
            base.LocalizeStrings();
            this.groupBoxExpression.Header = Localizable.Controls.ConditionControlBase_groupBoxExpression_Text;
            this.checkBoxActive.Content = Localizable.Controls.ConditionControlBase_checkBoxActive_Text;
            label1.Content = Localizable.Controls.ConditionControlBase_label1_Text;
            ToolBar.Text = Localizable.Controls.ConditionControlBase_toolBar_Text;
            label2.Content = Localizable.Controls.DataDrivenControl_label2_Text;
            label3.Content = Localizable.Controls.DataDrivenControl_label3_Text;
        }
    }
}
