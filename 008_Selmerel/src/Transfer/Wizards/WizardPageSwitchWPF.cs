/*
 * Wizard page that hosts the switch map editor. All navigation rules come from the base flow page.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Properties16", Title = "Switch Map Properties", Tooltip = "Switch Map Properties")]
    public class WizardPageSwitchWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SwitchControlWPF);

    }
}
