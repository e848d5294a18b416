using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

[TestClass]
public class PBIconnectionInfoTests
{
    /// <summary>
    /// A JSON array of two objects with two fields each gives two rows with both values set.
    /// </summary>
    [TestMethod]
    public void JsonArrayFillsEveryColumnOfEveryRow()
    {
        var table = PBIconnectionInfo.JsonStringToDataTable("[{\"id\":\"1\",\"name\":\"x\"},{\"id\":\"2\",\"name\":\"y\"}]");

        Assert.AreEqual(2, table.Rows.Count);
        Assert.AreEqual("1", table.Rows[0]["id"]);
        Assert.AreEqual("x", table.Rows[0]["name"]);
        Assert.AreEqual("2", table.Rows[1]["id"]);
        Assert.AreEqual("y", table.Rows[1]["name"]);
    }
}
