/*
 * Command bound directly to one rule editor that moves the current rule down. It is built by the
 * editor itself, not by the toolbar builder, because it needs the editor as a constructor
 * argument.
 */
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public class ConditionRulesCommandMoveDown : ConditionRulesCommandBase
{
    public ConditionRulesCommandMoveDown(ConditionControlBaseWPF ruleEditor)
    {
        RuleEditor = ruleEditor;
        Descriptor = Commands.ConditionRulesCommandMoveDown;
        var toolbarImage = GetImage(Images.DownArrow16);
        object menuImage = toolbarImage;

        ToolbarImage = toolbarImage;
        MenuImage = menuImage;
    }

    /// <summary>
    /// Enabled whenever some rule is selected. It is not turned off when the selected rule is
    /// already last.
    /// </summary>
    public override bool Enabled => RuleEditor.CurrentRule is not null;

    public override ConditionControlBaseWPF RuleEditor { get; }

    protected override void Perform()
    {
        // The base MoveRuleDown is empty, so the derived editor decides how the rule moves.
        RuleEditor.MoveRuleDown();
    }
}
