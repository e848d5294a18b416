/*
 * Returns default plot settings for the plot type given at construction. Line, Pie and Bar get
 * preset titles, axis labels and field names. Any other type gets a plain PlotPropertiesBase. Each
 * call creates a new object.
 */
using Selmerel.Visualization;

namespace Selmerel.Transfer
{
    public class PlotPropertiesProvider
    {
        private readonly PlotType PlotType;
        public PlotPropertiesProvider(PlotType plotType)=>PlotType = plotType;
        public PlotPropertiesBase GetPlotProperties()
        {
            PlotPropertiesBase plotProperties;
            switch (PlotType)
            {
                case PlotType.Line:
                    // X values come from RequestTime, and the y label names the average response
                    // time in milliseconds.
                    plotProperties = new LineProperties()
                    {
                        YAxisLabel = "Average Response Time (ms)", 
                        XAxisLabel = " ", 
                        XAxisFieldName = "RequestTime",
                        Title = "Average Response Duration over time"
                    };
                    break;
                case PlotType.Pie:
                    // Slices are built from Status with frequency aggregation.
                    plotProperties = new PieProperties()
                    {
                        AggregateType = AggregateType.Frequency,
                        DataFieldName = "Status",
                        PieType = PieType.Pie,
                        Title = "Requests by Response Status",
                    };
                    break;
                case PlotType.Bar:
                    // Bars group RequestTime as time data, and the y axis is labelled as a request
                    // count.
                    plotProperties = new BarProperties()
                    {
                        YAxisLabel = "Number of Requests", 
                        XAxisLabel = " ",
                        AggregateType = AggregateType.Time,
                        DataFieldName = "RequestTime",
                        DataType = MappedDataType.Time,
                        Title = "Requests over time",
                    };
                    break;
                default:
                    plotProperties = new PlotPropertiesBase();
                    break;
            }
            return plotProperties;
        }
    }
}
