/*
 * Toolbar and menu command that asks the rule editor reached through the grid context to add a new
 * rule, shown with the rule icon.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class ConditionRulesCommandAddRule : ConditionRulesEditorCommandBase
{
    public ConditionRulesCommandAddRule()
    {
        Descriptor = Commands.ConditionRulesCommandAddRule;
        var toolbarImage = GetImage(Images.Rule16);
        object menuImage = toolbarImage;

        ToolbarImage = toolbarImage;
        MenuImage = menuImage;
    }

    protected override void Perform()
    {
        // The base AddRule does nothing, so the effect depends on the derived editor's override.
        RuleEditor.AddRule();
    }
}
