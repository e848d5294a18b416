/*
 * Labels wizard page for visualization plots that hosts a VisualizationPlotsLabelControlWPF and
 * inherits navigation and commands from the flow page base.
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
    [PageProperties(ImageName = "TreeLayoutPage",
                    Title = "Labels",
                    Tooltip = "Labels")]
    public class WizardPageVisualizationPlotLabelsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(VisualizationPlotsLabelControlWPF);
    }
}
