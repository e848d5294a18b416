/*
 * Editor for a distinct transformation. It keeps the key field list, a case-sensitivity flag, a
 * duplicate-port flag and one of three sort modes in step with the DataflowItemDataDistinct being
 * edited. RefreshView copies the model into the controls under _ModifiedByRefresh, and grid edits,
 * key presses and collection changes then copy the key list back through UpdateKeys. The key grid
 * shows a tree column for a nested layout and a combo box of top-level field names otherwise.
 * Checkbox and radio handlers write straight into the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Selmerel.BaseControls;
using Selmerel.Core;
using static Selmerel.Localization.Localizable;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;
/// <summary>
/// Interaction logic for DistinctTransformationEditorControlWPF.xaml
/// </summary>
public partial class DistinctTransformationEditorControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Rebuilt by each RefreshView and bound as the grid's ItemsSource. It may hold blank entries
    /// that never reach the model.
    /// </summary>
    public ObservableCollection<StringWrapper> KeyFieldNames { get; set; }

    private readonly string _FieldName = Strings.KeyField;

    public DistinctTransformationEditorControlWPF()
    {
        InitializeComponent();

        dataGridView.PreviewKeyDown += DataGrid_PreviewKeyDown;
        // Finishing a cell edit and moving to another cell both push the key list back to the
        // model.
        dataGridView.CellEditEnding += DataGridView_CurrentCellChanged;
        dataGridView.CurrentCellChanged += DataGridView_CurrentCellChanged;
        radioButtonPresorted.Click += radioButtonPresorted_CheckedChanged;
        radioButtonSortInput.Click += radioButtonSortInput_CheckedChanged;
        radioButtonUnsorted.Click += radioButtonUnsorted_CheckedChanged;
        // These handlers are attached to Click, which is not raised when RefreshView sets
        // IsChecked in code, so they need no refresh guard.
        checkBoxAddDuplicatePort.Click += checkBoxAddDuplicatePort_CheckedChanged_1;
        checkBoxIsCaseSensitive.Click += checkBoxIsCaseSensitive_CheckedChanged_1;
    }

    private void DataGridView_CurrentCellChanged(object sender, EventArgs e)
    {
        UpdateKeys();
    }

    private void DataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
        {
            UpdateKeys();
        }
        else if (e.Key == Key.Insert || e.Key == Key.Tab)
        {
            // Inserting at Count appends, so each Insert or Tab press adds a blank row at the end.
            // The blank row fires CollectionChanged, but UpdateKeys skips it until a value is
            // entered.
            KeyFieldNames.Insert(KeyFieldNames.Count, new StringWrapper());
        }
    }

    private DataflowItemDataDistinct CurrentInstance => (DataflowItemDataDistinct)Action;

    private void radioButtonUnsorted_CheckedChanged(object sender, EventArgs e)
    {
        UpdateSortOptions();
    }

    private void radioButtonSortInput_CheckedChanged(object sender, EventArgs e)
    {
        UpdateSortOptions();
    }

    private void radioButtonPresorted_CheckedChanged(object sender, EventArgs e)
    {
        UpdateSortOptions();
    }

    /// <summary>
    /// The three radio buttons map onto two flags: presorted gives IsInputSorted=true and
    /// SortInput=false, sort input gives false and true, and unsorted gives false and false.
    /// Exactly one flag at most is set.
    /// </summary>
    private void UpdateSortOptions()
    {
        if (radioButtonPresorted.IsChecked.Value)
        {
            CurrentInstance.IsInputSorted = true;
            CurrentInstance.SortInput = false;
        }
        else if (radioButtonUnsorted.IsChecked.Value)
        {
            CurrentInstance.IsInputSorted = false;
            CurrentInstance.SortInput = false;
        }
        else if (radioButtonSortInput.IsChecked.Value)
        {
            CurrentInstance.SortInput = true;
            CurrentInstance.IsInputSorted = false;
        }
    }

    private void RefreshSortOptions()
    {
        // IsInputSorted is checked first, so a model with both flags true shows as presorted.
        if (CurrentInstance.IsInputSorted)
        {
            radioButtonPresorted.IsChecked = true;
        }
        else if (CurrentInstance.SortInput)
        {
            radioButtonSortInput.IsChecked = true;
        }
        else
        {
            radioButtonUnsorted.IsChecked = true;
        }
    }

    private void UpdateKeys()
    {
        // Without this guard, events raised while RefreshView rebuilds the collection would clear
        // and rewrite the model's keys mid-refresh.
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The model list is rebuilt from scratch, so order follows the grid. For example, grid
        // values "A", blank, null and "B" store just "A" and "B".
        CurrentInstance.KeyFieldNames.Clear();

        foreach (StringWrapper kf in KeyFieldNames)
        {
            if (!string.IsNullOrEmpty(kf.Value?.ToString()))
            {
                CurrentInstance.KeyFieldNames.Add(kf.Value.ToString());
            }
        }

    }

    private void BuildGrid()
    {
        dataGridView.AutoGenerateColumns = false;
        dataGridView.Columns.Clear();

        // A layout with referenced or child layouts needs a tree picker for nested fields. A flat
        // layout gets a plain combo box of its own field names.
        if (CurrentInstance.Layout.Referenced.Count > 0 || CurrentInstance.Layout.Children.Count > 0)
        {
            dataGridView.AddTreeViewColumn(_FieldName, "Value", GetNetContext());
        }
        else
        {
            dataGridView.AddComboBoxColumn(_FieldName, GetFields(), "Value", false, null);
        }
    }

    private NetContext GetNetContext()
    {
        NetInterpreter interpreter = new(false);
        // A throwaway interpreter declares the layout under its own name, and only its context is
        // kept to feed the tree column.
        interpreter.Declare(CurrentInstance.Layout.Name, CurrentInstance.Layout, true);
        return interpreter.Context;
    }

    private List<string> GetFields()
    {
        List<string> result = [];

        // With no layout the result is an empty list, so the combo box has no choices.
        if (CurrentInstance.Layout != null)
        {
            foreach (IMetaElement field in CurrentInstance.Layout.Fields)
            {
                result.Add(field.Name);
            }
        }

        return result;
    }

    protected override void RefreshView()
    {
        base.RefreshView();

        // Set before the collection and controls are replaced, so no change handler writes back
        // until the refresh has finished.
        _ModifiedByRefresh = true;

        KeyFieldNames = new ObservableCollection<StringWrapper>(
            StringWrapper.WrapStrings(CurrentInstance.KeyFieldNames));

        // Columns are built before ItemsSource is set, since AutoGenerateColumns is off and the
        // grid would otherwise show no columns.
        BuildGrid();

        dataGridView.ItemsSource = KeyFieldNames;

        // The handler is attached only after the collection is filled, so the initial load raises
        // no CollectionChanged.
        KeyFieldNames.CollectionChanged += KeyFieldNames_CollectionChanged;

        checkBoxIsCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;
        checkBoxAddDuplicatePort.IsChecked = CurrentInstance.AddDuplicatePort;

        RefreshSortOptions();

        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Fires on add, remove, replace and move, so deleting a row or appending a blank one
    /// resynchronizes the model.
    /// </summary>
    private void KeyFieldNames_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        UpdateKeys();
    }

    private void checkBoxIsCaseSensitive_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.IsChecked.Value;
    }

    private void checkBoxAddDuplicatePort_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        CurrentInstance.AddDuplicatePort = checkBoxAddDuplicatePort.IsChecked.Value;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        checkBoxAddDuplicatePort.Content = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_checkBoxAddDuplicatePort_Text;
        checkBoxIsCaseSensitive.Content = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_checkBoxIsCaseSensitive_Text;
        groupBox1.Header = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_groupBox1_Text;
        radioButtonPresorted.Content = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_radioButtonPresorted_Text;
        radioButtonSortInput.Content = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_radioButtonSortInput_Text;
        radioButtonUnsorted.Content = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_radioButtonUnsorted_Text;
        label1.Content = Selmerel.Localization.Localizable.Controls.DistinctTransformationEditorControl_label1_Text;
    }

    private void checkBoxIsCaseSensitive_CheckedChanged_1(object sender, EventArgs e)
    {
        CurrentInstance.IsCaseSensitive = checkBoxIsCaseSensitive.IsChecked.Value;
    }

    private void checkBoxAddDuplicatePort_CheckedChanged_1(object sender, EventArgs e)
    {
        CurrentInstance.AddDuplicatePort = checkBoxAddDuplicatePort.IsChecked.Value;
    }
}
