/*
 * Edits a switch-case flow item through a switch-field combo box, a Basic/Enhanced mode choice and
 * a grid of case rows. RefreshView copies the model's field name, mode and case items into the
 * controls while _ModifiedByRefresh is raised, so the change handlers ignore those updates. User
 * changes to the field and mode go straight to the model, while grid rows are written back when
 * the grid loses focus. The mode decides which column pair is shown and whether a switch field can
 * be chosen. Only Enhanced rows have their expressions compiled, and any errors are shown on the
 * row.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuaneniaSoftware.Windows.Controls.DataGrid;
using QuaneniaSoftware.Windows.Controls.DataGrid.Behaviors;
using QuaneniaSoftware.Windows.Documents;
using QuaneniaSoftware.Windows.Documents.Predefined;
using QuaneniaSoftware.Windows.Input;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.BaseControls;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public partial class SwitchControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// These are the second argument of each Add*Column call; ChangeVisibilityOfColumns looks
    /// columns up by their localized header instead.
    /// </summary>
    private const string _CaseValue = "CaseValue";
    private const string _CaseExpression = "CaseExpression";
    private const string _OutputValue = "OutputValue";
    private const string _OutputExpression = "OutputExpression";
    private const string _IsDefault = "IsDefault";

    public SwitchControlWPF()
    {
        InitializeComponent();
        Loaded += SwitchControlWPF_Loaded;
    }

    /// <summary>
    /// Subscribing here pairs each subscription with its removal in the Unloaded handler.
    /// </summary>
    private void SwitchControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        comboBoxSwitchField.SelectionChanged += ComboBoxSwitchField_SelectedIndexChanged;
        radioButtonBasic.Click += RadioButtonBasic_CheckedChanged;
        radioButtonEnhanced.Click += RadioButtonEnhanced_CheckedChanged;
        dataGridViewSwitch.LostFocus += DataGridViewSwitch_LostFocus;

        // This enumerates SwitchCaseItems, so it expects RefreshView to have created that
        // collection already.
        DisplayGridErrors();

        Unloaded += SwitchControlWPF_Unloaded;
    }

    private void SwitchControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        comboBoxSwitchField.SelectionChanged -= ComboBoxSwitchField_SelectedIndexChanged;
        radioButtonBasic.Click -= RadioButtonBasic_CheckedChanged;
        radioButtonEnhanced.Click -= RadioButtonEnhanced_CheckedChanged;
        dataGridViewSwitch.LostFocus -= DataGridViewSwitch_LostFocus;
    }
    /// <summary>
    /// Rebuilds the model's list from the grid, re-checking every row. The index counts skipped
    /// rows too, so it keeps matching the grid row.
    /// </summary>
    private void DataGridViewSwitch_LostFocus(object sender, RoutedEventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The model list is cleared before the count check, so an empty grid leaves the model with
        // no case items.
        CurrentInstance.SwitchCaseItems.Clear();

        if (SwitchCaseItems.Count <= 0) return;

        var index = 0;

        foreach (var item in SwitchCaseItems)
        {
            VerifyFieldAndDisplayError(index, item);

            index++;

            // && binds tighter than ||, so a row is skipped when (Basic and both values are empty)
            // or (Enhanced and both expressions are empty). For example, a Basic row with filled
            // expressions but empty values is dropped.
            if (CurrentInstance.Mode == SwitchCaseMode.Basic && string.IsNullOrEmpty(item.CaseValue)
                && string.IsNullOrEmpty(item.OutputValue)
                || CurrentInstance.Mode == SwitchCaseMode.Enhanced && string.IsNullOrEmpty(item.CaseExpression)
                && string.IsNullOrEmpty(item.OutputExpression))
            {
                continue;
            }

            CurrentInstance.SwitchCaseItems.Add(item);
        }


    }

    /// <summary>
    /// ChangeVisibilityOfColumns replaces this collection on every call, so a reference held
    /// elsewhere goes stale.
    /// </summary>
    private ObservableCollection<SwitchCaseItem> SwitchCaseItems { get; set; }
    /// <summary>
    /// This is null when Action is not a switch-case item, yet the handlers and RefreshView
    /// dereference it unchecked.
    /// </summary>
    private DataflowItemDataSwitchCase CurrentInstance => Action as DataflowItemDataSwitchCase;

    /// <summary>
    /// Both radio handlers read only radioButtonBasic, so the mode follows that button's checked
    /// state whichever button was clicked. The grid is then reshaped and rebound.
    /// </summary>
    private void RadioButtonEnhanced_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.Mode = radioButtonBasic.IsChecked.Value ? SwitchCaseMode.Basic : SwitchCaseMode.Enhanced;

        ChangeVisibilityOfColumns();
    }

    private void RadioButtonBasic_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.Mode = radioButtonBasic.IsChecked.Value ? SwitchCaseMode.Basic : SwitchCaseMode.Enhanced;
        ChangeVisibilityOfColumns();
    }

    private void ComboBoxSwitchField_SelectedIndexChanged(object sender, EventArgs e)
    {
        // A null selection leaves the model's field name as it was.
        if (_ModifiedByRefresh || comboBoxSwitchField.SelectedItem == null)
        {
            return;
        }

        CurrentInstance.SwitchFieldName = comboBoxSwitchField.SelectedItem.ToString();
    }

    private void radioButtonBasic_EnabledChanged(object sender, EventArgs e)
    {
        RefreshView();
    }

    /// <summary>
    /// Recreates all five columns, and each expression column gets its own interpreter from the
    /// item and the designer context.
    /// </summary>
    private void BuildDataGridView()
    {
        dataGridViewSwitch.Columns.Clear();

        dataGridViewSwitch.AddTextColumn(Localizable.Strings.CaseValue, _CaseValue).MinWidth = 230;
        dataGridViewSwitch.AddExpressionColumn(Localizable.Strings.CaseExpression, _CaseExpression,
            CurrentInstance.CreateInterpreter(DesignerContext)).MinWidth = 230;

        dataGridViewSwitch.AddTextColumn(Localizable.Strings.OutputValue, _OutputValue).MinWidth = 230;
        dataGridViewSwitch.AddExpressionColumn(Localizable.Strings.OutputExpression, _OutputExpression,
            CurrentInstance.CreateInterpreter(DesignerContext)).MinWidth = 230;

        dataGridViewSwitch.AddCheckBoxColumn(Localizable.Strings.Default, _IsDefault).Width = 180;

        ChangeVisibilityOfColumns();
    }

    private void ChangeVisibilityOfColumns()
    {
        // A chained assignment: both value columns get the same visibility, shown only in Basic
        // mode.
        dataGridViewSwitch.GetColumn(Localizable.Strings.CaseValue).Visibility =
            dataGridViewSwitch.GetColumn(Localizable.Strings.OutputValue).Visibility =
                CurrentInstance.Mode == SwitchCaseMode.Basic ? Visibility.Visible : Visibility.Collapsed;

        comboBoxSwitchField.IsEnabled = CurrentInstance.Mode == SwitchCaseMode.Basic;

        dataGridViewSwitch.GetColumn(Localizable.Strings.CaseExpression).Visibility =
            dataGridViewSwitch.GetColumn(Localizable.Strings.OutputExpression).Visibility =
                CurrentInstance.Mode == SwitchCaseMode.Enhanced ? Visibility.Visible : Visibility.Collapsed;

        // ItemsSource must be cleared before Items.Clear, because WPF rejects direct changes to
        // Items while ItemsSource is set.
        dataGridViewSwitch.ItemsSource = null;
        dataGridViewSwitch.Items.Clear();

        // The grid gets a new collection that keeps the rows shown before. RefreshView refills it
        // from the model.
        SwitchCaseItems = new ObservableCollection<SwitchCaseItem>(SwitchCaseItems ?? Enumerable.Empty<SwitchCaseItem>());
        dataGridViewSwitch.ItemsSource = SwitchCaseItems;
    }

    /// <summary>
    /// The flag is raised before any control changes, so handlers fired by these assignments return
    /// early. BuildDataGridView rebinds the grid to a fresh collection, which is then refilled from
    /// the model.
    /// </summary>
    protected override void RefreshView()
    {
        base.RefreshView();

        _ModifiedByRefresh = true;

        comboBoxSwitchField.ItemsSource = null;
        // The model's field name is selected if it appears among the layout's field names.
        comboBoxSwitchField.ItemsSource = CurrentInstance.Layout.Fields.GetNames().ToArray();
        comboBoxSwitchField.SelectedItem = CurrentInstance.SwitchFieldName;

        radioButtonBasic.IsChecked = CurrentInstance.Mode == SwitchCaseMode.Basic;
        radioButtonEnhanced.IsChecked = CurrentInstance.Mode == SwitchCaseMode.Enhanced;

        BuildDataGridView();

        SwitchCaseItems.Clear();
        foreach (var item in CurrentInstance.SwitchCaseItems)
        {
            SwitchCaseItems.Add(item);
        }

        _ModifiedByRefresh = false;
    }

    private void DisplayGridErrors()
    {
        var index = 0;
        foreach (var item in SwitchCaseItems)
        {
            VerifyFieldAndDisplayError(index, item);

            index++;
        }
    }

    /// <summary>
    /// The old message is cleared first so a corrected row loses it. A missing row, or a row with
    /// both expressions empty, shows no error.
    /// </summary>
    private void VerifyFieldAndDisplayError(int index, SwitchCaseItem item)
    {
        var row = dataGridViewSwitch?.GetRow(index);

        if (row == null)
        {
            return;
        }

        row.SetRowErrorMessage(string.Empty);

        if (string.IsNullOrEmpty(item.CaseExpression) && string.IsNullOrEmpty(item.OutputExpression))
        {
            return;
        }

        var error = VerifyFieldAndGetError(index, item.CaseExpression, item.OutputExpression, item.IsDefault);

        if(string.IsNullOrEmpty(error))
        {
            return;
        }

        row.SetRowErrorMessage(error);
    }

    /// <summary>
    /// Returns an empty string in Basic mode or when every compiled expression is valid. Messages
    /// are concatenated: for a non-default row at index 2 with two bad expressions, the case
    /// message and then the output message are returned, each formatted with 2.
    /// </summary>
    private string VerifyFieldAndGetError(int index, string caseExpression, string outputExpression, bool isDefault)
    {
        var interpreter = CurrentInstance.CreateInterpreter(DesignerContext);
        var error = string.Empty;

        if (CurrentInstance.Mode == SwitchCaseMode.Enhanced)
        {
            // This is equivalent to !isDefault || !IsNullOrEmpty(caseExpression), so a default row
            // may leave its case expression blank.
            if (!isDefault || isDefault && !string.IsNullOrEmpty(caseExpression))
            {
                // With no interpreter, no compile error is reported.
                var caseParseResult = interpreter?.GetCompileError(caseExpression ?? string.Empty);
                if (caseParseResult != null)
                {
                    caseParseResult = string.Format(Localizable.Messages.ErrorInCaseExpressionAtIndexP0_P1.Text, index, caseParseResult);
                    error += caseParseResult;
                }
            }

            var outputParseResult = interpreter?.GetCompileError(outputExpression ?? string.Empty);
            if (outputParseResult != null)
            {
                outputParseResult = string.Format(Localizable.Messages.ErrorInOutputExpressionAtIndexP0_P1.Text, index, outputParseResult);
                error += outputParseResult;
            }
        }

        return error;
    }

    /// <summary>
    /// The control's own labels are set before the base localization runs.
    /// </summary>
    protected override void LocalizeStrings()
    {
        labelSwitchField.Content = Localizable.Controls.SwitchField;
        radioButtonBasic.Content = Localizable.Controls.BasicMode;
        radioButtonEnhanced.Content = Localizable.Controls.EnhancedMode;
        groupBoxSwitchCase.Header = Localizable.Controls.SwitchCase;
        base.LocalizeStrings();
    }

    private void ExpressionBoxWPF_ExpressionBoxTextChanged(object sender, System.Windows.Input.TextCompositionEventArgs e)
    {
    }
}
