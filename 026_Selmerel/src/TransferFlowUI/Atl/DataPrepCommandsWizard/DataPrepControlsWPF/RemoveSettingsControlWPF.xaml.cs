/*
 * Provides the editor for a "remove characters" data-prep step, reading and writing its flags on
 * the DataflowItemDataApplyToAll held in the base class's Action. The constructor localizes the
 * labels, resets tab indexes, wires the event handlers and shows the info icon. RefreshView copies
 * the model's flags into the controls, updates which controls are enabled, and passes the item to
 * the column selector. User edits go the other way: each handler writes one flag to the model and
 * then re-runs validation. Validation marks an error when no option is checked, or when "specified
 * characters" is checked but its text is blank.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Core.Localization;
using Selmerel.Localization;
using Selmerel.Transfer.Dataflow;
using Selmerel.UserInterface.Factory;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControlsWPF;

/// <summary>
/// Interaction logic for RemoveSettingsControlWPF.xaml
/// </summary>
public partial class RemoveSettingsControlWPF : BaseDataFlowItemEditorControlWPF
{
    /// <summary>
    /// Casts the base Action on every access, so if Action holds any other type, reading this
    /// property throws InvalidCastException.
    /// </summary>
    private DataflowItemDataApplyToAll ItemDataApplyToAll => (DataflowItemDataApplyToAll)Action;

    private void SetEventsToControls()
    {
        // Checkboxes use Click, which WPF raises only for user toggles, not when code sets
        // IsChecked. Text boxes have no such event, so TextChanged also fires when
        // UpdateCheckBoxes assigns Text.
        SpecifiedCharactersTextBox.TextChanged += SpecifiedCharactersTextBox_TextChanged;
        SpecifiedCharactersCheckBox.Click += SpecifiedCharactersCheckBox_CheckedChanged;
        DigitsCheckBox.Click += DigitsCheckBox_CheckedChanged;
        PunctuationsCheckBox.Click += PunctuationsCheckBox_CheckedChanged;
        TabsAndLineBreaksCheckBox.Click += TabsAndLineBreaksCheckBox_CheckedChanged;
        DuplicateWhitespacesCheckBox.Click += DuplicateWhitespacesCheckBox_CheckedChanged;
        LeadingAndTrailingWhitespacesCheckBox.Click += LeadingAndTrailingWhitespacesCheckBox_CheckedChanged;
        AllWhitespaceCheckBox.Click += AllWhitespacesCheckBox_CheckedChanged;
        LettersCheckBox.Click += LettersCheckBox_CheckedChanged;
    }

    private void AllWhitespacesCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        // While _ModifiedByRefresh is set, the handler returns early, so the model is not written
        // to and nothing is validated.
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveAllWhitespaces = AllWhitespaceCheckBox.IsChecked.Value;
        // "All whitespaces" controls whether the three narrower whitespace boxes are enabled, so
        // the enabled state must be recomputed before validating.
        RefreshEnabledControls();
        ValidateCheckBoxes();
    }
    
    private void LeadingAndTrailingWhitespacesCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveLeadingAndTrailingWhitespaces = LeadingAndTrailingWhitespacesCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }

    private void DuplicateWhitespacesCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveDuplicateWhitespaces = DuplicateWhitespacesCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }

    private void TabsAndLineBreaksCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveTabsAndLineBreaks = TabsAndLineBreaksCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }

    private void PunctuationsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemovePunctuationCharacters = PunctuationsCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }

    private void DigitsCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveDigits = DigitsCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
    }

    private void SpecifiedCharactersCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveSpecifiedCharacters = SpecifiedCharactersCheckBox.IsChecked.Value;
        RefreshEnabledControls();
        ValidateCheckBoxes();
        // When the box is checked, the characters check is skipped. When it is unchecked,
        // ValidateCharactersTextBox always passes and so clears any earlier "characters required"
        // error.
        if (SpecifiedCharactersCheckBox.IsChecked.Value)
            return;
        ValidateCharactersTextBox();
    }

    private void SpecifiedCharactersTextBox_TextChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        // Saves the raw text, blank included. The comma-separated format is only described in the
        // info icon's tooltip and is not parsed here.
        ItemDataApplyToAll.CharactersToRemove = SpecifiedCharactersTextBox.Text;
        ValidateCharactersTextBox();
    }

    private void LettersCheckBox_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh) return;
        ItemDataApplyToAll.RemoveLetters = LettersCheckBox.IsChecked.Value;
        ValidateCheckBoxes();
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
        // Every index is set to 0. Controls with equal TabIndex are tabbed through in the order
        // they appear in the element tree.
        LettersCheckBox.TabIndex = 0;
        SpecifiedCharactersTextBox.TabIndex = 0;
        SpecifiedCharactersCheckBox.TabIndex = 0;
        DigitsCheckBox.TabIndex = 0;
        PunctuationsCheckBox.TabIndex = 0;
        AllWhitespaceCheckBox.TabIndex = 0;
        TabsAndLineBreaksCheckBox.TabIndex = 0;
        DuplicateWhitespacesCheckBox.TabIndex = 0;
        LeadingAndTrailingWhitespacesCheckBox.TabIndex = 0;
        ColumnSelectionControl.TabIndex = 0;
    }
    #endregion

    private void SetPictureBoxImage()
    {
        // Explains the expected input format for the specified-characters box. The icon is enabled
        // or disabled together with that box.
        SpecifiedCharactersInfoIcon.SetToolTipText("Enter multiple strings separated by commas");
        SpecifiedCharactersInfoIcon.ShowIcon();
    }

    protected override void LocalizeStrings()
    {
        // Base labels are set first, then this control's checkbox captions.
        base.LocalizeStrings();

        AllWhitespaceCheckBox.Content = Localizable.Controls.CheckBoxRemoveAllWhitespaces;
        LeadingAndTrailingWhitespacesCheckBox.Content = Localizable.Controls.CheckBoxRemoveLeadingAndTrailingWhitespaces;
        TabsAndLineBreaksCheckBox.Content = Localizable.Controls.CheckBoxRemoveTabsAndLineBreaks;
        DuplicateWhitespacesCheckBox.Content = Localizable.Controls.CheckBoxRemoveDuplicateWhitespaces;
        LettersCheckBox.Content = Localizable.Controls.CheckBoxRemoveLetters;
        DigitsCheckBox.Content = Localizable.Controls.CheckBoxRemoveDigits;
        PunctuationsCheckBox.Content = "Punctuations";
        SpecifiedCharactersCheckBox.Content = Localizable.Controls.CheckBoxSpecifiedCharacters;
    }

    private void UpdateColumnSelectionControl()
    {
        // Hands the whole item to the column selector, which applies the item to its columns.
        ColumnSelectionControl.SetAllAtlColumns(ItemDataApplyToAll);
    }


    private void UpdateCheckBoxes()
    {
        // Pushes the model's values into the controls. Assigning Text here raises TextChanged, and
        // the handler writes nothing back while _ModifiedByRefresh is set.
        LeadingAndTrailingWhitespacesCheckBox.IsChecked = ItemDataApplyToAll.RemoveLeadingAndTrailingWhitespaces;
        DuplicateWhitespacesCheckBox.IsChecked = ItemDataApplyToAll.RemoveDuplicateWhitespaces;
        TabsAndLineBreaksCheckBox.IsChecked = ItemDataApplyToAll.RemoveTabsAndLineBreaks;
        AllWhitespaceCheckBox.IsChecked = ItemDataApplyToAll.RemoveAllWhitespaces;
        PunctuationsCheckBox.IsChecked = ItemDataApplyToAll.RemovePunctuationCharacters;
        LettersCheckBox.IsChecked = ItemDataApplyToAll.RemoveLetters;
        DigitsCheckBox.IsChecked = ItemDataApplyToAll.RemoveDigits;
        SpecifiedCharactersCheckBox.IsChecked = ItemDataApplyToAll.RemoveSpecifiedCharacters;
        SpecifiedCharactersTextBox.Text = ItemDataApplyToAll.CharactersToRemove;
    }

    private void RefreshEnabledControls()
    {
        // Disabling a box leaves its checked value, and the model flag, as they were. Disabled but
        // checked boxes still count in AnyRemoveOptionChecked.
        LeadingAndTrailingWhitespacesCheckBox.IsEnabled = (bool)!AllWhitespaceCheckBox.IsChecked;
        DuplicateWhitespacesCheckBox.IsEnabled = (bool)!AllWhitespaceCheckBox.IsChecked;
        TabsAndLineBreaksCheckBox.IsEnabled = (bool)!AllWhitespaceCheckBox.IsChecked;
        // The text box and its info icon are usable only while "specified characters" is checked.
        SpecifiedCharactersTextBox.IsEnabled = SpecifiedCharactersCheckBox.IsChecked.Value;
        SpecifiedCharactersInfoIcon.IsEnabled = SpecifiedCharactersCheckBox.IsChecked.Value;
    }

    private bool AnyRemoveOptionChecked()
    {
        // True if at least one of the eight option boxes is checked, whether enabled or not. For
        // example, only Digits checked gives true.
        if (LeadingAndTrailingWhitespacesCheckBox.IsChecked.Value ||
            DuplicateWhitespacesCheckBox.IsChecked.Value ||
            SpecifiedCharactersCheckBox.IsChecked.Value ||
            TabsAndLineBreaksCheckBox.IsChecked.Value ||
            AllWhitespaceCheckBox.IsChecked.Value ||
            PunctuationsCheckBox.IsChecked.Value ||
            LettersCheckBox.IsChecked.Value ||
            DigitsCheckBox.IsChecked.Value)
            return true;

        return false;
    }

    private bool ValidateCheckBoxes()
    {
        if (!AnyRemoveOptionChecked())
        {
            var errorMessage = Localizable.Messages.ErrorOptionSelection.Text;

            // The error is shown on CheckBoxesErrorProvider and stays until a later call finds an
            // option checked and clears it.
            DataPrepValidations.SetError(CheckBoxesErrorProvider, errorMessage);
            return false;
        }

        DataPrepValidations.ClearError(CheckBoxesErrorProvider);
        return true;
    }

    private bool ValidateCharactersTextBox()
    {
        // Fails only if the box is checked and the text is null, empty or whitespace only. For
        // example, "   " fails, while "a,b" or an unchecked box passes.
        if (SpecifiedCharactersCheckBox.IsChecked.Value && string.IsNullOrWhiteSpace(SpecifiedCharactersTextBox.Text))
        {
            var errorMessage = Localizable.Messages.ErrorCharactersRequired.Text;

            DataPrepValidations.SetError(CharacterErrorProvider, errorMessage);
            return false;
        }

        DataPrepValidations.ClearError(CharacterErrorProvider);
        return true;
    }

    public bool ValidateAllRequiredFields()
    {
        // Both checks are run before the results are combined, so both error indicators are
        // refreshed even when the first check fails.
        var checkBoxesValid = ValidateCheckBoxes();
        var charactersTextBoxValid = ValidateCharactersTextBox();

        return checkBoxesValid && charactersTextBoxValid;
    }

    public RemoveSettingsControlWPF()
    {
        // InitializeComponent must run first, because CustomInitialization uses the controls it
        // creates.
        InitializeComponent();
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        LocalizeStrings();
        UpdateTabIndexes();
        SetEventsToControls();
        SetPictureBoxImage();
    }

    protected override void RefreshView()
    {
        // Controls get the model's values before the enabled state is computed from them.
        UpdateCheckBoxes();
        RefreshEnabledControls();
        UpdateColumnSelectionControl();
    }
}
