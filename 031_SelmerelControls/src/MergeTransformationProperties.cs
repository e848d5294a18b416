/*
 * Edits three yes/no options of a merge dataflow item through check boxes: case sensitivity,
 * sorting of the input and descending version order. RefreshView copies the item's three values
 * into the boxes, and each box's change handler writes its value back to the same item. The
 * inherited _ModifiedByRefresh flag is set during the refresh, so the Checked and Unchecked events
 * fired by those assignments do not write the values straight back.
 */
using System;
using System.Windows.Controls;
using Selmerel.BaseControls;
using Selmerel.BaseControls.Common;
using Selmerel.Core;
using Selmerel.DataModel;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Controls;

/// <summary>
/// Interaction logic for MergeTransformationProperties.xaml
/// </summary>
public partial class MergeTransformationProperties : BaseDataFlowItemEditorControlWPF
{
    public MergeTransformationProperties()
    {
        InitializeComponent();
        // Checked and Unchecked share one handler per box, so toggling in either direction updates
        // the item.
        checkBoxCaseSensitive.Checked += checkBoxCaseSensitive_CheckedChanged;
        checkBoxCaseSensitive.Unchecked += checkBoxCaseSensitive_CheckedChanged;
        checkBoxInputSorted.Checked += checkBoxInputSorted_CheckedChanged;
        checkBoxInputSorted.Unchecked += checkBoxInputSorted_CheckedChanged;
        checkBoxVersionOrderDescending.Checked += checkBoxVersionOrderDescending_CheckedChanged;
        checkBoxVersionOrderDescending.Unchecked += checkBoxVersionOrderDescending_CheckedChanged;
    }

    /// <summary>
    /// Casts Action on each access; it throws if the edited item is not a DataflowItemDataMerge2.
    /// </summary>
    private DataflowItemDataMerge2 CurrentInstance => (DataflowItemDataMerge2)Action;

    protected override void RefreshView()
    {
        base.RefreshView();
        _ModifiedByRefresh = true;
        checkBoxCaseSensitive.IsChecked = CurrentInstance.IsCaseSensitive;
        checkBoxInputSorted.IsChecked = CurrentInstance.SortInput;
        checkBoxVersionOrderDescending.IsChecked = CurrentInstance.IsVersionOrderDescending;
        _ModifiedByRefresh = false;
    }

    private void checkBoxCaseSensitive_CheckedChanged(object sender, EventArgs e)
    {
        // Returns while RefreshView is setting the box from this same property.
        if (_ModifiedByRefresh) return;
        CurrentInstance.IsCaseSensitive = checkBoxCaseSensitive.IsChecked.Value;
    }

    private void checkBoxInputSorted_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        CurrentInstance.SortInput = checkBoxInputSorted.IsChecked.Value;
    }

    private void checkBoxVersionOrderDescending_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        CurrentInstance.IsVersionOrderDescending = checkBoxVersionOrderDescending.IsChecked.Value;
    }

    protected override void LocalizeStrings()
    {
        checkBoxVersionOrderDescending.Content = Selmerel.Localization.Localizable.Controls.CheckBoxVersionOrderDescending;
        checkBoxInputSorted.Content = Localizable.Controls.CheckBoxSortInput;
        // The case-sensitivity label reuses the aggregate editor's localized text.
        checkBoxCaseSensitive.Content = Localizable.Controls.AggregateTransformationEditorControl_checkBoxIsCaseSensitive_Text;
        base.LocalizeStrings();
    }
}
