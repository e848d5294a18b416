/*
 * Declares a wizard page titled Context Information Properties that hosts
 * SequenceGeneratorControlWPF and inherits all navigation behaviour.
 */
using System;

using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "Context Information Properties", Tooltip = "Context Information Properties")]
    public class WizardPageSequenceGeneratorWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(SequenceGeneratorControlWPF);
    }
}
