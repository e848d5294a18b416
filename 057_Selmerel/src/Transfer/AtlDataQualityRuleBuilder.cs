/*
 * Adds a data-quality-rule action holding one validation rule built from the command. A
 * field-level rule records its field's name.
 */
using Selmerel.Parsers.Atl;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

internal class AtlDataQualityRuleBuilder : AtlCommandFlowBuilder
{
    public AtlDataQualityRuleBuilder(AtlCommand command) : base(command)
    {
    }

    protected override FlowDocumentItemAction OnBuild(AtlFlowBuilderContext context)
    {
        var inputCommand = (AtlDataQualityRule) Command;
        var action = context.AddActionWithSameLayout(
            inputCommand,
            Constants.AtlFunctions.DataQualityRule,
            context.GetUniqueActionNameFromActionNameProvider(typeof(AtlDataQualityRule)));

        // An empty field name marks a rule not tied to one column.
        var fieldName = string.Empty;
        if (inputCommand is AtlDataQualityRuleField ruleForField)
        {
            fieldName = ruleForField.RuleField.Name.Token;
        }

        var rules = (DataflowItemDataRules) action.ItemData;
        var validationRule = CreateRule(inputCommand.ValidationRule, fieldName);
        rules.RulesList.Add(validationRule);

        return action;
    }

    /// <summary>
    /// The rule is always created active. A missing description or error message becomes null. The
    /// warning flag and expression text come from the parsed rule.
    /// </summary>
    private static ValidationRule CreateRule(AtlDataValidationRule rule, string fieldName)
    {
        var validationRule = new ValidationRule
        {
            Description = rule.Description?.Value?.ToString(),
            ErrorMessage = rule.ErrorMessage?.Value?.ToString(),
            ExpressionText = rule.RuleExpression.Expression.ToString(),
            IsActive = true,
            IsWarning = rule.IsWarning,
            FieldName = fieldName
        };
        return validationRule;
    }
}
