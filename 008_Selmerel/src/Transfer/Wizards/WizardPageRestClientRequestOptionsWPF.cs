/*
 * Declares the wizard page for REST request options, with RestClientRequestOptionsControlWPF as
 * its editor and every navigation rule taken from WizardPageFlowBaseWPF.
 */
using System;
using System.Windows;
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.DataTransfer.REST;
using static Selmerel.Localization.Localizable;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Request Options", Tooltip = "Advanced Request Options")]
    public class WizardPageRestClientRequestOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(RestClientRequestOptionsControlWPF);
    }
}
