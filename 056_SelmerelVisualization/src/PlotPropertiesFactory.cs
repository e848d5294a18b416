/*
 * Maps a plot type to a new properties object for five types: scatter, histogram, line, pie and
 * box.
 */
namespace Selmerel.Visualization
{
    public static class PlotPropertiesFactory
    {
        public static PlotPropertiesBase GetPlotProperties(PlotType plotType)
        {
            PlotPropertiesBase properties;

            switch (plotType)
            {
                case PlotType.Scatter:
                    properties = new ScatterProperties();
                    break;
                case PlotType.Histogram:
                    properties = new HistogramProperties();
                    break;
                case PlotType.Line:
                    properties = new LineProperties();
                    break;
                case PlotType.Pie:
                    properties = new PieProperties();
                    break;
                case PlotType.Box:
                    properties = new BoxProperties();
                    break;
                // Every other plot type, including Radar, Tree and the others that have their own
                // properties class, falls back to a new LineProperties rather than failing.
                default:
                    properties = new LineProperties();
                    break;
            }

            return properties;
        }
    }
}
