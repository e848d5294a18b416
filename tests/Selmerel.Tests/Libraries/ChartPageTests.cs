using System.Globalization;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Visualization;

namespace Selmerel.Tests.Libraries;

[TestClass]
public class ChartPageTests
{
    private string _dir;

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-chart-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void AScatterChartPageIsWrittenForASmallTableAndHoldsItsValues()
    {
        // The calls and their order are those of the dataflow's scatter plot step (ScatterPlotProcessor).
        object[][] table = [[1, 10.5], [2, 20], [3, 15.25]];
        var properties = new ScatterProperties { Title = "Orders by day", XAxisFieldName = "Day", YAxisFieldName = "Amount" };
        var path = Path.Combine(_dir, "Orders.html");
        var writer = new HTMLWriter(path, new StringBuilder());
        writer.Open();
        var provider = new EChartsPlotProvider(properties);
        writer.Write(provider.GetInitialRendererCode(properties));
        writer.Write(provider.StartEmbedData());
        foreach (var row in table)
        {
            writer.Write(provider.GetSingleDataRecord(row));
            properties.DataSetCount++;
        }
        writer.Write(provider.StopEmbedData());
        writer.Write(provider.SetRestofOptions());
        writer.Write(provider.SetClosingRenderCode());
        writer.Close();

        var page = File.ReadAllText(path);
        Assert.AreEqual(writer.HtmlText.ToString(), page);
        StringAssert.Contains(page, "data0 =[[1,10.5],[2,20],[3,15.25],];");
        StringAssert.Contains(page, "Orders by day");
        StringAssert.Contains(page, "Amount");
        StringAssert.EndsWith(page.TrimEnd(), "</html>");
    }

    [TestMethod]
    public void ARadarChartWrittenUnderACommaCultureHoldsItsFractionalValuesWithPoints()
    {
        // The calls are those of the distribution plot step for a radar chart: one row per category, then the end.
        object[][] table = [["North", 1.5, 2.0], ["South", 2.25, 3.0], ["West", 3.0, 1.5]];
        var model = new DataflowItemDataDistributionPlots { PlotProperties = new RadarProperties { CategoryIndex = 0 } };
        var writer = new HTMLWriter(Path.Combine(_dir, "Regions.html"), new StringBuilder());
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            writer.Open();
            var handler = new PlotHandlerRadar();
            foreach (var row in table)
            {
                handler.AssignProperties(row, model, writer);
            }
            handler.EndOfInputCalculation(model, writer);
            writer.Close();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        var text = writer.HtmlText.ToString();
        StringAssert.Contains(text, "name: \"North\"");
        StringAssert.Contains(text, "values:[1.5,2]");
        StringAssert.Contains(text, "values:[2.25,3]");
    }

    [TestMethod]
    public void ARadarChartWithAnAreaWrittenUnderACommaCultureHoldsItsOpacityWithAPoint()
    {
        var properties = new RadarProperties { IncludeArea = true, Opacity = 0.4m };
        properties.Dimensions.Add("North");
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            StringAssert.Contains(new EChartsPlotProvider(properties).SetRestofOptions(), "opacity: 0.4,");
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [TestMethod]
    public void HeatMapDataWrittenUnderACommaCultureHoldsItsFractionalValuesWithPoints()
    {
        var provider = new EChartsPlotProvider(new HeatMapProperties(), "1");
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.AreEqual("[0, 0, 0.25], ", provider.AddHeatMapData(new[,] { { 0.25 } }, 1));
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [TestMethod]
    public void ASeasonalChartOnAYearlyAxisKeepsAYearWithoutDataForJanuaryFirst()
    {
        // Business-day data: 2021 has no record dated January 1, yet it is a year row of its own.
        var properties = new SeasonalPlotProperties();
        var writer = new HTMLWriter(Path.Combine(_dir, "Seasons.html"), new StringBuilder());
        writer.Open();
        var aggregate = new DailyAggregate(new EChartsPlotProvider(properties));
        aggregate.Initialize(TimeFrequency.Daily, writer, TimeFrequency.Yearly);
        foreach (var row in new object[][] { ["2020-12-31", 1.0], ["2021-01-04", 2.0] })
        {
            aggregate.Execute(row, properties, 0, 1);
        }
        aggregate.Release(properties);
        writer.Close();

        CollectionAssert.AreEqual(new[] { "\"2020\"", "\"2021\"" }, properties.Dimensions);
    }

    [TestMethod]
    public void ATreeChartKeepsACategoryThatContainsACommaAsOneNode()
    {
        // The calls are those of the contingency table step: one row per combination, then the end.
        object[][] table = [[1, "Smith, John", "Books", 5.0], [2, "Smith, John", "Music", 3.0], [3, "Lee", "Books", 2.0]];
        var model = new DataflowItemDataContingencyTable();
        foreach (var name in new[] { "Id", "Customer", "Category", "Amount" })
        {
            model.Layout.Fields.Add(new RecordField { Name = name });
        }
        var writer = new HTMLWriter(Path.Combine(_dir, "Customers.html"), new StringBuilder());
        writer.Open();
        var handler = new PlotHandlerTree();
        foreach (var row in table)
        {
            handler.AssignProperties(row, model, writer);
        }
        handler.EndOfInputCalculation(model, writer);
        writer.Close();

        var text = writer.HtmlText.ToString();
        StringAssert.Contains(text, "{\"name\": \"Smith, John\",\"value\": 8,");
        StringAssert.Contains(text, "{\"name\": \"Lee\",\"value\": 2,");
    }
}
