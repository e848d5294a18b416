/*
 * Wizard page that hosts the HTML table properties editor. Navigation follows the base flow page
 * without extra checks.
 */
using System;
using System.Windows.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Contained_Controls.Monitoring;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.BaseControls;
using Selmerel.Transfer;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "", Title = "Table Properties", Tooltip = "Table Properties")]
    public class WizardPageHtmlTablePropertiesWPF : WizardPageFlowBaseWPF
    {

        protected override Type EditorControlType => typeof(TablePropertiesControlWPF);

    }
}
