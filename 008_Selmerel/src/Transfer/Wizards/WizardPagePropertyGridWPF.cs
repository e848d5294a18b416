/*
 * General properties wizard page that hosts a GeneralPropertiesControlWPF as its editor and
 * otherwise behaves as the flow page base.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Options16", 
        Title = "Properties", 
        Tooltip = "General Properties")]
    public class WizardPagePropertyGridWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(GeneralPropertiesControlWPF);
    }
}
