/*
 * Edits a DataQualityRuleList: a grid lists the rules and an embedded
 * ValidationRuleDetailsControlWPF edits the current one. The control acts as the
 * ISupportsCrudEditor behind toolbar commands built by CrudToolbarBuilder. While loaded, a
 * DispatcherTimer keeps asking the IDE to refresh their enabled state, which the commands read
 * from this control's CanDeleteItem and move properties. Assigning RuleList refills the grid and
 * selects the first rule; grid selection changes update CurrentRule, whose setter pushes the rule
 * into the details control. Rules are added to and removed from RuleList and the grid's Items side
 * by side, so their order must stay matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.IDE;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

using Application = System.Windows.Application;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using UserControl = System.Windows.Controls.UserControl;
using ValidationRule = Selmerel.Transfer.ValidationRule;

namespace Selmerel.TransferControls
{
    public partial class ValidationRulesControlWPF : BaseDataFlowItemEditorControlWPF, ISupportsCrudEditor
    {
        /// <summary>
        /// Rebuilt as a copy whenever RuleList is assigned; the grid itself is filled from
        /// RuleList, and AddItem and RemoveItem do not update this collection.
        /// </summary>
        public ObservableCollection<ValidationRule> ValidationRules { get; set; } = new ObservableCollection<ValidationRule>();

        private static readonly bool _IsDesignMode;
        private DispatcherTimer Timer;
        /// <summary>
        /// Numbers the default description of new rules; starts at 0 and is not reset when RuleList
        /// changes.
        /// </summary>
        private int _Counter;
        public ValidationRulesControlWPF()
        {
            InitializeComponent();
            MaxHeight = SystemParameters.WorkArea.Height;
            this.rulesGridWpf.RulesControl = this;
            rulesGridWpf.SelectionChanged += rulesGrid_SelectionChanged;
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(new DependencyObject()))
                return;

            this.Loaded += ValidationRulesControlWPF_Loaded;
            BuildToolbars();
            LocalizeStrings();
        }

        private void ValidationRulesControlWPF_Loaded(object sender, RoutedEventArgs e)
        {
            // A new timer is made on every Loaded; no Interval is set, so DispatcherTimer's
            // default applies.
            Timer = new DispatcherTimer();
            Timer.Tick += Instance_TimerTick;
            Timer.Start();
            Unloaded += ValidationRulesControlWPF_Unloaded;
        }

        private void ValidationRulesControlWPF_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unloaded also unhooks itself, and Loaded hooks it again for the next load.
            Timer.Stop();
            Timer.Tick -= Instance_TimerTick;
            Unloaded -= ValidationRulesControlWPF_Unloaded;
        }

        #region Constants

        private readonly string _STR_Active;
        private readonly string _STR_Expression;
        private readonly string _STR_Description;
        private readonly string _STR_Warning;
        private readonly string _STR_ErrorMeassage;

        #endregion
        protected override void LocalizeStrings()
        {
            rulesGridWpf.Columns[0].Header = _STR_Expression;

            rulesGridWpf.Columns[1].Header = _STR_Description;

            rulesGridWpf.Columns[2].Header = _STR_Active;

            rulesGridWpf.Columns[3].Header = _STR_Warning;

            rulesGridWpf.Columns[4].Header = _STR_ErrorMeassage;
        }

        #region DELEGATES

        public NetInterpreter Interpreter
        {
            // Write-only; the details control uses it to fill its field combo.
            set
            {
                validationRuleDetailsControlWpf.Interpreter = value;

            }
        }
        private  ValidationRule _CurrentRule;
        public ValidationRule CurrentRule
        {
            get
            {
                return _CurrentRule;
            }
            set
            {
                _CurrentRule = value;
                validationRuleDetailsControlWpf.ValidationRule = value;
            }
        }

        public string LayoutObjectName { get; set; }

        private DataQualityRuleList _RuleList;
        public DataQualityRuleList RuleList
        {
            get { return _RuleList; }
            set
            {
                if (_IsDesignMode)
                    return;

                _RuleList = value;

                // Null gives an empty collection and then leaves the grid and details as they
                // were.
                ValidationRules = _RuleList == null ? new ObservableCollection<ValidationRule>() : new ObservableCollection<ValidationRule>(_RuleList);
                
                if (_RuleList == null) return;
                
                FillGrid();
                SetDefaultRuleAsCurrent();
            }
        }

        public bool CanMoveToPreviousItem
        {
            get
            {
                if (rulesGridWpf.Items.Count == 0)
                    return false;
                // With no selection SelectedIndex is -1, so this is false.
                return rulesGridWpf.SelectedIndex > 0;
            }
        }

        public bool CanDeleteItem 
        {
            get
            {
                return (rulesGridWpf.SelectedItems.Count == 1);
            }
        }

        public bool CanMoveToNextItem
        {
            get
            {
                if (rulesGridWpf.SelectedCells.Count == 0)
                    return false;
                // Needs a selection; e.g. with 3 rows, index 1 gives true and index 2 gives false.
                return rulesGridWpf.SelectedIndex < (rulesGridWpf.Items.Count - 1);
            }
        }

        #endregion

        private void Instance_TimerTick(object sender, EventArgs e)
        {
            // Refreshes the details toolbar links, whose commands read CanDeleteItem and the move
            // properties through Enabled.
            IdeManager.Instance.RefreshEnabledDisabled(validationRuleDetailsControlWpf.toolBar.CommandLinks);
        }

        private void BuildToolbars()
        {
            var tb = new CrudToolbarBuilder(this, Localizable.Strings.DataQualityRuleLowerCase, Localizable.Images.Function16);
            tb.BuildRulesEditorToolbar(this.validationRuleDetailsControlWpf.toolBar, this);
        }

        #region FUNCTIONS
        public void AddItem()
        {
            // The first rule added gets counter 0 in its description, the next 1, and so on.
            ValidationRule newRule = new ValidationRule { Description = string.Format(Localizable.Strings.RuleP0, _Counter) };
            _Counter++;
            RuleList.Add(newRule);
            AddRuleToGrid(newRule);
            // Selects the new last row; CurrentRule is set again below regardless of what the
            // selection handler does.
            SetSelectedRow(rulesGridWpf.Items.Count - 1);
            CurrentRule = newRule;
        }

        public void RemoveItem()
        {
            if (CurrentRule == null)
                return;
            RuleList.Remove(CurrentRule);
            // The row removed is the selected one, which is expected to hold CurrentRule;
            // afterwards the first rule, if any, becomes current.
            rulesGridWpf.Items.RemoveAt(rulesGridWpf.SelectedIndex);
            SetDefaultRuleAsCurrent();
        }

        public void MoveToPreviousItem()
        {
            // With no selection start is 1, so index 0 gets selected; with index 3 selected, index
            // 2 is.
            int start = 1;

            if (rulesGridWpf.SelectedCells.Count > 0)
                start = rulesGridWpf.SelectedIndex;

            rulesGridWpf.SelectedIndex = start = start - 1;
        }

        public void MoveToNextItem()
        {
            // With no selection the first row is selected; otherwise the index goes up by one,
            // bounded only by CanMoveToNextItem enabling the command.
            int start = -1;

            if (rulesGridWpf.SelectedCells.Count > 0)
                start = rulesGridWpf.SelectedIndex;

            rulesGridWpf.SelectedIndex = start = start + 1;
        }
        #endregion

        #region GRID OPERATIONS

        private void FillGrid()
        {
            rulesGridWpf.Items.Clear();
            // AddRuleToGrid makes each rule current in turn, so after the loop the last rule is
            // current until SetDefaultRuleAsCurrent picks the first.
            foreach (var rule in RuleList)
            {
                AddRuleToGrid(rule);
            }
        }

        private void SetDefaultRuleAsCurrent()
        {
            if (RuleList.Count == 0)
            {
                validationRuleDetailsControlWpf.Clear();
                return;
            }
            SetSelectedRow(0);
            CurrentRule = RuleList[0];
        }

        /// <summary>
        /// Adds <paramref name="rule"/> into the grid.
        /// </summary>
        /// <param name="rule"></param>
        private void AddRuleToGrid(ValidationRule rule)
        {
            CurrentRule = rule;
            rulesGridWpf.Items.Add(rule);
        }

        private void AssignError(DataGridRow row)
        {
        }

        /// <summary>
        /// Sets selection to the row corresponding to <paramref name="index"/>.
        /// </summary>
        /// <param name="index"></param>
        private void SetSelectedRow(int index)
        {
            // Out-of-range indexes, such as 0 on an empty grid, are ignored.
            if (index < 0 || index >= rulesGridWpf.Items.Count)
                return;

            rulesGridWpf.SelectedIndex = index;
        }

        #endregion

        #region MISC

        private void rulesGrid_SelectionChanged(object sender, EventArgs e)
        {
            // Clearing the selection keeps the current rule; a non-rule item would make it null.
            if (rulesGridWpf.SelectedCells.Count > 0 && CurrentRule != (rulesGridWpf.SelectedItem as ValidationRule))
                CurrentRule = rulesGridWpf.SelectedItem as ValidationRule;
        }

        #endregion

        #region Splitter

        private void GridSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            var splitter = sender as GridSplitter;
            // The splitter must sit in a Grid with at least three row definitions: row 0 holds the
            // rules grid and row 2 the details.
            var rootGrid = splitter.Parent as Grid;
            var lengthBefore = rootGrid.RowDefinitions[0];
            var lengthAfter = rootGrid.RowDefinitions[2];

            var minHeight = rootGrid.ActualHeight * 0.2;   // upper grid cannot be empty
            var minHeight2 = (rootGrid.ActualHeight * 0.4) + 3;    // minimum height for detail editor

            // E.g. a 500-high root with a 5-high splitter gives minimums 100 and 203; a drag
            // leaving the top at 80 sets it to 100 and the bottom to 395.
            var newHeightBefore = lengthBefore.ActualHeight + e.VerticalChange;
            var newHeightAfter = lengthAfter.ActualHeight - e.VerticalChange;

            // The top minimum is checked first, so it wins when a drag would break both.
            if (newHeightBefore < minHeight)
            {
                // 1st grid minimum height has been reached

                lengthBefore.Height = new GridLength(minHeight);
                lengthAfter.Height = new GridLength(rootGrid.ActualHeight - minHeight - splitter.ActualHeight);

            }
            else if (newHeightAfter < minHeight2)
            {
                // 2nd grid minimum height has been rached

                lengthAfter.Height = new GridLength(minHeight2);
                lengthBefore.Height = new GridLength(rootGrid.ActualHeight - minHeight2 - splitter.ActualHeight);
            }
            else
            {
                lengthBefore.Height = new GridLength(newHeightBefore);
                lengthAfter.Height = new GridLength(newHeightAfter);
            }
        }

        #endregion

    }
}
