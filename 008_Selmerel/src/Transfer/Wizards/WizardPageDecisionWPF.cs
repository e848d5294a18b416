/*
 * Declares the wizard page for decision properties, with DecisionControlWPF as its editor and the
 * inherited navigation checks.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Decision Properties", Tooltip = "Decision Properties")]
    public class WizardPageDecisionWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(DecisionControlWPF);
    }
}
