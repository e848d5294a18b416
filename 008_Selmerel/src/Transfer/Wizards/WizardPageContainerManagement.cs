/*
 * Declares the wizard page for container management, with ContainerManagementControlWpf as its
 * editor and all navigation behaviour taken from WizardPageFlowBaseWPF.
 */
using System;


using Selmerel.BaseControls;
using Selmerel.ControlsWPF;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
                    Title = "Container Management",
                    Tooltip = "Container Management")]
    public class WizardPageContainerManagement : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ContainerManagementControlWpf);
    }
}
