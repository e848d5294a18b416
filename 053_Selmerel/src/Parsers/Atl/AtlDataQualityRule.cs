/*
 * Defines a validation command holding one rule whose expression must evaluate to Boolean. Accept
 * visits the rule before reporting itself to the visitor. OnGenerateCode writes a VALIDATE
 * statement with the expression, severity and optional message and description. ToString writes a
 * short sentence. Both methods test whether the instance is really the AtlDataQualityRuleField
 * subclass and, if so, add that subclass's column name, so the subclass needs no code-generation
 * overrides of its own.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.RulesEngine;

namespace Selmerel.Parsers.Atl;

public class AtlDataQualityRule : AtlCommand, ISupportsDestinationDataset
{
	public AtlDataValidationRule ValidationRule;
	public override string CommandName => Localization.Localizable.Commands.AtlDataQualityRule.MenuItemText;

	public AeIdentifier DestinationDataset { get; set; }

	public override void Accept(AtlVisitor visitor)
	{
		ValidationRule?.Accept(visitor);
		visitor.DataQualityRule(this);
	}
	
	protected override void OnVerify(AtlScript script, AtlCommandInfo previousCommand)
	{
		// Unlike Accept, this dereferences ValidationRule directly, so a rule must be assigned
		// before verification.
		script.VerifyExprTypeCompareToGivenDataType(this, DataType.Boolean, ValidationRule.RuleExpression, previousCommand);
	}
	
	protected override void OnGenerateCode(StringBuilder builder)
	{
		void AddValidationRuleString(AtlDataValidationRule rule)
		{
			builder.Append($"\n\tAS {rule.RuleExpression?.RawExpressionText}");
			builder.Append("\n\tSEVERITY");
			// Severity is binary: IsWarning false always writes ERROR.
			builder.Append(rule.IsWarning ? " WARNING" : " ERROR");
			// Message and description clauses appear only when their constants are set; the
			// expression clause is always written, even if empty.
			if (rule.ErrorMessage != null)
			{
				builder.Append($"\n\tMESSAGE {rule.ErrorMessage.GetLiteralStringWithQuotes()}");
			}
			if (rule.Description != null)
			{
				builder.Append($"\n\tDESCRIPTION {rule.Description.GetLiteralStringWithQuotes()}");
			}
		}
		
		builder.Append("VALIDATE");
		
		// The subclass check decides whether a COLUMN clause is written; a plain rule applies to
		// the row as a whole.
		var ruleField = this as AtlDataQualityRuleField;
		if (ruleField != null)
		{
			builder.Append($"\n\tCOLUMN [{ruleField.RuleField.Name.Token}]");
		}

		AddValidationRuleString(ValidationRule);
		AppendOptionalDestinationDataset(builder, DestinationDataset);
		builder.Append(";\n");
	}
	
	public override string ToString()
	{
		var builder = new StringBuilder();

		builder.Append("VALIDATE".ToTitleCase());
		
		var ruleField = this as AtlDataQualityRuleField;
		if (ruleField != null)
		{
			var fieldName = ruleField.RuleField.Name.Token.SurroundWithSquareBrackets();
			builder.Append($" {fieldName}");
		}

		AddValidationRuleDescription(ValidationRule);
		
		return builder.ToString();

		void AddValidationRuleDescription(AtlDataValidationRule rule)
		{
            // The severity word is lowercased so it reads as part of the sentence.
            var severity = rule.IsWarning ? "WARNING".ToLower() : 
				"ERROR".ToLower();
            builder.Append($" {"AS".ToLower()} " + $"{severity} using expression" +
                $" {rule.RuleExpression?.RawExpressionText.SurroundWithDoubleQuotes()}");
		}
	}	
}
