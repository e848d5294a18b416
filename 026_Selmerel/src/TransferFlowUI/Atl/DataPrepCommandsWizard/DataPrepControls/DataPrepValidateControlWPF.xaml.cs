/*
 * Edits the first ValidationRule of a rules item through a description box, a message box, warning
 * and error radio buttons, a field-attachment tree combo box and a condition expression box.
 * RefreshView first creates an interpreter from the item, then pushes the rule's values into the
 * controls and gives the interpreter's context to the field tree. Each control's change handler
 * writes back to the same rule object, but returns early while _ModifiedByRefresh is true. Field
 * names are shown with a "Validate." prefix added when it is missing. The condition expression is
 * checked again after each edit and whenever its error info changes.
 */
using System.Linq;
using Selmerel.BaseControls;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.WindowsControls;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;

/// <summary>
/// Interaction logic for DataPrepValidateControlWPF.xaml
/// </summary>
public partial class DataPrepValidateControlWPF
{
    /// <summary>
    /// Set by UpdateLocalVariables and read by SetContextValues, so RefreshView must create it
    /// before the context values are applied.
    /// </summary>
    private NetInterpreter _interpreter;
    public DataPrepValidateControlWPF()
    {
        InitializeComponent();
        CustomInitialization();
    }

    private void CustomInitialization()
    {
        LocalizeStrings();
        SetToolTip();
        SetRuleConditionProperties();
        SetEventsToControls();
    }

    protected override void RefreshView()
    {
        UpdateLocalVariables();
        UpdateSidePanelPropertiesAndDefaults();
    }

    private DataflowItemDataRules ItemDataRules => (DataflowItemDataRules)Action;

    /// <summary>
    /// RulesList must hold at least one rule, because First throws InvalidOperationException on an
    /// empty sequence; every handler edits this first rule only.
    /// </summary>
    private ValidationRule ValidationRule => ItemDataRules.RulesList.First();

    private void SetEventsToControls()
    {
        DescriptionTextBox.TextChanged += DescriptionTextBox_TextChanged;
        RuleShowMessageTextBox.TextChanged += RuleShowMessageTextBox_TextChanged;
        // Only the warning button is observed, through both Checked and Unchecked, so IsWarning
        // follows its state either way.
        SeverityWarningRadioButton.Checked += SeverityWarningRadioButton_CheckedChanged;
        SeverityWarningRadioButton.Unchecked += SeverityWarningRadioButton_CheckedChanged;
        RuleAttachmentComboBox.DropDownClosed += RuleAttachmentComboBox_DropDownHided;
        RuleAttachmentComboBox.SelectedItemChanged += RuleAttachmentComboBox_DropDownHided;
        RuleAttachmentComboBox.DropDownShown += RuleAttachmentComboBox_DropDownShown;
        RuleConditionExpressionBox.ExpressionChanged += RuleConditionExpressionBox_TextChanged;
        RuleConditionExpressionBox.ErrorInfoModified += RuleConditionExpressionBoxOnErrorInfoModified;
    }

    private void RuleConditionExpressionBoxOnErrorInfoModified(object sender, System.EventArgs e)
    {
        ValidateRuleConditionExpression();
    }

    private void RuleAttachmentComboBox_DropDownShown(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Fill with the field name if the textbox is empty
        if (string.IsNullOrEmpty(RuleAttachmentComboBox.SelectedItemText))
        {
            RuleAttachmentComboBox.SelectedItemText = ExtractFieldNameValue();
        }
    }


