/*
 * General options wizard page that only hosts a GeneralOptionsControlWPF as its editor; navigation
 * and commands come from the flow page base.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "Options16",
        Title = "General Options",
        Tooltip = "General Options")]
    public class WizardPageGeneralOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(GeneralOptionsControlWPF);
    }
}
