/*
 * Variant of HeatMapProperties that only changes the title and plot type, keeping its values,
 * bounds and flags.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class HeatMapWithSliderProperties : HeatMapProperties
    {
        public HeatMapWithSliderProperties()
        {
            Title = "Heat Map with Slider";
            plotType = PlotType.HeatMapWithSlider;
        }
    }
}
