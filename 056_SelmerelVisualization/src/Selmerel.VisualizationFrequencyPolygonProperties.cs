/*
 * Frequency polygon settings; reuses every histogram setting and binning calculation, changing
 * only the title and plot type.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class FrequencyPolygonProperties : HistogramProperties
    {
        public FrequencyPolygonProperties()
        {
            Title = "FrequencyPolygon";
            plotType = PlotType.FrequencyPolygon;
        }
    }
}
