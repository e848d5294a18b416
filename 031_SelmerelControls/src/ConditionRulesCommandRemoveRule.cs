/*
 * Toolbar and popup command that removes a rule through the editor found via the grid context. It
 * is offered only when that editor reports that deletion is allowed.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class ConditionRulesCommandRemoveRule : ConditionRulesEditorCommandBase
{
    public ConditionRulesCommandRemoveRule()
    {
        Descriptor = Commands.ConditionRulesCommandRemoveRule;
        var toolbarImage = GetImage(Images.Remove);
        object menuImage = toolbarImage;

        ToolbarImage = toolbarImage;
        MenuImage = menuImage;
    }

    /// <summary>
    /// The property pattern gives false when the editor is null and when CanDeleteRule is false.
    /// </summary>
    public override bool Enabled => RuleEditor is { CanDeleteRule: true };

    public override bool PopupEnabled => Enabled;

    protected override void Perform()
    {
        RuleEditor.RemoveRule();
    }
}
