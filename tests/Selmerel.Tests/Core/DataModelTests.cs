using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataModel;
using Selmerel.RulesEngine;
using Selmerel.Transfer;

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

    private static DbDataModel ModelOf(params (string Parent, string Child)[] links)
    {
        var model = new DbDataModel();
        foreach (var name in links.SelectMany(link => new[] { link.Parent, link.Child }).Distinct())
        {
            var table = new Table { Name = name };
            table.AddColumn("Id", DataType.Integer).IsPrimaryKey = true;
            var meta = new DbMetaObject();
            DbMetaObject.FillObjectFromTable(meta, table);
            model.MetaObjects.Add(meta);
        }
        foreach (var (parent, child) in links)
        {
            var relationship = new DbRelationship { ParentObjectName = parent, ChildObjectName = child, ChildAlias = child };
            relationship.Fields.Add(new DbRelationshipField { ParentColumnName = "Id", ChildColumnName = parent + "Id" });
            model.Relationships.Add(relationship);
        }
        return model;
    }

    [TestMethod]
    public void ARenamedObjectKeepsItsRelationships()
    {
        var model = ModelOf(("Customer", "Order"));

        model.RenameObject("Customer", "Client");

        Assert.AreEqual(1, model.Relationships.Count);
        Assert.AreEqual("Client", model.Relationships[0].ParentObjectName);
        Assert.IsTrue(model.MetaObjects.Contains("Client"));
    }

    [TestMethod, Timeout(10000)]
    public void TablesThatReferenceEachOtherAreOrderedByTheModel()
    {
        var model = ModelOf(("Customer", "Order"), ("Order", "Customer"));

        var order = model.OrderByDependency(new[] { "Customer", "Order" });

        CollectionAssert.AreEquivalent(new[] { "Customer", "Order" }, order);
    }

    [TestMethod, Timeout(10000)]
    public void TablesThatReferenceEachOtherAreOrderedByTheDependencyGraph()
    {
        var model = ModelOf(("Customer", "Order"), ("Order", "Customer"));

        var order = new DataModelDependencyGraph<string>(model).OrderByDependency().ToArray();

        CollectionAssert.AreEquivalent(new[] { "Customer", "Order" }, order);
    }

    [TestMethod]
    public void ARelationshipBackToTheParentIsCircular()
    {
        var model = ModelOf(("Customer", "Order"), ("Order", "OrderLine"));

        Assert.IsTrue(new ModelVerifier().CreatesCircurlarRelationship(model, "OrderLine", "Customer"));
    }

    [TestMethod]
    public void ARemovedRelationshipIsNoLongerAParentsChild()
    {
        var model = ModelOf(("Customer", "Order"), ("Customer", "Invoice"));

        model.Relationships.RemoveAt(1);

        var children = model.Relationships.GetChildren("Customer");
        Assert.AreEqual(1, children.Length);
        Assert.AreEqual("Order", children[0].ChildObjectName);
    }

    [TestMethod]
    public void ChildRowsWithoutAForeignKeyAreNoOrphans()
    {
        var driver = new SqliteDbProviderDriver();
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = Path.Combine(_dir, "orders.sqlite") };
        dbInfo.SetDbProvider(driver.Provider);
        using (var connection = dbInfo.CreateAndOpenConnection())
            foreach (var sql in new[] { "CREATE TABLE Customer (Id INTEGER PRIMARY KEY)", "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, CustomerId INTEGER NULL)",
                         "INSERT INTO Customer VALUES (1)", "INSERT INTO Orders VALUES (1, 1)", "INSERT INTO Orders VALUES (2, NULL)" })
                driver.Provider.ExecuteNonQuery(sql, connection);
        var relationship = new DbRelationship { ParentObjectName = "Customer", ParentTableName = "Customer", ChildObjectName = "Orders", ChildTableName = "Orders" };
        relationship.Fields.Add(new DbRelationshipField { ParentColumnName = "Id", ChildColumnName = "CustomerId" });

        Assert.IsTrue(relationship.IsReferentialIntegrityOK(dbInfo));
    }

    [TestMethod, Timeout(10000)]
    public void TablesThatReferenceEachOtherAreOrderedForTheSync()
    {
        var model = ModelOf(("Customer", "Order"), ("Order", "Customer"));

        var order = new DataModelDocumentDependencyListBuilder(model).OrderByDependency(new[] { "Customer", "Order" });

        CollectionAssert.AreEquivalent(new[] { "Customer", "Order" }, order);
    }

    [TestMethod]
    public void AMergedEntityLeavesNoRelationshipToItsOtherChildren()
    {
        // Item data is created by template, as the engine's tests set it up.
        JaldaLinContext.Functions = new FunctionManager();
        ItemDataManager.LoadItemDatasForTests();
        var document = new DataModelDocument();
        foreach (var name in new[] { "Customer", "Order", "Invoice" })
        {
            var entity = new DataModelItemDataEntityTable { Name = name, TableInfo = new TableInfo { Name = name } };
            entity.DbLayout.Fields.Add(new DbLayoutField { Name = name + "Id", ColumnName = name + "Id", DataType = DataType.Integer, IsPrimaryKey = true });
            document.Actions.Add(new FlowDocumentItemAction { Name = name, ItemData = entity, ActionTemplateName = "DmTable" });
        }
        foreach (var child in new[] { "Order", "Invoice" })
        {
            ((DataModelItemDataEntityTable)document.Actions[child].ItemData).DbLayout.Fields.Add(new DbLayoutField { Name = "CustomerId", ColumnName = "CustomerId", DataType = DataType.Integer, IsForeignKey = true });
            var relationship = new FlowDocumentItemRelationship { ParentActionName = "Customer", ChildActionName = child };
            relationship.Elements.Add(new FlowDocumentRelationshipElement { ParentElement = "CustomerId", ChildElement = "CustomerId" });
            document.Relationships.Add(relationship);
        }

        document.Merge("Customer", "Order");

        Assert.IsFalse(document.Actions.Contains("Customer"));
        Assert.IsFalse(document.Relationships.Any(relationship => relationship.ParentActionName == "Customer"));
        Assert.IsTrue(document.Relationships.Any(relationship => relationship.ParentActionName == "Order" && relationship.ChildActionName == "Invoice"));
    }
}
