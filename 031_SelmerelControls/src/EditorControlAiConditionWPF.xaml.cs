/*
 * Edits the ordered conditions of an AI condition flow item through a grid bound to AiConditions
 * and a details control that shows the selected condition. RefreshView wraps each model condition
 * in a view model and subscribes to its changes. After that, every add, remove and property edit
 * calls UpdateConditions, which rewrites the model list from the grid collection so the two keep
 * the same order. While the control is loaded, a dispatcher timer refreshes the toolbar's enabled
 * state from the CanMove and CanDelete properties. Setting IsElse on one condition clears it on
 * all the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Selmerel.BaseControls;
using Selmerel.IDE;
using Selmerel.TransferControls;
using Selmerel.UserInterface.Interfaces.BarControls;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using Selmerel.Localization;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer;


namespace Selmerel.Controls;

/// <summary>
///     Interaction logic for EditorControlAiConditionWPF.xaml
/// </summary>
public partial class EditorControlAiConditionWPF : BaseDataFlowItemEditorControlWPF, ISupportsCrudEditor
{
    private readonly string _STR_Default;
    private AiConditionExpressionViewModel _CurrentRule;

    private readonly string _STR_Name;
    private readonly string _STR_Expression;
    public ObservableCollection<AiConditionExpressionViewModel> AiConditions { get; set; } = new ();

    /// <summary>
    /// Null when the edited action is not an AiFlowItemDataCondition, and every model write below
    /// is then skipped.
    /// </summary>
    private AiFlowItemDataCondition _currentInstance => Action as AiFlowItemDataCondition;



    public EditorControlAiConditionWPF()
    {
        InitializeComponent();
        MaxHeight = SystemParameters.WorkArea.Height;
        dataGridConditions.SelectionChanged += rulesGrid_SelectionChanged;

        // In the designer the constructor stops here, so the grid binding, toolbar, localized
        // headers and timer are never set up.
        if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
        {
            return;
        }

        Loaded += ValidationRulesControlWPF_Loaded;
        
        

        dataGridConditions.AutoGenerateColumns = false;
        dataGridConditions.ItemsSource = AiConditions;
        BuildToolbars();
        LocalizeStrings();
    }

    /// <summary>
    /// The timer exists only between Loaded and Unloaded. The Unloaded handler removes itself, so a
    /// later load subscribes it once again.
    /// </summary>
    private void ValidationRulesControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        Timer = new DispatcherTimer();
        Timer.Tick += Instance_TimerTick;
        Timer.Start();
        Unloaded += ValidationRulesControlWPF_Unloaded;
    }

    private void ValidationRulesControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        Timer.Stop();
        Timer.Tick -= Instance_TimerTick;
        Unloaded -= ValidationRulesControlWPF_Unloaded;
    }

    
    /// <summary>
    /// Assumes the grid has at least three columns, in the order name, expression, default.
    /// </summary>
    protected override void LocalizeStrings()
    {
        dataGridConditions.Columns[0].Header = _STR_Name;
        dataGridConditions.Columns[1].Header = _STR_Expression;
        dataGridConditions.Columns[2].Header = _STR_Default;
    }

    public AiConditionExpressionViewModel CurrentRule
    {
        get => _CurrentRule;
        // The setter also pushes the rule into the details control, so the grid's current rule and
        // the details view stay together.
        set
        {
            _CurrentRule = value;
            conditionDetailsControl.ConditionExpression = value;
        }
    }



    public bool CanMoveToPreviousItem
    {
        get
        {
            if (dataGridConditions.Items.Count == 0)
            {
                return false;
            }

            return dataGridConditions.SelectedIndex > 0;
        }
    }

    public bool CanDeleteItem => dataGridConditions.SelectedItems.Count == 1;

    public bool CanMoveToNextItem
    {
        get
        {
            // With no selected cells there is no current row, so moving forward is disabled.
            if (dataGridConditions.SelectedCells.Count == 0)
            {
                return false;
            }

            return dataGridConditions.SelectedIndex < dataGridConditions.Items.Count - 1;
        }
    }

    /// <summary>
    /// Polls instead of reacting to events: each tick re-evaluates the toolbar commands, whose
    /// state depends on the grid selection.
    /// </summary>
    private void Instance_TimerTick(object sender, EventArgs e)
    {
        IdeManager.Instance.RefreshEnabledDisabled(conditionDetailsControl.toolBar.CommandLinks);
    }

    private void BuildToolbars()
    {
        new CrudToolbarBuilder(this, Localizable.Strings.Condition, Localizable.Images.Function16)
            .BuildRulesEditorToolbar(conditionDetailsControl.toolBar, this);
    }

    protected override void RefreshView()
    {

        // The details control gets its context and name validator before FillGrid, then shows the
        // first condition, or null when there are none.
        base.RefreshView();

        conditionDetailsControl.DesignerContext = DesignerContext;
        conditionDetailsControl.ValidateConditionName = new(ValidateConditionNameCallback);

        FillGrid();
        conditionDetailsControl.ConditionExpression = AiConditions.FirstOrDefault();
    }

    public void AddItem()
    {
        // The new condition gets the lowest free trailing number. It is subscribed before joining
        // the grid so that its edits reach the model.
        var conditionExpressionViewModel = new AiConditionExpressionViewModel(new AiConditionExpression(GetNextUniqueConditionName()));
        conditionExpressionViewModel.PropertyChanged += Condition_PropertyChanged;
        AddRuleToGrid(conditionExpressionViewModel);
        // Selects the new last row. AddRuleToGrid already made it CurrentRule, so the selection
        // handler changes nothing.
        SetSelectedRow(dataGridConditions.Items.Count - 1);
        UpdateConditions();
        CurrentRule = conditionExpressionViewModel;
    }

    /// <summary>
    /// Collects the trailing digits of every name, whatever its prefix, and returns the smallest
    /// positive number not in use; names ending 1, 2 and 4 give 3. Digit runs too large for int
    /// fail TryParse and are ignored, and names without trailing digits reserve nothing.
    /// </summary>
    private string GetNextUniqueConditionName()
    {
        string conditionNamePrefix = Localizable.Strings.ConditionP0;

        var usedNumbers = new HashSet<int>();

        foreach (var condition in AiConditions)
        {
            var name = condition.Name;
            if (string.IsNullOrWhiteSpace(name))
                continue;

            var match = Regex.Match(name, @"\d+$");
            if (match.Success && int.TryParse(match.Value, out int n))
            {
                usedNumbers.Add(n);
            }
        }

        int nextNumber = 1;
        while (usedNumbers.Contains(nextNumber))
        {
            nextNumber++;
        }

        return string.Format(conditionNamePrefix, nextNumber);
    }

    private void Condition_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        // Re-entry guard: if clearing IsElse on the other conditions raises this handler for them,
        // those nested calls return here, and the outer call rewrites the model once.
        if (_ModifiedByRefresh)
        {
            return;
        }
        _ModifiedByRefresh = true;
        // Whichever way the sender's IsElse changed, every other condition is cleared, so at most
        // one else branch remains.
        if (e.PropertyName == nameof(AiConditionExpressionViewModel.IsElse))
        {
            foreach (var condition in AiConditions)
            {
                if (condition != sender)
                {
                    condition.IsElse = false;
                }
            }
        }
        _ModifiedByRefresh = false;
        UpdateConditions();
    }
    

    /// <summary>
    /// Does nothing without a current rule and a selected view model. The removed item is
    /// unsubscribed first so it can no longer write to the model.
    /// </summary>
    public void RemoveItem()
    {
        if (CurrentRule is null)
        {
            return;
        }

        if (dataGridConditions.SelectedItem is not AiConditionExpressionViewModel condition)
        {
            return;
        }
        condition.PropertyChanged -= Condition_PropertyChanged;
        AiConditions.Remove(condition);
        UpdateConditions();
        
        // After a removal the first remaining row becomes current, or null when the grid is empty.
        SetDefaultRuleAsCurrent();
    }

    /// <summary>
    /// Rebuilds instead of patching: the list is cleared, then each wrapped condition is appended
    /// in grid order, so the model mirrors the grid after any add, remove or edit.
    /// </summary>
    private void UpdateConditions()
    {
        _currentInstance?.Conditions.Clear();
        foreach (var condition in AiConditions)
        {
            var aiConditionExpression = condition.Condition;
            _currentInstance?.Conditions.Add(aiConditionExpression);
        }
    }

    public void MoveToPreviousItem()
    {
        // With no selected cells, starting at 1 makes the decrement select row 0; otherwise the
        // row above is selected.
        int current = 1;
        if (dataGridConditions.SelectedCells.Count > 0)
        {
            current = dataGridConditions.SelectedIndex;
        }

        dataGridConditions.SelectedIndex = --current;
    }

    public void MoveToNextItem()
    {
        // With no selected cells, -1 plus one selects row 0; otherwise the next row is selected.
        int current = -1;
        if (dataGridConditions.SelectedCells.Count != 0)
        {
            current = dataGridConditions.SelectedIndex;
        }

        dataGridConditions.SelectedIndex = ++current;
    }
    
    private void FillGrid()
    {
        // Clearing first means a refresh without a condition item leaves an empty grid.
        AiConditions.Clear();

        if (_currentInstance is null)
        {
            return;
        }

        foreach (var row in _currentInstance.Conditions.Select((AiConditionExpression condition) => new AiConditionExpressionViewModel(condition)))
        {
            row.PropertyChanged += Condition_PropertyChanged;
            AiConditions.Add(row);
        }
    }

    private void SetDefaultRuleAsCurrent()
    {
        if (AiConditions.Count == 0)
        {
            CurrentRule = null;
            return;
        }

        SetSelectedRow(0);
        CurrentRule = AiConditions[0];
    }

    private void AddRuleToGrid(AiConditionExpressionViewModel rule)
    {
        CurrentRule = rule;
        AiConditions.Add(rule);
    }

    private void SetSelectedRow(int index)
    {
        // Out-of-range indices, including 0 on an empty grid, are ignored and leave the selection
        // unchanged.
        if (index < 0 || index >= dataGridConditions.Items.Count)
        {
            return;
        }

        dataGridConditions.SelectedIndex = index;
    }

    private void rulesGrid_SelectionChanged(object sender, EventArgs e)
    {
        // Reacts only when a row is selected and differs from the current rule. An emptied
        // selection keeps the previous CurrentRule.
        if (dataGridConditions.SelectedCells.Count > 0 && CurrentRule != dataGridConditions.SelectedItem as AiConditionExpressionViewModel)
        {
            CurrentRule = dataGridConditions?.SelectedItem as AiConditionExpressionViewModel;
        }
    }

    /// <summary>
    /// Returns null when the name is acceptable and a localized message otherwise. The current rule
    /// is skipped because it is the one being renamed. The comparison is exact and case-sensitive,
    /// so "A" and "a" may coexist.
    /// </summary>
    private string ValidateConditionNameCallback(string conditionName)
    {
        if (string.IsNullOrWhiteSpace(conditionName))
            return Localizable.Messages.ConditionNameShouldNotBeEmpty.Text;

        var current = CurrentRule;
        foreach (var condition in AiConditions)
        {
            if (condition == current)
                continue;
            if (condition.Name == conditionName)
                return string.Format(Localizable.Messages.MoreThanOneConditionExistsWithTheNameP0.Text, conditionName);
        }
        return null;
    }

}
