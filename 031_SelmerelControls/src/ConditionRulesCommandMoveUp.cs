/*
 * Command bound directly to one rule editor that moves the current rule up. The editor passes
 * itself in when it creates its command array, so this command needs no grid context.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class ConditionRulesCommandMoveUp : ConditionRulesCommandBase
{
    public ConditionRulesCommandMoveUp(ConditionControlBaseWPF ruleEditor)
    {
        RuleEditor = ruleEditor;
        Descriptor = Commands.ConditionRulesCommandMoveUp;
        var toolbarImage = GetImage(Images.UpArrow16);
        object menuImage = toolbarImage;

        ToolbarImage = toolbarImage;
        MenuImage = menuImage;
    }

    /// <summary>
    /// Enabled whenever some rule is selected. It is not turned off when the selected rule is
    /// already first.
    /// </summary>
    public override bool Enabled => RuleEditor.CurrentRule is not null;

    public override ConditionControlBaseWPF RuleEditor { get; }

    protected override void Perform()
    {
        // The base MoveRuleUp is empty, so the derived editor decides how the rule moves.
        RuleEditor.MoveRuleUp();
    }
}
