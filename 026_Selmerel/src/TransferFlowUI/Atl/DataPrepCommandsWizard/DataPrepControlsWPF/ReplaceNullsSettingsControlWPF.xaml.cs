/*
 * Provides the editor for a "replace nulls" data-prep step, with two checkboxes for replacing null
 * strings with blanks and null numerics with zeros. Each user click stores its checkbox's value on
 * the DataflowItemDataApplyToAll held in Action and then checks that at least one option is still
 * selected. RefreshView copies both flags back into the checkboxes and passes the item to the
 * column selector.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core.Localization;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Factory;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

/// <summary>
/// Interaction logic for ReplaceNullsSettingsControlWPF.xaml
/// </summary>
public partial class ReplaceNullsSettingsControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// An Action of any other type makes this cast throw InvalidCastException.
    /// </summary>
    private DataflowItemDataApplyToAll ItemDataApplyToAll => (DataflowItemDataApplyToAll)Action;

    private void SetEventsToControls()
    {
        // Click fires only for user toggles, so assigning IsChecked in UpdateCheckboxes does not
        // call these handlers.
        NullStringsCheckBox.Click += NullStringsCheckBox_CheckedChanged;
        NullNumericsCheckBox.Click += NullNumericsCheckBox_CheckedChanged;
    }

    private void NullStringsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // Nothing is written while _ModifiedByRefresh is set.
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.ReplaceNullStringsWithBlanks = NullStringsCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }

    private void NullNumericsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.ReplaceNullNumericsWithZeros = NullNumericsCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }


    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();
        // The automation name lets UI automation tools find the numeric checkbox by a fixed
        // identifier.
        AutomationProperties.SetName(NullNumericsCheckBox, "NullNumericsCheckBox");
        NullNumericsCheckBox.Name = "NullNumericsCheckBox";
        NullNumericsCheckBox.Content = "Null numerics with zeros";
        AutomationProperties.SetName(NullNumericsCheckBox, "NullNumericsCheckBox");
        NullNumericsCheckBox.Name = "NullNumericsCheckBox";
        NullNumericsCheckBox.Content = "Null numerics with zeros";
    }

    private void UpdateCheckboxes()
    {
        NullStringsCheckBox.IsChecked = ItemDataApplyToAll.ReplaceNullStringsWithBlanks;
        NullNumericsCheckBox.IsChecked = ItemDataApplyToAll.ReplaceNullNumericsWithZeros;
    }

    #region Tab Order
    private void UpdateTabIndexes()
    {
        ResetTabIndexes();
        SetTabIndexes();
    }

    private void SetTabIndexes()
    {
    }

    private void ResetTabIndexes()
    {
        // With equal indexes, tab order follows the order of the controls in the element tree.
        NullNumericsCheckBox.TabIndex = 0;
        NullStringsCheckBox.TabIndex = 0;
    }

    #endregion

    private void UpdateColumnSelectionControl()
    {
        ColumnSelectionControl.SetAllAtlColumns(ItemDataApplyToAll);
    }

    private bool AnyReplaceNullOptionChecked()
    {
        // True if either option is checked, false only when both are cleared.
        if (NullStringsCheckBox.IsChecked.Value ||
            NullNumericsCheckBox.IsChecked.Value)
            return true;

        return false;
    }

    public bool ValidateCheckBoxes()
    {
        if (!AnyReplaceNullOptionChecked())
        {
            var errorMessage = Localizable.Messages.ErrorOptionSelection.Text;

            // The error stays on CheckBoxesErrorProvider until a later call finds an option
            // checked and clears it.
            DataPrepValidations.SetError(CheckBoxesErrorProvider, errorMessage);
            return false;
        }

        DataPrepValidations.ClearError(CheckBoxesErrorProvider);
        return true;
    }

    public ReplaceNullsSettingsControlWPF()
    {
        // The controls must exist before CustomInitialization localizes them and attaches
        // handlers.
        InitializeComponent();
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        LocalizeStrings();
        UpdateTabIndexes();
        SetEventsToControls();
    }

    protected override void RefreshView()
    {
        // Model values are shown first, then the column selection is updated from the same item.
        UpdateCheckboxes();
        UpdateColumnSelectionControl();
    }
}
