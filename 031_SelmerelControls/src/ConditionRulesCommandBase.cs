/*
 * Common setup for condition-rule commands: all of them share the "ConditionRules" category, and
 * each gets a default icon that subclasses replace with their own.
 */
using Selmerel.IDE;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Controls;

public abstract class ConditionRulesCommandBase : CommandBaseWPF
{
    public ConditionRulesCommandBase()
    {
        Category = "ConditionRules";
        // Uses the runtime type name, so each subclass is named after itself, for example
        // "ConditionRulesCommandMoveUp".
        Name = GetType().Name;
        var toolbarImage = GetImage(Images.TransferNew16);
        object menuImage = toolbarImage;

        ToolbarImage = toolbarImage;
        MenuImage = menuImage;
    }

    public abstract ConditionControlBaseWPF RuleEditor { get; }
}
