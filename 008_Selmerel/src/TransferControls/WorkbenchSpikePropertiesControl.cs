/*
 * Workbench histogram control that reports the Spike plot type while reusing the histogram
 * settings.
 */
using Selmerel.Visualization;

namespace Selmerel.TransferControls
{
    public class WorkbenchSpikePropertiesControl : WorkbenchHistogramPropertiesControl
    {
        public WorkbenchSpikePropertiesControl()
        {
            InitializeComponent();
        }

        public override PlotType PlotType => PlotType.Spike;
    }
}
