/*
 * Properties wizard page for time series transformations that hosts a
 * TimeSeriesTransformationEditorControlWPF and otherwise inherits behavior from the flow page
 * base.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Controls.DataTransfer.Wizards.Flow_Wizards.Wizard_Pages.Analytics;
using Selmerel.Core;
using Selmerel.Transfer;
using System;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
            Title = "Properties",
            Tooltip = "Properties")]
    public class WizardPageTimeSeriesTransformationPropertiesWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(TimeSeriesTransformationEditorControlWPF);
    }
}
