/*
 * Wizard page that hosts the editor for applying query parameters. Navigation rules come unchanged
 * from the base flow page.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Apply Query Parameters", Tooltip = "Apply Query Parameters")]
    public class WizardPageApplyQueryParamsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(ApplyQueryParamsControlWPF);
    }
}
