/*
 * Edits the settings of an apply-to-all dataflow item: character and whitespace removal, null
 * replacement, find and replace, letter case and a per-field expression. RefreshView copies the
 * item's stored values into the controls while _ModifiedByRefresh is set. Each control handler
 * then writes a single user change straight back to the same item object that Action holds.
 * RefreshEnabledControls works out which controls are enabled or visible from the current check
 * states, and it runs after a refresh and after any change that affects other controls. Handlers
 * are attached in the constructor, removed on Unloaded and attached again on Loaded.
 */
using Selmerel.Core;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System;
using Selmerel.BaseControls;
using Selmerel.Localization;

namespace Selmerel.Controls;

public partial class ApplyToAllSettingsControlWPF : BaseDataFlowItemEditorControlWPF
{
    public ApplyToAllSettingsControlWPF()
    {
        InitializeComponent();

        // The expression box is set up for non-empty, multi-line, non-boolean expressions without
        // aggregate functions, with no fixed return type and with child nodes shown.
        expressionBox1.AllowEmptyExpression = false;
        expressionBox1.AllowSkinning = true;
        expressionBox1.ApplyControlFormatting = false;
        expressionBox1.IncludeAggregateFunctions = false;
        expressionBox1.IsBoolean = false;
        expressionBox1.MultiLine = true;
        expressionBox1.ReturnType = null;
        expressionBox1.ShowChildNodes = true;

        // Fills the case combo with the AlphaCase values; enumComboBox1_SelectedIndexChanged later
        // casts the selected value back to this same type.
        enumComboBoxAlphaCase.EnumType = (typeof(AlphaCase));

        // Attaching here means one subscription per handler exists before the first Loaded.
        // ApplyToAllSettingsControlWPF_Loaded then removes and re-adds them, so the count stays at
        // one.
        AttachHandlers();
        Unloaded += new RoutedEventHandler(ApplyToAllSettingsControlWPF_Unloaded);
        Loaded += new RoutedEventHandler(ApplyToAllSettingsControlWPF_Loaded);
    }

    /// <summary>
    /// Subscribes the control handlers. Called from the constructor and again on Loaded after
    /// Unloaded has detached them.
    /// </summary>
    private void AttachHandlers()
    {
        // Check boxes and radio buttons are wired to Click, which WPF raises for user clicks but
        // not when IsChecked is set in code, so RefreshView's IsChecked assignments never reach
        // those handlers. TextChanged and SelectionChanged do fire on assignments in code, which
        // is why every handler also checks _ModifiedByRefresh.
        textBoxRemoveCharacters.TextChanged += new TextChangedEventHandler(textBoxRemoveCharacters_TextChanged);
        checkBoxSpecifiedCharacters.Click += new RoutedEventHandler(checkBoxSpecifiedCharacters_CheckedChanged);
        checkBoxRemovePunctuationCharacters.Click += new RoutedEventHandler(checkBoxRemovePunctuationCharacters_CheckedChanged);
        checkBoxRemoveDigits.Click += new RoutedEventHandler(checkBoxRemoveDigits_CheckedChanged);
        checkBoxRemoveLetters.Click += new RoutedEventHandler(checkBoxRemoveLetters_CheckedChanged);
        checkBoxRemoveAllWhitespaces.Click += new RoutedEventHandler(checkBoxRemoveAllWhitespaces_CheckedChanged);
        checkBoxRemoveDuplicateWhitespaces.Click += new RoutedEventHandler(checkBoxRemoveDuplicateWhitespaces_CheckedChanged);
        checkBoxRemoveTabsAndLineBreaks.Click += new RoutedEventHandler(checkBoxRemoveTabsAndLineBreaks_CheckedChanged);
        checkBoxRemoveLeadingAndTrailingWhitespaces.Click += new RoutedEventHandler(checkBoxRemoveLeadingAndTrailingWhitespaces_CheckedChanged);
        checkBoxReplaceNullNumericsWithZeros.Click += new RoutedEventHandler(checkBoxReplaceNullNumericsWithZeros_CheckedChanged);
        checkBoxReplaceNullStringsWithBlanks.Click += new RoutedEventHandler(checkBoxReplaceNullStringsWithBlanks_CheckedChanged);
        checkBoxFindReplaceString.Click += new RoutedEventHandler(checkBoxFindReplaceString_CheckedChanged);
        checkBoxIsFindCaseSensitive.Click += new RoutedEventHandler(checkBoxIsFindCaseSensitive_CheckedChanged);
        radioButtonSearchExtended.Click += new RoutedEventHandler(radioButtonSearchExtended_CheckedChanged);
        radioButtonSearchRegex.Click += new RoutedEventHandler(radioButtonSearchRegex_CheckedChanged);
        radioButtonSearchNormal.Click += new RoutedEventHandler(radioButtonSearchNormal_CheckedChanged);
        textBoxReplace.TextChanged += new TextChangedEventHandler(textBoxReplace_TextChanged);
        textBoxFind.TextChanged += new TextChangedEventHandler(textBoxFind_TextChanged);

        checkBoxRunExpressionOnAllFields.Click += new RoutedEventHandler(checkBoxRunExpressionOnAllFields_CheckedChanged);

        enumComboBoxAlphaCase.SelectionChanged += new SelectionChangedEventHandler(enumComboBox1_SelectedIndexChanged);
        // Resizing the modify-data group box resizes the expression box's rule editor to match it.
        groupBoxModifyData.SizeChanged += new SizeChangedEventHandler(GroupBoxModifyData_SizeChanged);

        expressionBox1.ExpressionChanged += new EventHandler(ExpressionBox1_ExpressionChanged);
    }

