/*
 * Maps a plot type to preset plot properties that chart request data: average response time
 * against RequestTime for lines, frequency by Status for pies, and a unique count of RequestTime
 * for bars.
 */
using Selmerel.Visualization;

namespace Selmerel.DataTransfer;

public class PlotPropertiesProvider
{
    private readonly PlotType PlotType;

    public PlotPropertiesProvider(PlotType plotType)
    {
        PlotType = plotType;
    }

    /// <summary>
    /// A new properties object is built on each call, so a caller may change the one it gets
    /// without affecting later calls.
    /// </summary>
    public PlotPropertiesBase GetPlotProperties()
    {
        switch (PlotType)
        {
            case PlotType.Line:
            {
                var plotProperties = new LineProperties()
                {
                    YAxisLabel = "Average Response Time (ms)", XAxisLabel = " ", XAxisFieldName = "RequestTime",
                    Title = "Average Response Duration over time"
                };
                return plotProperties;
            }

            case PlotType.Pie:
            {
                var plotProperties = new PieProperties()
                {
                    AggregateType = AggregateType.Frequency, DataFieldName = "Status", PieType = PieType.Pie,
                    Title = "Requests by Response Status"
                };
                return plotProperties;
            }

            case PlotType.Bar:
            {
                var plotProperties = new BarProperties()
                {
                    YAxisLabel = "Number of Requests", XAxisLabel = " ", AggregateType = AggregateType.CountUnique,
                    DataFieldName = "RequestTime", DataType = MappedDataType.Continuous, Title = "Requests over time"
                };
                return plotProperties;
            }

            // Any other type, such as Scatter, gets a bare PlotPropertiesBase with no labels,
            // title or field names set here.
            default:
            {
                return new PlotPropertiesBase();
            }
        }
    }
}
