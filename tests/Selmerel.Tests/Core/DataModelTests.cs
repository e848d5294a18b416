using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataModel;

namespace Selmerel.Tests.Core;

[TestClass]
public class DataModelTests
{
    private string _dir;

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-datamodel-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void ASmallModelGeneratesADdlScriptThatSqliteRuns()
    {
        var customer = new Table { Name = "Customer" };
        customer.AddColumn("Id", DataType.Integer).IsPrimaryKey = true;
        customer.AddColumn("Name", DataType.String, 100, true);
        var meta = new DbMetaObject();
        DbMetaObject.FillObjectFromTable(meta, customer);
        var model = new DbDataModel();
        model.MetaObjects.Add(meta);
        var driver = new SqliteDbProviderDriver();

        var script = new ModelForwardEngineer().GenerateScript(model, driver.Provider, null, null);

        Assert.AreEqual(1, script.Length);
        StringAssert.Contains(script[0], "CREATE TABLE");
        StringAssert.Contains(script[0], "[Name]");
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = Path.Combine(_dir, "model.sqlite") };
        dbInfo.SetDbProvider(driver.Provider);
        using (var connection = dbInfo.CreateAndOpenConnection())
            driver.Provider.ExecuteNonQuery(script[0], connection);
        Assert.IsTrue(driver.Provider.DoesTableExist(dbInfo, new TableInfo { Name = "Customer" }));
    }
}
