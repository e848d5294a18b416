/*
 * Toolbar control that builds a data quality rule command whose validation rule is the expression
 * true. When a grid column is selected, it builds the field variant bound to the first node
 * instead.
 */
using System.Linq;
using Selmerel.Localization;
using Selmerel.Parsers.Atl;
using Selmerel.RulesEngine;

namespace Selmerel.TransferFlowUI.Atl.Toolbar.AtlWizardCommands;

public class AtlValidateDatasetAtlCommandControl : AtlCommandControlBase
{
    public AtlValidateDatasetAtlCommandControl()
    {
        Descriptor = Localizable.Commands.AtlDataQualityRule;
        var img = GetImage(Localizable.Images.Validate36x36);
        ToolbarImage = img;
        MenuImage = img;
    }

    protected override AtlCommand Command
    {
        get
        {
            AtlDataQualityRule newCmd = new AtlDataQualityRule();
            if (IsAnyGridColumnSelected)
            {
                newCmd = new AtlDataQualityRuleField
                {
                    RuleField = Nodes.FirstOrDefault(),
                };
            }

            // The rule is assigned after the branch so that the plain rule and the field rule both
            // get the same expression.
            newCmd.ValidationRule = new AtlDataValidationRule() { RuleExpression = new AtlExpression(new AeIdentifier("true")) };
            return newCmd;
        }
    }
}