    /// <summary>
    /// Detaches every handler attached in AttachHandlers. Removing with a new delegate works
    /// because delegates compare equal when they share the same target and method. Any handler
    /// added to AttachHandlers needs a matching removal here.
    /// </summary>
    private void ApplyToAllSettingsControlWPF_Unloaded(object sender, RoutedEventArgs e)
    {
        textBoxRemoveCharacters.TextChanged -= new TextChangedEventHandler(textBoxRemoveCharacters_TextChanged);
        checkBoxSpecifiedCharacters.Click -= new RoutedEventHandler(checkBoxSpecifiedCharacters_CheckedChanged);
        checkBoxRemovePunctuationCharacters.Click -= new RoutedEventHandler(checkBoxRemovePunctuationCharacters_CheckedChanged);
        checkBoxRemoveDigits.Click -= new RoutedEventHandler(checkBoxRemoveDigits_CheckedChanged);
        checkBoxRemoveLetters.Click -= new RoutedEventHandler(checkBoxRemoveLetters_CheckedChanged);
        checkBoxRemoveAllWhitespaces.Click -= new RoutedEventHandler(checkBoxRemoveAllWhitespaces_CheckedChanged);
        checkBoxRemoveDuplicateWhitespaces.Click -= new RoutedEventHandler(checkBoxRemoveDuplicateWhitespaces_CheckedChanged);
        checkBoxRemoveTabsAndLineBreaks.Click -= new RoutedEventHandler(checkBoxRemoveTabsAndLineBreaks_CheckedChanged);
        checkBoxRemoveLeadingAndTrailingWhitespaces.Click -= new RoutedEventHandler(checkBoxRemoveLeadingAndTrailingWhitespaces_CheckedChanged);
        checkBoxReplaceNullNumericsWithZeros.Click -= new RoutedEventHandler(checkBoxReplaceNullNumericsWithZeros_CheckedChanged);
        checkBoxReplaceNullStringsWithBlanks.Click -= new RoutedEventHandler(checkBoxReplaceNullStringsWithBlanks_CheckedChanged);
        checkBoxFindReplaceString.Click -= new RoutedEventHandler(checkBoxFindReplaceString_CheckedChanged);
        checkBoxIsFindCaseSensitive.Click -= new RoutedEventHandler(checkBoxIsFindCaseSensitive_CheckedChanged);
        radioButtonSearchExtended.Click -= new RoutedEventHandler(radioButtonSearchExtended_CheckedChanged);
        radioButtonSearchRegex.Click -= new RoutedEventHandler(radioButtonSearchRegex_CheckedChanged);
        radioButtonSearchNormal.Click -= new RoutedEventHandler(radioButtonSearchNormal_CheckedChanged);
        textBoxReplace.TextChanged -= new TextChangedEventHandler(textBoxReplace_TextChanged);
        textBoxFind.TextChanged -= new TextChangedEventHandler(textBoxFind_TextChanged);

        checkBoxRunExpressionOnAllFields.Click -= new RoutedEventHandler(checkBoxRunExpressionOnAllFields_CheckedChanged);

        enumComboBoxAlphaCase.SelectionChanged -= new SelectionChangedEventHandler(enumComboBox1_SelectedIndexChanged);
        groupBoxModifyData.SizeChanged -= new SizeChangedEventHandler(GroupBoxModifyData_SizeChanged);

        expressionBox1.ExpressionChanged -= new EventHandler(ExpressionBox1_ExpressionChanged);
    }

