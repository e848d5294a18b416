/*
 * Backs a WPF control that renames a column. It fills a combo box with the names of the fields in
 * the action's layout and copies the user's chosen column and typed new name into SelectedColumn
 * and NewName, checking each one as it changes. RefreshView raises _ModifiedByRefresh while it
 * repopulates the controls, so the change handlers ignore updates made by code. ValidateAllFields
 * runs both checks for the caller.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.WindowsControls;
namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

#nullable disable
/// <summary>
/// Interaction logic for RenamePropertiesControlWPF.xaml
/// </summary>
public partial class RenamePropertiesControlWPF
{
    public RenamePropertiesControlWPF()
    {
        InitializeComponent();
        ExistingNameComboBox.SelectionChanged += ExistingNameComboBoxOnSelectionChangeCommitted;
        NewNameTextBox.TextChanged += NewNameTextBoxOnTextChanged;
    }


    #region Properties

    public string NewName { get; set; }
    public string SelectedColumn { get; set; }

    #endregion

    #region Method Region

    protected override void RefreshView()
    {
        // The flag must be up before FillDropDown: clearing the items and setting SelectedItem or
        // Text raise the handlers, which would otherwise overwrite SelectedColumn and NewName with
        // transient values and show validation errors mid-refresh.
        _ModifiedByRefresh = true;
        FillDropDown();
        UpdateControls();
        _ModifiedByRefresh = false;
    }
    private void ExistingNameComboBoxOnSelectionChangeCommitted(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;
        
        // When nothing is selected, for example right after the items are cleared, this falls back
        // to an empty string rather than null.
        SelectedColumn = ExistingNameComboBox?.SelectedItem?.ToString() ?? String.Empty;
        UpdateControls();
        ValidateExistingName();
    }

    private void NewNameTextBoxOnTextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        NewName = NewNameTextBox.Text;
        ValidateNewName();
    }

    private void FillDropDown()
    {
        ExistingNameComboBox.Items.Clear();
        var fields = ((DataflowItemDataExpressionMap)Action).Layout.Fields;
        // Only BaseField entries are listed, and each is added as its name string, so
        // SelectedItem.ToString() returns that name.
        fields.OfType<BaseField>().ForEach(item => ExistingNameComboBox.Items.Add(item.Name));
    }
    /// <summary>
    /// Even if values are null, update the controls. Because this method is also being used for resetting the form
    /// </summary>
    private void UpdateControls()
    {   
        ExistingNameComboBox.SelectedItem = SelectedColumn;
        var name = (NewName ?? string.Empty);
        NewNameTextBox.Text = name;
    }

    private bool ValidateExistingName()
    {
        var message = Localizable.Messages.ErrorColumnNameRequired.Text;
        return DataPrepValidations.ValidateComboBoxSelection(ExistingNameComboBox, ExistingNameErrorProvider, message);
    }
    private bool ValidateNewName()
    {
        var newName = NewNameTextBox.Text;

        if (!DataPrepValidations.ValidateColumnName(newName, NewNameErrorProvider))
            return false;

        // The new name is compared against the layout's full field list, the same list that fills
        // the combo box.
        var layout = ((DataflowItemDataExpressionMap)Action).Layout;

        if (!DataPrepValidations.IsDatasetNameUnique(newName, layout.Fields, NewNameErrorProvider))
            return false;

        return true;
    }

    public bool ValidateAllFields()
    {
        // Both checks are run before the results are combined, with no short-circuit, so each
        // error provider shows its message at the same time.
        var isExistingNameValid = ValidateExistingName();
        var isNewNameValid = ValidateNewName();

        if (isNewNameValid && isExistingNameValid)
            return true;

        return false;
    }

    #endregion
}
