/*
 * Holds settings shared by the pie plots. It turns off data zoom, zoom scaling, inversion and both
 * axis label sets, and turns legends on. ShowPlotLabels mirrors ShowLabels for
 * ISupportsPlotLabels.
 */
using System;
using System.Xml.Serialization;

namespace Selmerel.Visualization
{
    [Serializable]
    public class PiePropertiesBase : PlotPropertiesBase, ISupportsPlotLabels
    {
        public bool ShowLabels { get; set; }

        public override bool SupportsDataZoom => false;
        public override bool SupportsZoomScaling => false;
        public override bool SupportsInverted => false;
        public override bool HasXLabels => false;
        public override bool HasYLabels => false;

        public override bool SupportsLegends => true;
        public bool ShowPlotLabels => ShowLabels;
    }
}
