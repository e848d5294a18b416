/*
 * Holds the settings for a plot shown as a static image. The constructor sets the title and plot
 * type. Each override reports false, turning off legends, axis scaling, inversion, data and zoom
 * scaling, sorting, and both axis label sets.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class ImageFileProperties : PlotPropertiesBase
    {
        public ImageFileProperties()
        {
            Title = "ImageFile";
            plotType = PlotType.ImageFile;
        }

        public override bool SupportsLegends => false;
        public override bool ScaleAxes => false;
        public override bool SupportsInverted => false;
        public override bool SupportsDataZoom => false;
        public override bool SupportsZoomScaling => false;
        public override bool NeedsSorting => false;
        public override bool HasXLabels => false;
        public override bool HasYLabels => false;
    }
}
