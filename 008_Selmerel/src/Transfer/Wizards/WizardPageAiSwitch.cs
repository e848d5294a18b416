/*
 * Wizard page for an AI switch node that checks the switch names before the user may advance. At
 * least one must exist, none may repeat and none may be blank, and each failure is shown in a
 * message box. Safe mode skips these checks, and other item data types go straight to the flow
 * base page's check.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer.AiAgent;
using Selmerel.Localization;
using static Selmerel.Localization.Localizable;
using Selmerel.WindowsControls;
using System.Linq;

namespace Selmerel.Transfer.Wizards;

[PageProperties(ImageName = "MapPage", Title = "Python Editor", Tooltip = "Python Editor")]
public class WizardPageAiSwitch : WizardPageFlowBaseWPF
{
    protected override Type EditorControlType => typeof(EditorControlAiSwitchWPF);

    public override bool CanMoveNext
    {
        get
        {
            if (DesignerContext is { IsSafeMode: true })
                return true;

            if (ItemData is AiFlowItemDataAiSwitch switchNode)
            {
                if (switchNode.Switches.Count <= 0)
                {
                    InfoBoxWPF.Show(Messages.PleaseAddAtleastOneSwitchStatementToContinue.Text);
                    return false;
                }

                // Names are compared exactly with the list's default string equality, so "A" and
                // "a" both pass. Duplicates are caught before blanks, so two empty entries report
                // a duplicate rather than a blank name.
                var existingNames = new System.Collections.Generic.List<string>();
                foreach (var switchName in switchNode.Switches)
                {
                    if (existingNames.Contains(switchName))
                    {
                        InfoBoxWPF.Show(String.Format(Messages.MoreThanOneSwitchStatementExistsWithTheNameP0.Text, switchName));
                        return false;
                    }

                    existingNames.Add(switchName);
                }

                foreach (var switchName in switchNode.Switches)
                {
                    if (string.IsNullOrWhiteSpace(switchName))
                    {
                        InfoBoxWPF.Show(Messages.SwitchNameShouldNotBeEmpty.Text);
                        return false;
                    }
                }
            }

            return base.CanMoveNext;
        }
    }
}
