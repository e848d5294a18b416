using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using Selmerel.Core;

namespace Selmerel.Tests.Core;

/// <summary>
/// An AObject read back from JSON, where ADataRowJsonConverter reads every value as a string.
/// </summary>
[TestClass]
public class AObjectJsonTests
{
    [TestMethod]
    public void ARowReadBackFromJsonGetsTheTypeOfItsColumn()
    {
        var type = new AType("Databases");
        type.AddColumn("dbid", DataType.Integer);
        var obj = new AObject("Databases");
        obj.Types.Add(type);
        obj.AddRow(type, 19);

        var converter = new ADataRowJsonConverter();
        var json = JsonConvert.SerializeObject(obj, converter);
        var read = JsonConvert.DeserializeObject<AObject>(json, converter);

        Assert.AreEqual(obj.rows[0].values["dbid"].value, read.rows[0].values["dbid"].value);
    }
}