    /// <summary>
    /// Attaches again the handlers detached in Unloaded. They are removed first so that no handler
    /// is attached twice on the first load.
    /// </summary>
    private void ApplyToAllSettingsControlWPF_Loaded(object sender, RoutedEventArgs e)
    {
        ApplyToAllSettingsControlWPF_Unloaded(sender, e);
        AttachHandlers();
    }

    private void GroupBoxModifyData_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Height stays fixed at 120 and width follows the group box less 65. For example, a group
        // box 500 wide gives a rule editor 435 wide.
        expressionBox1.SetRuleEditorHeightandWidth(120,groupBoxModifyData.ActualWidth - 65);
    }

    /// <summary>
    /// Typed view of Action used by RefreshView and every handler. The direct cast throws
    /// InvalidCastException if Action holds any other type, so the control works only with
    /// DataflowItemDataApplyToAll items.
    /// </summary>
    private DataflowItemDataApplyToAll _ItemData => (DataflowItemDataApplyToAll)Action;

    protected override void RefreshView()
    {
        base.RefreshView();

        // Set before any control is touched so that change events raised by the assignments below
        // return early instead of writing the same values back into _ItemData. It is cleared only
        // after RefreshEnabledControls has run.
        _ModifiedByRefresh = true;

        checkBoxReplaceNullStringsWithBlanks.IsChecked = _ItemData.ReplaceNullStringsWithBlanks;
        checkBoxReplaceNullNumericsWithZeros.IsChecked = _ItemData.ReplaceNullNumericsWithZeros;

        checkBoxRemoveLeadingAndTrailingWhitespaces.IsChecked = _ItemData.RemoveLeadingAndTrailingWhitespaces;
        checkBoxRemoveTabsAndLineBreaks.IsChecked = _ItemData.RemoveTabsAndLineBreaks;
        checkBoxRemoveDuplicateWhitespaces.IsChecked = _ItemData.RemoveDuplicateWhitespaces;
        checkBoxRemoveAllWhitespaces.IsChecked = _ItemData.RemoveAllWhitespaces;
        checkBoxRemoveLetters.IsChecked = _ItemData.RemoveLetters;
        checkBoxRemoveDigits.IsChecked = _ItemData.RemoveDigits;
        checkBoxRemovePunctuationCharacters.IsChecked = _ItemData.RemovePunctuationCharacters;
        checkBoxRemoveTabsAndLineBreaks.IsChecked = _ItemData.RemoveTabsAndLineBreaks;
        checkBoxSpecifiedCharacters.IsChecked = _ItemData.RemoveSpecifiedCharacters;
        textBoxRemoveCharacters.Text = _ItemData.CharactersToRemove;

        checkBoxRunExpressionOnAllFields.IsChecked = _ItemData.RunExpressionOnAllFields;

        checkBoxFindReplaceString.IsChecked = _ItemData.FindReplaceString;
        checkBoxIsFindCaseSensitive.IsChecked = _ItemData.IsFindCaseSensitive;
        textBoxFind.Text = _ItemData.FindString;
        textBoxReplace.Text = _ItemData.ReplaceString;

        // Only the radio button for the stored mode is checked. A mode outside these three cases
        // leaves all three buttons as they were.
        switch (_ItemData.FindAndReplaceSearchMode)
        {
            case SearchMode.Normal:
                radioButtonSearchNormal.IsChecked = true;
                break;
            case SearchMode.Extended:
                radioButtonSearchExtended.IsChecked = true;
                break;
            case SearchMode.Regex:
                radioButtonSearchRegex.IsChecked = true;
                break;
        }

        // The interpreter is rebuilt from the current DesignerContext on every refresh, so a
        // changed context is picked up the next time the view is refreshed.
        var interpreter = (Action as DataflowItemDataApplyToAll)?.CreateSingleFieldInterpreter(DesignerContext);
        expressionBox1.Interpreter = interpreter;
        expressionBox1.Text = _ItemData.Expression;

        // Setting the current value can raise SelectionChanged; the handler ignores it because the
        // refresh flag is still set.
        enumComboBoxAlphaCase.CurrentEnumValue = _ItemData.ModifyAlphaCase;

        // Enabled and visible states are computed from the check states assigned above, so this
        // call must follow every IsChecked assignment.
        RefreshEnabledControls();
        _ModifiedByRefresh = false;
    }

    /// <summary>
    /// Reads only the controls' current states, not _ItemData, so it gives the same result after a
    /// refresh or after a click. Each IsChecked.Value read requires the box to be true or false; a
    /// null state throws InvalidOperationException.
    /// </summary>
    private void RefreshEnabledControls()
    {
        // With find and replace unchecked, the find and replace boxes, their labels and the
        // search-mode group are all disabled together. Checking it enables all five.
        textBoxFind.IsEnabled = checkBoxFindReplaceString.IsChecked.Value;
        textBoxReplace.IsEnabled = checkBoxFindReplaceString.IsChecked.Value;
        labelFind.IsEnabled = checkBoxFindReplaceString.IsChecked.Value;
        labelReplace.IsEnabled = checkBoxFindReplaceString.IsChecked.Value;
        groupBoxSearchMode.IsEnabled = checkBoxFindReplaceString.IsChecked.Value;
        // The case-sensitive box is shown only in Normal mode and is collapsed in Extended and
        // Regex modes, so it takes no layout space there. This is why each radio-button handler
        // calls this method.
        checkBoxIsFindCaseSensitive.Visibility = radioButtonSearchNormal.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;

        // The expression editor accepts input only while running an expression on all fields is
        // checked. The stored expression is kept either way.
        expressionBox1.IsEnabled = checkBoxRunExpressionOnAllFields.IsChecked.Value;

        // Removing all whitespace covers the three narrower whitespace options, so they are
        // disabled while it is checked. Their stored values in _ItemData are left unchanged and
        // reappear as they were once it is unchecked.
        checkBoxRemoveLeadingAndTrailingWhitespaces.IsEnabled = !checkBoxRemoveAllWhitespaces.IsChecked.Value;
        checkBoxRemoveTabsAndLineBreaks.IsEnabled = !checkBoxRemoveAllWhitespaces.IsChecked.Value;
        checkBoxRemoveDuplicateWhitespaces.IsEnabled = !checkBoxRemoveAllWhitespaces.IsChecked.Value;
        // The list of characters to remove and its label appear only while that option is checked.
        // Hiding them keeps the typed text and the stored CharactersToRemove.
        textBoxRemoveCharacters.Visibility = checkBoxSpecifiedCharacters.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
        labelSpecifiedCharacters.Visibility = checkBoxSpecifiedCharacters.IsChecked.Value ? Visibility.Visible : Visibility.Collapsed;
    }

    /// <summary>
    /// Every handler below follows one pattern: skip while RefreshView is running, copy one control
    /// value into _ItemData, and call RefreshEnabledControls only when that value changes other
    /// controls' state.
    /// </summary>
    private void checkBoxFindReplaceString_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.FindReplaceString = checkBoxFindReplaceString.IsChecked.Value;
        RefreshEnabledControls();
    }

    /// <summary>
    /// Calls RefreshEnabledControls because the expression box's enabled state depends on this
    /// check box.
    /// </summary>
    private void checkBoxRunExpressionOnAllFields_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RunExpressionOnAllFields = checkBoxRunExpressionOnAllFields.IsChecked.Value;
        RefreshEnabledControls();
    }

    /// <summary>
    /// Calls RefreshEnabledControls because three other whitespace check boxes are enabled or
    /// disabled by this one.
    /// </summary>
    private void checkBoxRemoveAllWhitespaces_CheckedChanged(object sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveAllWhitespaces = checkBoxRemoveAllWhitespaces.IsChecked.Value;
        RefreshEnabledControls();
    }

    /// <summary>
    /// Changes only its own property. No other control depends on it, so the enabled states need no
    /// refresh.
    /// </summary>
    private void checkBoxRemoveLeadingAndTrailingWhitespaces_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveLeadingAndTrailingWhitespaces = checkBoxRemoveLeadingAndTrailingWhitespaces.IsChecked.Value;
    }

    private void checkBoxRemoveTabsAndLineBreaks_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveTabsAndLineBreaks = checkBoxRemoveTabsAndLineBreaks.IsChecked.Value;
    }

    private void checkBoxRemoveDuplicateWhitespaces_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveDuplicateWhitespaces = checkBoxRemoveDuplicateWhitespaces.IsChecked.Value;
    }

    private void checkBoxRemoveLetters_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveLetters = checkBoxRemoveLetters.IsChecked.Value;
    }

    private void checkBoxRemoveDigits_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveDigits = checkBoxRemoveDigits.IsChecked.Value;
    }

    private void checkBoxRemovePunctuationCharacters_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemovePunctuationCharacters = checkBoxRemovePunctuationCharacters.IsChecked.Value;
    }

    /// <summary>
    /// Calls RefreshEnabledControls so the characters text box and its label appear or collapse
    /// with this check box.
    /// </summary>
    private void checkBoxSpecifiedCharacters_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.RemoveSpecifiedCharacters = checkBoxSpecifiedCharacters.IsChecked.Value;
        RefreshEnabledControls();
    }
    private void checkBoxReplaceNullStringsWithBlanks_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.ReplaceNullStringsWithBlanks = checkBoxReplaceNullStringsWithBlanks.IsChecked.Value;
    }

    private void checkBoxReplaceNullNumericsWithZeros_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.ReplaceNullNumericsWithZeros = checkBoxReplaceNullNumericsWithZeros.IsChecked.Value;
    }

    /// <summary>
    /// Casts the combo's current value back to AlphaCase, the enum type the constructor gave the
    /// combo.
    /// </summary>
    private void enumComboBox1_SelectedIndexChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.ModifyAlphaCase = (AlphaCase)enumComboBoxAlphaCase.CurrentEnumValue;
    }

    /// <summary>
    /// Stores the whole current text on each change, so every keystroke updates FindString. An
    /// empty box stores an empty string.
    /// </summary>
    private void textBoxFind_TextChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.FindString = textBoxFind.Text;
    }

    private void textBoxReplace_TextChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.ReplaceString = textBoxReplace.Text;
    }

    /// <summary>
    /// Stores the mode this button stands for, then refreshes so the case-sensitive box shows only
    /// in Normal mode.
    /// </summary>
    private void radioButtonSearchNormal_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.FindAndReplaceSearchMode = SearchMode.Normal;
        RefreshEnabledControls();
    }

    private void radioButtonSearchExtended_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.FindAndReplaceSearchMode = SearchMode.Extended;
        RefreshEnabledControls();
    }

    private void radioButtonSearchRegex_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.FindAndReplaceSearchMode = SearchMode.Regex;
        RefreshEnabledControls();
    }

    /// <summary>
    /// Copies the expression text into the item whenever the box reports a change outside a
    /// refresh.
    /// </summary>
    private void ExpressionBox1_ExpressionChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.Expression = expressionBox1.Text;
    }

    /// <summary>
    /// Only reachable in Normal mode, because the box is collapsed in the other modes and a
    /// collapsed WPF element receives no clicks.
    /// </summary>
    private void checkBoxIsFindCaseSensitive_CheckedChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.IsFindCaseSensitive = checkBoxIsFindCaseSensitive.IsChecked.Value;
    }

    /// <summary>
    /// Stores the characters exactly as typed, including any repeats.
    /// </summary>
    private void textBoxRemoveCharacters_TextChanged(object? sender, EventArgs e)
    {
        if (_ModifiedByRefresh)
            return;

        _ItemData.CharactersToRemove = textBoxRemoveCharacters.Text;
    }

    /// <summary>
    /// Assigns display text from Localizable.Controls to headers, labels and check boxes. The base
    /// implementation runs after these assignments.
    /// </summary>
    protected override void LocalizeStrings()
    {
        groupBoxRemoveCharacters.Header = "Remove";
        labelSpecifiedCharacters.Content = Localizable.Controls.SpecifiedCharacters;
        checkBoxSpecifiedCharacters.Content = Localizable.Controls.CheckBoxSpecifiedCharacters;
        checkBoxRemoveDigits.Content = Localizable.Controls.CheckBoxRemoveDigits;
        checkBoxRemoveLetters.Content = Localizable.Controls.CheckBoxRemoveLetters;
        checkBoxRemoveAllWhitespaces.Content = Localizable.Controls.CheckBoxRemoveAllWhitespaces;
        checkBoxRemoveDuplicateWhitespaces.Content = Localizable.Controls.CheckBoxRemoveDuplicateWhitespaces;
        checkBoxRemoveTabsAndLineBreaks.Content = Localizable.Controls.CheckBoxRemoveTabsAndLineBreaks;
        checkBoxRemoveLeadingAndTrailingWhitespaces.Content = Localizable.Controls.CheckBoxRemoveLeadingAndTrailingWhitespaces;
        groupBoxReplaceNulls.Header = Localizable.Controls.GroupBoxReplaceNulls;
        checkBoxReplaceNullNumericsWithZeros.Content = Localizable.Controls.CheckBoxReplaceNullNumericsWithZeros;
        checkBoxReplaceNullStringsWithBlanks.Content = Localizable.Controls.CheckBoxReplaceNullStringsWithBlanks;
        collapsibleGroupBoxFindAndReplace.Header = Localizable.Controls.CollapsibleGroupBoxFindAndReplace;
        checkBoxFindReplaceString.Content = Localizable.Controls.CollapsibleGroupBoxFindAndReplace;
        labelFind.Content = Localizable.Controls.LabelFind;
        groupBoxSearchMode.Header = Localizable.Controls.GroupBoxSearchMode;
        checkBoxIsFindCaseSensitive.Content = Localizable.Controls.CheckBoxIsFindCaseSensitive;
        radioButtonSearchExtended.Content = Localizable.Controls.RadioButtonSearchExtended;
        radioButtonSearchRegex.Content = Localizable.Controls.RadioButtonSearchRegex;
        radioButtonSearchNormal.Content = Localizable.Controls.RadioButtonSearchNormal;
        labelReplace.Content = Localizable.Controls.LabelReplace;
        groupBoxCase.Header = Localizable.Controls.GroupBoxCase;
        labelAlphaCase.Content = Localizable.Controls.LabelAlphaCase;
        label2.Content = Localizable.Controls.FindString;
        groupBoxModifyData.Header = Localizable.Controls.GroupBoxModifyData;
        checkBoxRunExpressionOnAllFields.Content = Localizable.Controls.CheckBoxRunExpressionOnAllFields;
        checkBoxRemovePunctuationCharacters.Content = Localizable.Controls.CheckBoxRemovePunctuationCharacters;
        base.LocalizeStrings();
    }
}
