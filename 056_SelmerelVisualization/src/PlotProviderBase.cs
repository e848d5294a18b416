/*
 * Holds plot properties, either built from a PlotType through PlotPropertiesFactory or taken as
 * given.
 */
namespace Selmerel.Visualization;

public class PlotProviderBase
{
    public PlotPropertiesBase plotPropertiesBase;

    public PlotProviderBase(PlotType plottype)
    {
        plotPropertiesBase = PlotPropertiesFactory.GetPlotProperties(plottype);
    }

    public PlotProviderBase(PlotPropertiesBase plot)
    {
        plotPropertiesBase = plot;
    }
}