    private void RuleConditionExpressionBox_TextChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // The rule stores the box's variable-parameterized form, not the raw display text.
        ValidationRule.ExpressionText = RuleConditionExpressionBox.VariableParameterizedExpression;
        ValidateRuleConditionExpression();
    }

    private void DescriptionTextBox_TextChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        ValidationRule.Description = DescriptionTextBox.Text;
    }

    private void RuleShowMessageTextBox_TextChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        ValidationRule.ErrorMessage = RuleShowMessageTextBox.Text;
    }

    private void SeverityWarningRadioButton_CheckedChanged(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        ValidationRule.IsWarning = SeverityWarningRadioButton.IsChecked ?? false;
    }

    private void RuleAttachmentComboBox_DropDownHided(object sender, System.EventArgs e)
    {
        if (_ModifiedByRefresh)
        {
            return;
        }

        // Choosing the entry whose text matches the data-quality rule menu item restores the
        // stored FieldName to the box and leaves the rule unchanged.
        if (RuleAttachmentComboBox.SelectedItemText.Equals(Localizable.Commands.AtlDataQualityRule.MenuItemText))
        {
            RuleAttachmentComboBox.SelectedItemText = ValidationRule.FieldName;
            return;
        }

        ValidationRule.FieldName = RuleAttachmentComboBox.SelectedItemText;
    }

    protected override void LocalizeStrings()
    {
        base.LocalizeStrings();

        DescriptionLabel.Content = "Description:";
        RuleAttachmentLabel.Content = "Attach Rule To Field";
        ShowMessageLabel.Content = "Show Message:";
        SeverityLabel.Content = "Severity";
    }

    private void UpdateLocalVariables()
    {
        _interpreter = ItemDataRules?.CreateInterpreter(DesignerContext);
    }

    private void UpdateComboBoxTree()
    {
        RuleAttachmentComboBox.SelectedItemText = ExtractFieldNameValue();
    }

    /// <summary>
    /// For example, "Amount" becomes "Validate.Amount", "Validate.Amount" is returned as is, and an
    /// empty name stays empty.
    /// </summary>
    private string ExtractFieldNameValue()
    {
        if (ValidationRule.FieldName == string.Empty)
        {
            return string.Empty;
        }

        if (ValidationRule.FieldName.StartsWith("Validate."))
            return ValidationRule.FieldName;
        else
            return "Validate." + ValidationRule.FieldName;
    }

    private void SetSeverityValues()
    {
        if (ValidationRule.IsWarning)
        {
            SeverityWarningRadioButton.IsChecked = true;
            SeverityErrorRadioButton.IsChecked = false;
        }
        else
        {
            SeverityWarningRadioButton.IsChecked = false;
            SeverityErrorRadioButton.IsChecked = true;
        }
    }

    private void SetTextValues()
    {
        // After the raw expression is loaded, the rule's ExpressionText is overwritten with the
        // box's variable-parameterized form, so the stored text matches what the edit handler
        // writes.
        DescriptionTextBox.Text = ValidationRule.Description;
        RuleShowMessageTextBox.Text = ValidationRule.ErrorMessage;
        RuleConditionExpressionBox.Text = ValidationRule.ExpressionText;
        ValidationRule.ExpressionText = RuleConditionExpressionBox.VariableParameterizedExpression;
    }

    private void SetContextValues()
    {
        RuleConditionExpressionBox.Interpreter = _interpreter;
        PopulateFieldNames();
    }

    private void PopulateFieldNames()
    {
        ObjectTreeWPF tree = RuleAttachmentComboBox.TreeDropDown;
        tree.ShowDataTypes = true;

        // Needs _interpreter to be set, so UpdateLocalVariables has to run first.
        tree.NetContext = _interpreter.Context;

        if (RuleAttachmentComboBox.TopNode != null)
        {
            RuleAttachmentComboBox.TopNode.IsExpanded = true;
        }
    }

    private void UpdateSidePanelPropertiesAndDefaults()
    {
        UpdateComboBoxTree();
        SetSeverityValues();
        SetTextValues();
        SetContextValues();
        FocusComboBox();
    }

    private void FocusComboBox()
    {
        RuleAttachmentComboBox.Focus();
        RuleAttachmentComboBox.SelectedItemText = ExtractFieldNameValue();
    }

    private void SetToolTip()
    {
        ShowMessageToolTipBox.ToolTip = "This message will be written to the transfer log if the rule fails";
        ShowMessageToolTipBox.Source = IconManager.GetImage(Localizable.Images.InfoIcon16);
    }

    /// <summary>
    /// Starts the expression box with no interpreter and single-space text until RefreshView
    /// supplies the interpreter and the rule's expression.
    /// </summary>
    private void SetRuleConditionProperties()
    {
        RuleConditionExpressionBox.Interpreter = null;
        RuleConditionExpressionBox.Text = " ";
    }

    /// <summary>
    /// Moves keyboard focus off the editing controls and onto the group box.
    /// </summary>
    public void EndEdit()
    {
        RuleConditionGroupBox.Focus();
    }

    public bool ValidateRuleConditionExpression()
    {
        return DataPrepValidations.ValidateExpressionBox(RuleConditionExpressionBox, RuleConditionErrorProvider);
    }
}
