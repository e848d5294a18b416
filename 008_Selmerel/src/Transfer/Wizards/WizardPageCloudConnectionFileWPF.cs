/*
 * Declares the wizard page for a cloud connection file; it only names
 * CloudConnectionFileControlWPF as its editor and inherits every navigation check.
 */
using System;
using Selmerel.BaseControls;
using Selmerel.Controls.DataTransfer;
using Selmerel.Core;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "DatabaseConnectionPage", Title = "Cloud Connection", Tooltip = "")]
    public class WizardPageCloudConnectionFileWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(CloudConnectionFileControlWPF);
    }
}
