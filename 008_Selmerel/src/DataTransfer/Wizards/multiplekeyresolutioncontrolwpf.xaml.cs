/*
 * Edits the ordered rules that choose among several candidate primary keys for a
 * detect-primary-keys workflow item, together with the uniqueness threshold and the data-type
 * priority order those rules use. RefreshView loads everything from the profiler context into the
 * rule grid, the priority grid and the detail panel. While it does, _ModifiedByRefresh is set so
 * the change handlers don't write values back as the controls are filled. Selecting a rule makes
 * it CurrentRule, and the detail panel then shows only the editor for that rule's resolution type.
 * Edits are written straight into CurrentRule or into the shared PrimaryKeyOptions. The public
 * add, remove, rename and move methods and the canMoveUp, canMoveDown and canRemoveRule flags
 * serve the toolbar built from this control, whose command state is re-evaluated on each timer
 * tick.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.IDE;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Workflow;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Factory;
using Selmerel.UserInterface.WPFWrappers.BarControls;
using Selmerel.WindowsControls;
namespace Selmerel.DataTransfer.Wizards
{
    public partial class MultipleKeyResolutionControlWPF : BaseDataFlowItemEditorControlWPF
    {
        /// <summary>
        /// Display rows for priorityGrid, rebuilt from PrimaryKeyOptions.KeyTypes by
        /// FillPriorityGrid; the stored order lives in KeyTypes, not here.
        /// </summary>
        private ObservableCollection<KeyTypes> _keyTypes = new ObservableCollection<KeyTypes>();
        private DataModelProfilerPrimaryKeysContext _currentInstance;

        /// <summary>
        /// Resolves the profiler context from Action only when Action is a
        /// WorkflowItemDataDetectPrimaryKeys, and caches it once it is non-null; otherwise every
        /// call returns null again.
        /// </summary>
        public DataModelProfilerPrimaryKeysContext CurrentInstance
        {
            get
            {
                if (_currentInstance != null)
                    return _currentInstance;

                _currentInstance = (Action as WorkflowItemDataDetectPrimaryKeys)?.ProfilerContext;
                return _currentInstance;
            }
        }


        /// <summary>
        /// The rule grid is bound to this same list, so adding, removing or swapping entries here
        /// changes the stored options directly.
        /// </summary>
        private List<MultipleCandidateKeyResolution> RuleList => CurrentInstance.PrimaryKeyOptions.MultipleCandidateKeyResolutions;

        private MultipleCandidateKeyResolution _CurrentRule;
        public MultipleCandidateKeyResolution CurrentRule
        {
            get { return _CurrentRule; }
            set { _CurrentRule = value; }
        }

        protected override void RefreshView()
        {
            // Order matters here: FillRuleGrid may seed default rules and selects the first one
            // before RefreshRuleGridDetail reads CurrentRule. The flag keeps the threshold and
            // detail assignments from being echoed back by the change handlers.
            _ModifiedByRefresh = true;
            var interpreter = (Action as WorkflowItemDataDetectPrimaryKeys)?.CreateInterpreter(DesignerContext);
            expressionBox.Interpreter = interpreter;
            BuildPriorityGrid();
            BuildRuleGrid();
            RefreshRuleGridDetail();
            primaryKeyUniquenessThreshouldNumericUpDown.Value = CurrentInstance.PrimaryKeyOptions.PrimaryKeyUniquenessThreshold;

            _ModifiedByRefresh = false;
        }
        /// <summary>
        /// Read by the toolbar commands; HandleModeUpDownVisibility and RefreshRuleGridDetail
        /// recompute them from the selected rule.
        /// </summary>
        public bool canMoveUp;
        public bool canMoveDown = true;
        public bool canRemoveRule;
        /// <summary>
        /// True from a cell's BeginningEdit until CellEditEnding; AddRule, RemoveRule and MoveRule
        /// do nothing while it is set.
        /// </summary>
        private bool isEditingRow = false;

        public MultipleKeyResolutionControlWPF()
        {
            InitializeComponent();

            primaryKeyUniquenessThreshouldNumericUpDown.ValueChanged += PrimaryKeyUniquenessThresholdNumericUpDownOnValueChanged;
            descriptionTextBox.TextChanged += DescriptionTextBox_TextChanged;
            ruleGrid.CellEditEnding += RuleDataGridOnCellEditEnding;
            ruleGrid.SelectionChanged += RuleGrid_SelectionChanged;
            ruleGrid.BeginningEdit += DataGrid_BeginningEdit;
            buttonDataTypePriorityUp.Click += ButtonDataTypePriorityUp_Click;
            buttonDataTypePriorityDown.Click += ButtonDataTypePriorityDown_Click;
            expressionBox.ExpressionChanged += expressionBox_ExpressionChanged;
            this.groupBoxExpression.SizeChanged += GroupBoxExpression_SizeChanged;

            imagePriorityUp.Source = IconManager.GetImage(Localizable.Images.UpArrow16);
            imagePriorityDown.Source = IconManager.GetImage(Localizable.Images.DownArrow16);

            // The threshold is a percentage, kept between 0 and 100.
            primaryKeyUniquenessThreshouldNumericUpDown.Minimum = 0;
            primaryKeyUniquenessThreshouldNumericUpDown.Maximum = 100;

            SetupToolbar();
            // Each tick re-evaluates the toolbar commands, since canMoveUp and the other flags
            // change without raising any event.
            Timer.Start();
            Timer.Tick += Timer_Tick;
        }

        private void SetupToolbar()
        {
            _toolbar.BarManager = BaseControlFactory.CreateBarManager();
            var _toolbarBuilder = new MultipleKeyResolutionControlToolBuilder(this);
            _toolbarBuilder.Build(_toolbar.CommandLinks);
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            RefreshEnabledDisabled();
        }

        public void RefreshEnabledDisabled()
        {
            IdeManager.Instance.RefreshEnabledDisabled(_toolbar.CommandLinks);
            _toolbar.Refresh();
        }

        private void BuildRuleGrid()
        {
            ruleGrid.Columns.Clear();
            // Columns bind to the rule's isActive and RuleName properties.
            ruleGrid.AddCheckBoxColumn("Active", "isActive");
            ruleGrid.AddTextColumn("Name", "RuleName");

            FillRuleGrid();
        }

        private void BuildPriorityGrid()
        {
            priorityGrid.Columns.Clear();
            priorityGrid.AddTextColumn("Priority", "Priority", true);
            priorityGrid.AddTextColumn("DataType", "DataType", true);
        }

        /// <summary>
        /// Numbers the rows by their position in stored order. For example, KeyTypes [X, Y, Z]
        /// gives rows ("1", X), ("2", Y) and ("3", Z), so priorities are regenerated after every
        /// move.
        /// </summary>
        private void FillPriorityGrid()
        {
            _keyTypes.Clear();

            foreach (var type in CurrentInstance.PrimaryKeyOptions.KeyTypes)
            {
                _keyTypes.Add(
                    new KeyTypes
                    {
                        Priority = (_keyTypes.Count + 1).ToString(),
                        DataType = type.ToString(),
                    }
                );
            }

            priorityGrid.ItemsSource = _keyTypes;
        }

        private void FillRuleGrid()
        {
            // An empty rule list is seeded with the three default rules inside the stored options,
            // so just opening the editor fills them in.
            if (RuleList.Count == 0)
                RuleList.AddRange(GetDefaultRules());

            // The priority grid is filled from here; RefreshView reaches it only through this
            // call.
            FillPriorityGrid();

            ruleGrid.ItemsSource = RuleList;
            // Selects the first rule, so the detail panel that RefreshView fills next has a
            // CurrentRule to show.
            ruleGrid.SelectedItem = RuleList.FirstOrDefault();
            CurrentRule = RuleList.FirstOrDefault();
        }

        /// <summary>
        /// One rule for each built-in resolution type, all active and without a condition;
        /// RefreshRuleGridDetail keeps their description read-only and disallows removing them.
        /// </summary>
        private List<MultipleCandidateKeyResolution> GetDefaultRules() => new List<MultipleCandidateKeyResolution>
        {
            new MultipleCandidateKeyResolution
            {
                ResolutionType = MultipleCandidateKeyResolutionType.HighestUniqueness,
                RuleName = "Highest Uniqueness",
                Description = "This rule will select candidates with the highest number of unique occurrences",
                isActive = true
            },
            new MultipleCandidateKeyResolution
            {
                ResolutionType = MultipleCandidateKeyResolutionType.NonNullable,
                RuleName = "Field is Not Nullable",
                Description = "This rule will select candidates which are marked as non-nullable",
                isActive = true
            },
            new MultipleCandidateKeyResolution
            {
                ResolutionType = MultipleCandidateKeyResolutionType.HasSpecifiedDataType,
                RuleName = "Data Type Priority",
                Description = "This rule will select candidates according to the priority defined",
                isActive = true
            },
        };

        private void DescriptionTextBox_TextChanged(object sender, EventArgs e)
        {
            if (_ModifiedByRefresh)
                return;

            // Stores each text change in the current rule unless the text is being set during a
            // refresh.
            CurrentRule.Description = descriptionTextBox.Text;
        }

        private void PrimaryKeyUniquenessThresholdNumericUpDownOnValueChanged(object sender, EventArgs e)
        {
            // A box cleared to null keeps the stored threshold.
            if (_ModifiedByRefresh || primaryKeyUniquenessThreshouldNumericUpDown.Value == null)
                return;

            // Writes the threshold directly into the shared options.
            CurrentInstance.PrimaryKeyOptions.PrimaryKeyUniquenessThreshold = (int)primaryKeyUniquenessThreshouldNumericUpDown.Value.Value;
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (_ModifiedByRefresh)
                return;
            isEditingRow = true;
        }

        private void RuleGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection leaves CurrentRule unchanged.
            if (_ModifiedByRefresh || ruleGrid.SelectedItems.Count == 0)
                return;

            CurrentRule = (MultipleCandidateKeyResolution)ruleGrid.SelectedItem;
            RefreshRuleGridDetail();
        }

        private void RuleDataGridOnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (_ModifiedByRefresh || ruleGrid.SelectedItems.Count == 0)
                return;
            // Ends the edit state set by DataGrid_BeginningEdit and re-reads the edited row so the
            // header label shows a renamed rule.
            isEditingRow = false;
            CurrentRule = (MultipleCandidateKeyResolution)ruleGrid.SelectedItem;
            RefreshRuleGridDetail();
        }

        private void RefreshRuleGridDetail()
        {
            if (ruleGrid.SelectedItems.Count == 0)
                return;

            // The rule's position drives the move flags.
            var index = RuleList.IndexOf(CurrentRule);
            HandleModeUpDownVisibility(index);

            ruleHeaderLabel.Text = CurrentRule.RuleName;
            descriptionTextBox.Text = CurrentRule.Description;
            expressionBox.Text = CurrentRule.ResolutionCondition;
            // Only AttributeMeetsCondition rules are user-defined, so only they get an editable
            // description and can be removed.
            canRemoveRule = descriptionTextBox.IsEnabled = CurrentRule.ResolutionType == MultipleCandidateKeyResolutionType.AttributeMeetsCondition;
            RightPanelVisibility();
        }

        /// <summary>
        /// For example, with three rules, index 0 gives canMoveUp false and canMoveDown true, and
        /// index 2 gives the reverse; with a single rule both are false.
        /// </summary>
        private void HandleModeUpDownVisibility(int index)
        {
            canMoveUp = index != 0;
            canMoveDown = index != ruleGrid.Items.Count - 1;
        }

        /// <summary>
        /// Shows only the editor for the current rule's type: the threshold for HighestUniqueness,
        /// the priority panel for HasSpecifiedDataType and the expression for
        /// AttributeMeetsCondition. NonNullable shows none of them.
        /// </summary>
        private void RightPanelVisibility()
        {
            primaryKeyUniquenessThreshouldNumericUpDown.Visibility = primaryKeyUniquenessThreshouldLabel.Visibility = primaryKeyUniquenessThresholdPercentageLabel.Visibility = CurrentRule.ResolutionType == MultipleCandidateKeyResolutionType.HighestUniqueness ? Visibility.Visible : Visibility.Collapsed;
            priorityPanel.Visibility = CurrentRule.ResolutionType == MultipleCandidateKeyResolutionType.HasSpecifiedDataType ? Visibility.Visible : Visibility.Collapsed;
            groupBoxExpression.Visibility = CurrentRule.ResolutionType == MultipleCandidateKeyResolutionType.AttributeMeetsCondition ? Visibility.Visible : Visibility.Collapsed;
        }
        public void AddRule()
        {
            if (isEditingRow)
                return;
            // New rules are always condition rules; they are appended at the end and selected.
            var rule = new MultipleCandidateKeyResolution
            {
                ResolutionType = MultipleCandidateKeyResolutionType.AttributeMeetsCondition,
                RuleName = GetNewRuleName(),
                isActive = true
            };

            RuleList.Add(rule);
            // The list raises no change notifications, so the grid is rebound and refreshed to
            // show the appended rule.
            ruleGrid.ItemsSource = RuleList;
            SetRuleAsCurrent(RuleList.Count - 1);
            ruleGrid.Items.Refresh();

            descriptionTextBox.IsEnabled = true;
        }

        /// <summary>
        /// Starts at the grid count plus one and counts up until no rule has the name. For example,
        /// with three rules it tries "Rule4", and if that exists, "Rule5".
        /// </summary>
        protected virtual string GetNewRuleName()
        {
            string ruleName;
            var newRuleName = "Rule";
            var suffixNumber = ruleGrid.Items.Count + 1;

            do
            {
                ruleName = $"{newRuleName}{suffixNumber}";
                suffixNumber += 1;

            } while (CurrentInstance.PrimaryKeyOptions.MultipleCandidateKeyResolutions.Any(x => x.RuleName == ruleName));

            return ruleName;
        }

        public void RemoveRule()
        {
            if (CurrentRule == null || ruleGrid.SelectedItems.Count == 0 || isEditingRow) return;

            var ruleIndex = RuleList.IndexOf(CurrentRule);
            RuleList.Remove(CurrentRule);
            // Selects the previous rule, or the first rule when the removed one was first. For
            // example, removing index 2 selects index 1, and removing index 0 selects the new
            // index 0.
            SetRuleAsCurrent(ruleIndex < 1 ? 0 : ruleIndex - 1);

            // Recomputed for the newly selected rule.
            canRemoveRule = CurrentRule.ResolutionType == MultipleCandidateKeyResolutionType.AttributeMeetsCondition;
            ruleGrid.Items.Refresh();
        }
        public void EditRuleName()
        {
            if (ruleGrid.SelectedItems.Count <= 0)
                return;

            var row = ruleGrid.SelectedItem;

            // Finds the column by the "Name" header given in BuildRuleGrid.
            var colIndex = ruleGrid.Columns.IndexOf(ruleGrid.Columns.First(c => c.Header.ToString() == "Name"));

            if (colIndex >= 0)
            {
                ruleGrid.CurrentCell = new DataGridCellInfo(row, ruleGrid.Columns[colIndex]);
                ruleGrid.BeginEdit();

                // After BeginEdit a text column's cell holds its editing TextBox; focusing it with
                // the cursor at the end lets typing append to the name.
                var textBox = ruleGrid.CurrentColumn.GetCellContent(row) as TextBox;

                if (textBox != null)
                {
                    textBox.Focus();

                    // Set cursor to the end of the text
                    textBox.SelectionStart = textBox.Text.Length;
                }
            }
        }
        public void MoveUp()
        {
            MoveRule(up: true);
        }

        public void MoveDown()
        {
            MoveRule(up: false);
        }

        /// <summary>
        /// Swaps the current rule with its neighbour and reselects it at its new position; for
        /// example, moving index 2 up swaps entries 1 and 2 and leaves the rule at index 1. The
        /// flag silences the selection handler during the swap, and finally clears it even on an
        /// early return.
        /// </summary>
        private void MoveRule(bool up)
        {
            try
            {
                if (CurrentRule == null || isEditingRow)
                    return;
                _ModifiedByRefresh = true;

                var ruleIndex = RuleList.IndexOf(CurrentRule);
                int otherRuleIndex;

                if (up)
                {
                    if (ruleIndex == 0)
                        return;

                    otherRuleIndex = ruleIndex - 1;
                }
                else
                {
                    if (ruleIndex == RuleList.Count - 1)
                        return;

                    otherRuleIndex = ruleIndex + 1;
                }

                // The flags are computed from the target index, which is where the rule will sit
                // after the swap.
                HandleModeUpDownVisibility(otherRuleIndex);

                if (otherRuleIndex < 0)
                    return;

                var otherRule = RuleList[otherRuleIndex];

                RuleList[otherRuleIndex] = CurrentRule;
                RuleList[ruleIndex] = otherRule;
                // Needed because the bound list gives the grid no notice of the swap.
                ruleGrid.Items.Refresh();

                SetRuleAsCurrent(otherRuleIndex);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }
        }

        private void SetRuleAsCurrent(int index)
        {
            CurrentRule = RuleList[index];
            ruleGrid.SelectedItem = CurrentRule;
        }

        private void ButtonDataTypePriorityUp_Click(object sender, EventArgs e)
        {
            MoveDataTypePriority(up: true);
        }

        private void ButtonDataTypePriorityDown_Click(object sender, EventArgs e)
        {
            MoveDataTypePriority(up: false);
        }

        /// <summary>
        /// Swaps the selected data type with its neighbour in the stored KeyTypes list, then
        /// rebuilds the grid so the Priority numbers follow the new order. The moved row is
        /// reselected at its new index; for example, moving row "3" up swaps zero-based entries 1
        /// and 2 and selects row index 1, now numbered "2".
        /// </summary>
        private void MoveDataTypePriority(bool up)
        {
            try
            {
                _ModifiedByRefresh = true;

                if (priorityGrid.SelectedItems.Count == 0)
                    return;

                // The row holds the data type as text from ToString, so it is parsed back to a
                // DataType to find it in the stored list.
                Enum.TryParse(((KeyTypes)priorityGrid.SelectedItem).DataType, out DataType dataType);
                var index = CurrentInstance.PrimaryKeyOptions.KeyTypes.IndexOf(dataType);

                int otherIndex;

                if (up)
                {
                    if (index == 0)
                        return;

                    otherIndex = index - 1;
                }
                else
                {
                    if (index == CurrentInstance.PrimaryKeyOptions.KeyTypes.Count - 1)
                        return;

                    otherIndex = index + 1;
                }

                if (otherIndex < 0)
                    return;

                var otherDataType = CurrentInstance.PrimaryKeyOptions.KeyTypes[otherIndex];

                CurrentInstance.PrimaryKeyOptions.KeyTypes[otherIndex] = dataType;
                CurrentInstance.PrimaryKeyOptions.KeyTypes[index] = otherDataType;

                FillPriorityGrid();
                SetSelectedRowPriorityGrid(otherIndex);
            }
            finally
            {
                _ModifiedByRefresh = false;
            }

        }

        private void SetSelectedRowPriorityGrid(int index)
        {
            // Indexes outside the grid are ignored.
            if (index < 0 || index >= priorityGrid.Items.Count)
                return;

            priorityGrid.SelectedIndex = index;
            priorityGrid.ScrollIntoView(priorityGrid.Items[index]);
        }

        private void GroupBoxExpression_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The editor height stays at 120 while its width follows the group box, less 50.
            expressionBox.SetRuleEditorHeightandWidth(120, groupBoxExpression.ActualWidth - 50);
        }

        private void expressionBox_ExpressionChanged(object sender, EventArgs e)
        {
            // An empty expression is not stored, so clearing the box keeps the rule's previous
            // condition.
            if (_ModifiedByRefresh || string.IsNullOrEmpty(expressionBox.Text))
                return;

            CurrentRule.ResolutionCondition = expressionBox.Text;
        }
    }

    /// <summary>
    /// A display row for priorityGrid: Priority holds the 1-based position as text, and DataType
    /// holds the DataType name.
    /// </summary>
    class KeyTypes
    {
        public string Priority { get; set; }
        public string DataType { get; set; }
    }
}
