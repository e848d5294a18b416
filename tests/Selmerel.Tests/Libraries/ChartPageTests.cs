using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Transfer;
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
}
