/*
 * Spike plot settings that reuse the histogram settings but report no mapped data type support.
 */
using Selmerel.Localization;
namespace Selmerel.Visualization
{
    public class SpikeProperties : HistogramProperties
    {
        public SpikeProperties()
        {
            Title = "Spike";
            plotType = PlotType.Spike;
        }

        public override bool SupportsMappedDataType => false;
    }
}
