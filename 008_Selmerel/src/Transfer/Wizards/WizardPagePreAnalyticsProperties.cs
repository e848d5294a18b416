/*
 * Properties wizard page for pre-analytics items. It declares only page metadata and inherits
 * editor and navigation behavior from the flow page base.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Transfer;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "MapPage",
        Title = "Properties",
        Tooltip = "Properties")]
    public class WizardPagePreAnalyticsProperties : WizardPageFlowBaseWPF
    {
    }
}
