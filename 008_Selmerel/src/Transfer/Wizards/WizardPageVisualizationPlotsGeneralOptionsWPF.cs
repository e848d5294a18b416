/*
 * Additional options page for visualization plots, hosted in a
 * PageVisualizationPlotsGeneralOptionsWPF. When plot saving is selected, it refuses to move
 * forward until a save path is given.
 */
using Selmerel.BaseControls;
using Selmerel.Controls;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using Selmerel.Visualization;
using System;
using System.Windows;
using Selmerel.UserInterface.Interfaces.CommandLinks;
using Selmerel.WindowsControls;

namespace Selmerel.Transfer.Wizards
{
    [PageProperties(ImageName = "TreeLayoutPage",
            Title = "Additional Options",
            Tooltip = "Additional Options")]
    public class WizardPageVisualizationPlotsGeneralOptionsWPF : WizardPageFlowBaseWPF
    {
        protected override Type EditorControlType => typeof(PageVisualizationPlotsGeneralOptionsWPF);

        public override bool CanMoveNext
        {
            get
            {
                // ItemData must implement ISupportsVisualization, or the cast throws. With saving
                // off, no path is checked. With saving on, a null SavePlotPath, or one whose
                // UncPath is null, empty or whitespace, shows the must-be-provided error and
                // refuses the move before the base check runs.
                var itemData = (ISupportsVisualization)ItemData;
                if (itemData.SavePlotCheckBox)
                {
                    if (itemData.SavePlotPath == null)
                    {
                        InfoBoxWPF.ShowError(Localizable.Messages.FilePathMustBeProvided.Text);
                        return false;
                    }
                    else if (string.IsNullOrWhiteSpace(itemData.SavePlotPath.UncPath))
                    {
                        InfoBoxWPF.ShowError(Localizable.Messages.FilePathMustBeProvided.Text);
                        return false;
                    }
                }

                return base.CanMoveNext;
            }
        }
    }
}
