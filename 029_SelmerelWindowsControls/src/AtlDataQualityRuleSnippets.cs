/*
 * Groups the data-quality rule snippets under a base that only sets the group's menu text. One
 * subclass validates whole records with a placeholder rule expression; the other also binds the
 * rule to a default column.
 */
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.WindowsControls
{
    /// <summary>
    /// Sets no command; because it has two subclasses, the snippet provider turns this type into a
    /// folder named by its menu text.
    /// </summary>
    public class AtlDataQualityRuleBaseSnippet : AtlTransformationSnippet
    {
        public AtlDataQualityRuleBaseSnippet()
        {
            SnippetName = Localizable.Commands.AtlDataQualityRule;
        }
    }

    public class AtlDataQualityRuleSnippet : AtlDataQualityRuleBaseSnippet
    {
        public AtlDataQualityRuleSnippet()
        {
            SnippetName = Localizable.Commands.AtlDataQualityRuleRecord;
            SnippetCommand = new AtlDataQualityRule
            {
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = AddExpression(Localizable.Strings.Expression),
                }
            };
        }
    }

    /// <summary>
    /// The initializer order sets the declaration order: the column placeholder is recorded before
    /// the expression placeholder.
    /// </summary>
    public class AtlDataQualityRuleFieldSnippet : AtlDataQualityRuleBaseSnippet
    {
        public AtlDataQualityRuleFieldSnippet()
        {
            SnippetName = Localizable.Commands.AtlDataQualityRuleColumn;
            SnippetCommand = new AtlDataQualityRuleField()
            {
                RuleField = AddColumn(),
                ValidationRule = new AtlDataValidationRule
                {
                    RuleExpression = AddExpression(Localizable.Strings.Expression),
                }
            };
        }
    }
}
