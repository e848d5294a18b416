/*
 * Workbench histogram control that reports the FrequencyPolygon plot type and reuses the histogram
 * settings and workbench layout members.
 */
using Selmerel.Visualization;

namespace Selmerel.TransferControls
{
    public class WorkbenchFrequencyPolygonPropertiesControl : WorkbenchHistogramPropertiesControl
    {
        public WorkbenchFrequencyPolygonPropertiesControl()
        {
            InitializeComponent();
        }

        public override PlotType PlotType => PlotType.FrequencyPolygon;
    }
}
