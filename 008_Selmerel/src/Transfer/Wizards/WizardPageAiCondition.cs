/*
 * Wizard page for an AI condition node. It reuses the Python code page and adds checks before the
 * user may advance. When the item data holds conditions, an empty list, a repeated name or a blank
 * name each stops the page with a message box. Otherwise the Python page's own check decides, and
 * safe mode skips every check.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Transfer.AiAgent;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "AI Condition", Tooltip = "AI Condition")]
public class WizardPageAiCondition : WizardPagePythonCode
{
    protected override Type EditorControlType => typeof(EditorControlAiConditionWPF);

    public override bool CanMoveNext
    {
        get
        {
            if (DesignerContext is { IsSafeMode: true })
                return true;

            // Item data of any other type skips these checks and goes straight to the base check.
            if (ItemData is AiFlowItemDataCondition switchNode)
            {
                if (switchNode.Conditions.Count <= 0)
                {
                    InfoBoxWPF.Show(Messages.PleaseAddAtleastOneConditionToContinue.Text);
                    return false;
                }

                // Only conditions of the expression type are inspected. Duplicates are checked
                // before blanks, so two unnamed conditions are reported as a duplicate name.
                var existingNames = new System.Collections.Generic.List<string>();
                foreach (var condition in switchNode.Conditions.OfType<AiConditionExpression>())
                {
                    if (existingNames.Contains(condition.Name))
                    {
                        InfoBoxWPF.Show(String.Format(Messages.MoreThanOneConditionExistsWithTheNameP0.Text, condition.Name));
                        return false;
                    }

                    existingNames.Add(condition.Name);
                }

                foreach (var condition in switchNode.Conditions.OfType<AiConditionExpression>())
                {
                    if (string.IsNullOrWhiteSpace(condition.Name))
                    {
                        InfoBoxWPF.Show(Messages.ConditionNameShouldNotBeEmpty.Text);
                        return false;
                    }
                }
            }
            
            return base.CanMoveNext;
        }
    }
}
