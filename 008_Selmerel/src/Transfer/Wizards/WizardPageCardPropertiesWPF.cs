/*
 * Wizard page that shows the card properties editor for a dataflow item. It adds no checks of its
 * own beyond the base flow page.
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
    [PageProperties(ImageName = "Card", Title = "Card Properties", Tooltip = "Card Properties")]
    public class WizardPageCardPropertiesWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(CardPropertiesControlWPF);

    }
}
