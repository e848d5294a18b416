using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core.CommonAIModels;
using Selmerel.Transfer;
using Selmerel.TransferControls.TextReport.AutoLayoutAI.TokenFinders;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The token finder that auto layout uses to place a field's value in the report lines.
/// </summary>
[TestClass]
public class AutoLayoutTokenFinderWithoutPositionsTests
{
    [TestMethod]
    public void AValueFoundWholeOnALineIsNotAlsoJoinedToTheNextLine()
    {
        var lines = new[]
        {
            new ReportLine { LineIndex = 0, Text = "Total  100" },
            new ReportLine { LineIndex = 1, Text = "Total  200" },
        };

        var found = new AutoLayoutTokenFinderWithoutPositions()
            .FindFields(new AutoLayoutFieldModel { Name = "Label", Value = "Total" }, lines, 0);

        Assert.AreEqual(1, found.Count);
        Assert.AreEqual((0, 0, 1, 5), (found[0].Position.LineIndex, found[0].Position.ColumnIndex, found[0].LineCount, found[0].Length));
    }
}
