using System.Data;
using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Oql;
using Selmerel.Packaging;

namespace Selmerel.Tests.Providers;

/// <summary>
/// Rows of the Orders table as DbPersister2 writes them.
/// </summary>
[PersistableTable("Orders")]
public class OrderRow
{
    [PersistableColumn(ColumnFlags = PersistableColumnFlags.SystemGenerated)]
    public long OrderId { get; set; }

    public string Customer { get; set; }

    public int Quantity { get; set; }
}

/// <summary>
/// The SQLite provider as the product loads it: the driver registered with [DbProvider] for
/// DataProviderType.Sqlite (the way DbProviderManagerLoader picks drivers), its Provider set on a
/// DatabaseInfo pointing at a file in a temp folder.
/// </summary>
[TestClass]
public class SqliteProviderTests
{
    private string _dir;

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-sqlite-").FullName;

    [TestCleanup]
    public void DeleteDirectory()
    {
        SqliteDbProvider.ClearPoolForFile(Path.Combine(_dir, "sales.sqlite"));
        Directory.Delete(_dir, true);
    }

    private static IDbProviderDriver LoadSqliteDriver()
    {
        var type = typeof(SqliteDbProviderDriver).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == DataProviderType.Sqlite);
        return (IDbProviderDriver)Activator.CreateInstance(type);
    }

    private static DatabaseInfo Connect(IDbProviderDriver driver, string path)
    {
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = path };
        dbInfo.SetDbProvider(driver.Provider);
        return dbInfo;
    }

    [TestMethod]
    public void CreatesListsReadsAndBulkInsertsThroughTheSqliteProvider()
    {
        var path = Path.Combine(_dir, "sales.sqlite");
        var driver = LoadSqliteDriver();
        ((ICreatesDatabase)driver.Provider).CreateDatabase(path, null, false);
        var dbInfo = Connect(driver, path);
        var provider = dbInfo.GetProvider();

        var table = new Selmerel.Core.Table { Name = "Orders" };
        var key = table.AddColumn("OrderId", DataType.Integer, 0, false);
        key.IsPrimaryKey = true;
        key.IsSystemGenerated = true;
        table.AddColumn("Customer", DataType.String, 50, true);
        table.AddColumn("Quantity", DataType.Integer, 0, true);
        Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));

        var orders = Enumerable.Range(1, 25).Select(i => new OrderRow { Customer = "customer " + i, Quantity = i }).ToList();
        using (var connection = dbInfo.CreateAndOpenConnection())
            new DbPersister2<OrderRow>(dbInfo).BulkInsertAsync(orders, connection, batchSize: 10).GetAwaiter().GetResult();

        var tableInfo = provider.GetTables(dbInfo).Cast<TableInfo>().Single(t => t.Name == "Orders");
        var columns = provider.GetTableSchema(tableInfo, dbInfo).Columns.Cast<TableColumn>().Select(c => c.Name).ToList();
        CollectionAssert.AreEqual(new[] { "OrderId", "Customer", "Quantity" }, columns);

        var rows = new List<(long Id, string Customer, int Quantity)>();
        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = provider.CreateCommand("SELECT OrderId, Customer, Quantity FROM Orders ORDER BY OrderId", connection))
        using (var reader = provider.ExecuteReader(command))
        {
            while (reader.Read())
                rows.Add((reader.GetInt64(0), reader.GetString(1), reader.GetInt32(2)));
        }

        Assert.AreEqual(25, rows.Count);
        Assert.AreEqual((1L, "customer 1", 1), rows[0]);
        Assert.AreEqual((25L, "customer 25", 25), rows[24]);
    }

    [TestMethod]
    public void CreatesAndWritesDateTimeAndGuidColumnsThroughTheSqliteProvider()
    {
        var path = Path.Combine(_dir, "sales.sqlite");
        var driver = LoadSqliteDriver();
        ((ICreatesDatabase)driver.Provider).CreateDatabase(path, null, false);
        var dbInfo = Connect(driver, path);
        var provider = dbInfo.GetProvider();
        var table = new Selmerel.Core.Table { Name = "Shipments" };
        table.AddColumn("ShippedOn", DataType.Date, 0, true);
        table.AddColumn("ShipTime", DataType.Time, 0, true);
        table.AddColumn("TrackingId", DataType.Guid, 0, true);
        table.ChangeProvider(provider);
        Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));

        var trackingId = Guid.NewGuid();
        using var connection = dbInfo.CreateAndOpenConnection();
        using (var insert = provider.CreateCommand("INSERT INTO Shipments (ShippedOn, ShipTime, TrackingId) VALUES (@on, @at, @id)", connection))
        {
            insert.Parameters.Add(provider.CreateParameter("@on", new DateTime(2024, 1, 31)));
            insert.Parameters.Add(provider.CreateParameter("@at", new TimeSpan(10, 20, 30)));
            insert.Parameters.Add(provider.CreateParameter("@id", trackingId));
            insert.ExecuteNonQuery();
        }

        using var command = provider.CreateCommand("SELECT ShippedOn, ShipTime, TrackingId FROM Shipments", connection);
        using var reader = provider.ExecuteReader(command);
        Assert.IsTrue(reader.Read());
        Assert.AreEqual(new DateTime(2024, 1, 31), reader.GetDateTime(0));
        Assert.AreEqual(new TimeSpan(10, 20, 30), TimeSpan.Parse(Convert.ToString(reader.GetValue(1))));
        Assert.AreEqual(trackingId, reader.GetGuid(2));
    }

    [TestMethod]
    public void ATextThatStartsWithAQuoteIsWrittenAsOneLiteral()
    {
        var path = Path.Combine(_dir, "sales.sqlite");
        var driver = LoadSqliteDriver();
        ((ICreatesDatabase)driver.Provider).CreateDatabase(path, null, false);
        var dbInfo = Connect(driver, path);
        var provider = dbInfo.GetProvider();

        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = provider.CreateCommand("SELECT " + provider.GetDatabaseString("'Fresh' apples", dbInfo), connection);
        Assert.AreEqual("'Fresh' apples", provider.ExecuteScalar(command));
    }

    [TestMethod]
    public void AKeyColumnWhoseNameHasASpaceBecomesThePrimaryKey()
    {
        var path = Path.Combine(_dir, "sales.sqlite");
        var driver = LoadSqliteDriver();
        ((ICreatesDatabase)driver.Provider).CreateDatabase(path, null, false);
        var dbInfo = Connect(driver, path);
        var provider = dbInfo.GetProvider();
        var table = new Selmerel.Core.Table { Name = "Returns" };
        table.AddColumn("Order Id", DataType.Integer, 0, false).IsPrimaryKey = true;
        table.AddColumn("Reason", DataType.String, 50, true);

        Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));

        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = provider.CreateCommand("SELECT pk FROM pragma_table_info('Returns') WHERE name = 'Order Id'", connection);
        Assert.AreEqual(1L, Convert.ToInt64(provider.ExecuteScalar(command)));
    }

    [TestMethod]
    public void AFileInAMissingFolderGivesTheProvidersError()
    {
        var dbInfo = Connect(LoadSqliteDriver(), Path.Combine(_dir, "no-such-folder", "sales.sqlite"));

        var error = Assert.ThrowsException<DbProviderException>(() => dbInfo.CreateAndOpenConnection());
        Assert.IsInstanceOfType(error.InnerException, typeof(System.Data.SQLite.SQLiteException));
    }
}
