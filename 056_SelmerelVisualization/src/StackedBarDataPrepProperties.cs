/*
 * Reuses the bar settings for the stacked bar data-prep plot type, with its own plot type and
 * legends switched on.
 */
using System;

namespace Selmerel.Visualization
{
    [Serializable]
    public class StackedBarDataPrepProperties : BarProperties
    {
        public StackedBarDataPrepProperties()
        {
            Title = "StackedBar";
            plotType = PlotType.StackedBarDataPrep;
        }

        public override bool SupportsLegends => true;
    }
}
