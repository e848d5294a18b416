/*
 * Resolves the rule editor through the FlowConditionRulesGridWPF assigned as ContextControl, by
 * reading that grid's RulesControl.
 */
namespace Selmerel.Controls;

public abstract class ConditionRulesEditorCommandBase : ConditionRulesCommandBase
{
    public override ConditionControlBaseWPF RuleEditor => (ContextControl as FlowConditionRulesGridWPF).RulesControl;
}
