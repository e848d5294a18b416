/*
 * Maps an ATL data quality rule command to a single ValidationRule inside DataflowItemDataRules
 * and back. BuildControl turns the command's description, error message and expression into plain
 * text. It attaches the rule field's name, or an empty string when the command has no field.
 * CurrentCommandInstance reads only the first rule in ItemData. It produces an
 * AtlDataQualityRuleField when that rule has a field name, and a plain AtlDataQualityRule
 * otherwise. Both validation and cancel first end any pending edit in the editor.
 */
using Selmerel.RulesEngine;
using Selmerel.Parsers.Atl;
using Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard.DataPrepControls;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.TransferFlowUI.Atl.DataPrepCommandsWizard;

public class DataPrepValidateCommandControl : DataPrepBaseControlWPF
{
    protected override System.Type EditorControlType => typeof(DataPrepValidateControlWPF);

    private DataPrepValidateControlWPF DataPrepValidateControl => (DataPrepValidateControlWPF)editorControl;
    public override AtlCommand CurrentCommandInstance => BuildCurrentCommandInstance();

    private AtlCommand BuildCurrentCommandInstance()
    {
        if (ItemData is not DataflowItemDataRules validateItemData)
        {
            return new AtlNullCommand();
        }

        // First throws if RulesList is empty. BuildControl adds exactly one rule, so the list is
        // non-empty after loading.
        var validationRule = validateItemData.RulesList.First();
        var dataValidationRule = BuildAtlDataValidationRule(validationRule);

        return BuildDataQualityRuleField(dataValidationRule, validationRule.FieldName);
    }

    public override void BuildControl(AtlCommandInfo commandInfo)
    {
        if (commandInfo.Command is not AtlDataQualityRule validateCommand)
        {
            return;
        }

        var validateItemData = BuildValidateItemDate(commandInfo, validateCommand);

        var dataRule = validateCommand.ValidationRule;
        var fieldName = ExtractFieldNameFromCommand(validateItemData, validateCommand);
        var validationRule = BuildValidationRule(dataRule, fieldName);
        validateItemData.RulesList.Add(validationRule);
        ItemData = validateItemData;
    }

    private static AtlDataQualityRule BuildDataQualityRuleField(AtlDataValidationRule atlDataValidationRule,
        string fieldName)
    {
        AtlDataQualityRule atlValidateRuleCommand;
        if (string.IsNullOrEmpty(fieldName))
        {
            atlValidateRuleCommand = new AtlDataQualityRule { ValidationRule = atlDataValidationRule };
        }
        else
        {
            atlValidateRuleCommand = new AtlDataQualityRuleField
            {
                ValidationRule = atlDataValidationRule,
                RuleField = new AtlColumn(fieldName.Split('.').Last())
            };
        }
        return atlValidateRuleCommand;
    }

    private static AtlDataValidationRule BuildAtlDataValidationRule(ValidationRule validationRule)
    {
        var description = validationRule.Description;
        var errorMessage = validationRule.ErrorMessage;
        var atlDataValidationRule = new AtlDataValidationRule
        {
            Description = string.IsNullOrEmpty(validationRule.Description) ? null : new AeConstant(description, description, false),
            IsWarning = validationRule.IsWarning,
            ErrorMessage = string.IsNullOrEmpty(validationRule.ErrorMessage) ? null : new AeConstant(errorMessage, errorMessage, false),
            RuleExpression = new AtlExpression(new AeIdentifier(validationRule.ExpressionText))
            {
                Expression = new AeIdentifier(validationRule.ExpressionText)
            }
        };
        return atlDataValidationRule;
    }

    private static DataflowItemDataRules BuildValidateItemDate(AtlCommandInfo commandInfo, AtlDataQualityRule validateCommand)
    {
        // The rule set is named after the command, and its layout comes from the command's
        // metadata.
        var validateItemData = new DataflowItemDataRules() { Layout = new RecordLayout(commandInfo.Meta), Name = validateCommand.CommandName };
        return validateItemData;
    }

    private static ValidationRule BuildValidationRule(AtlDataValidationRule dataRule, string fieldName)
    {
        return new ValidationRule()
        {
            Description = dataRule?.Description?.GetLiteralStringWithoutQuotes() ?? string.Empty,
            IsWarning = dataRule?.IsWarning ?? false,
            ErrorMessage = dataRule?.ErrorMessage?.GetLiteralStringWithoutQuotes() ?? string.Empty,
            ExpressionText = dataRule?.RuleExpression?.GetExpressionText() ?? string.Empty,
            IsActive = true,
            FieldName = fieldName
        };
    }

    private static string ExtractFieldNameFromCommand(IFlowItemData itemData, AtlDataQualityRule validationCommand)
    {
        // A plain AtlDataQualityRule gives null here. Null, empty and whitespace-only names all
        // map to an empty string.
        var fieldName = (validationCommand as AtlDataQualityRuleField)?.RuleField.Name.Token;

        if (string.IsNullOrEmpty(fieldName) || string.IsNullOrWhiteSpace(fieldName))
        {
            return string.Empty;
        }
        return fieldName;
    }

    public override bool isPanelValid()
    {
        // Ending the edit commits pending grid input before the rule expression is checked.
        DataPrepValidateControl.EndEdit();

        return DataPrepValidateControl.ValidateRuleConditionExpression();
    }

    public override void OnCancelChanges()
    {
        // Cancelling also ends any pending edit, so the editor is not left mid-edit.
        DataPrepValidateControl.EndEdit();
    }
}
