/*
 * Declares the wizard page for EDI acknowledgement properties, with EdiAckControlWPF as its editor
 * and every navigation rule taken from the flow base page.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer.Wizards.Workflow_Controls;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage", Title = "EDI Acknowledgement Properties", Tooltip = "EDI Acknowledgement Properties")]
    public class WizardPageEdiAckWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(EdiAckControlWPF);
    }
}
