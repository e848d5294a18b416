using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.DataModel;
using Selmerel.Oql;
using Selmerel.Packaging;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The PostgreSQL provider as the product loads it (its [DbProvider] driver) against the local server that
/// .ci/run starts; SELMEREL_TEST_POSTGRES gives "host;port;database;user;password".
/// </summary>
[TestClass]
public class PostgreSqlProviderTests
{
    private static DatabaseInfo Connect(string password = null)
    {
        var settings = (Environment.GetEnvironmentVariable("SELMEREL_TEST_POSTGRES")
            ?? "127.0.0.1;5432;selmerel_test;selmerel;selmerel").Split(';');
        var type = typeof(SqliteDbProviderDriver).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == DataProviderType.PostgreSql);
        var driver = (IDbProviderDriver)Activator.CreateInstance(type);
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.PostgreSql, Server = settings[0], Port = int.Parse(settings[1]),
            Database = settings[2], User = settings[3], Password = password ?? settings[4], Schema = "public"
        };
        dbInfo.SetDbProvider(driver.Provider);
        return dbInfo;
    }

    [TestMethod]
    public void ConnectsListsReadsAndBulkInsertsThroughThePostgreSqlProvider()
    {
        var dbInfo = Connect();
        var provider = dbInfo.GetProvider();
        const string name = "Orders";
        var table = new Selmerel.Core.Table { Name = name, Schema = "public" };
        var key = table.AddColumn("OrderId", DataType.Integer, 0, false);
        key.IsPrimaryKey = true;
        key.IsSystemGenerated = true;
        table.AddColumn("Customer", DataType.String, 50, true);
        table.AddColumn("Quantity", DataType.Integer, 0, true);
        foreach (TableColumn column in table.Columns)
            provider.ChangeProvider(column, null);
        Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));
        try
        {
            var orders = Enumerable.Range(1, 25).Select(i => new OrderRow { Customer = "customer " + i, Quantity = i }).ToList();
            using (var connection = dbInfo.CreateAndOpenConnection())
                new DbPersister2<OrderRow>(dbInfo).BulkInsertAsync(orders, connection, batchSize: 10).GetAwaiter().GetResult();

            var tableInfo = provider.GetTables(dbInfo).Cast<TableInfo>().Single(t => t.Name == name);
            var columns = provider.GetTableSchema(tableInfo, dbInfo).Columns.Cast<TableColumn>().Select(c => c.Name).ToList();
            CollectionAssert.AreEqual(new[] { "OrderId", "Customer", "Quantity" }, columns);

            var rows = new List<(string Customer, int Quantity)>();
            using (var connection = dbInfo.CreateAndOpenConnection())
            using (var command = provider.CreateCommand($"SELECT \"Customer\", \"Quantity\" FROM public.\"{name}\" ORDER BY \"Quantity\"", connection))
            using (var reader = provider.ExecuteReader(command))
            {
                while (reader.Read())
                    rows.Add((reader.GetString(0), reader.GetInt32(1)));
            }

            Assert.AreEqual(25, rows.Count);
            Assert.AreEqual(("customer 25", 25), rows[24]);
        }
        finally
        {
            using var connection = dbInfo.CreateAndOpenConnection();
            using var drop = provider.CreateCommand($"DROP TABLE IF EXISTS public.\"{name}\"", connection);
            drop.ExecuteNonQuery();
        }
    }

    [TestMethod]
    public void CreatesAndWritesDateTimeAndGuidColumnsThroughThePostgreSqlProvider()
    {
        var dbInfo = Connect();
        var provider = dbInfo.GetProvider();
        const string name = "h29_shipments";
        var table = new Selmerel.Core.Table { Name = name, Schema = "public" };
        table.AddColumn("ShippedOn", DataType.Date, 0, true);
        table.AddColumn("ShipTime", DataType.Time, 0, true);
        table.AddColumn("TrackingId", DataType.Guid, 0, true);
        table.ChangeProvider(provider);

        using var connection = dbInfo.CreateAndOpenConnection();
        provider.ExecuteNonQuery($"DROP TABLE IF EXISTS public.\"{name}\"", connection);
        try
        {
            Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));
            var trackingId = Guid.NewGuid();
            using (var insert = provider.CreateCommand(
                $"INSERT INTO public.\"{name}\" (\"ShippedOn\", \"ShipTime\", \"TrackingId\") VALUES (@on, @at, @id)", connection))
            {
                insert.Parameters.Add(provider.CreateParameter("@on", new DateTime(2024, 1, 31)));
                insert.Parameters.Add(provider.CreateParameter("@at", new TimeSpan(10, 20, 30)));
                insert.Parameters.Add(provider.CreateParameter("@id", trackingId));
                insert.ExecuteNonQuery();
            }

            using var command = provider.CreateCommand($"SELECT \"ShippedOn\", \"ShipTime\", \"TrackingId\" FROM public.\"{name}\"", connection);
            using var reader = provider.ExecuteReader(command);
            Assert.IsTrue(reader.Read());
            Assert.AreEqual(new DateTime(2024, 1, 31), reader.GetDateTime(0));
            Assert.AreEqual(new TimeOnly(10, 20, 30), reader.GetValue(1));
            Assert.AreEqual(trackingId, reader.GetGuid(2));
        }
        finally
        {
            provider.ExecuteNonQuery($"DROP TABLE IF EXISTS public.\"{name}\"", connection);
        }
    }

    /// <summary>
    /// A grouped query with a HAVING filter and an ORDER BY, as the generator writes it for PostgreSQL, runs and
    /// gives the kept groups in order.
    /// </summary>
    [TestMethod]
    public void AGroupedQueryWithHavingAndOrderByRunsOnPostgreSql()
    {
        var dbInfo = Connect();
        var provider = dbInfo.GetProvider();
        const string name = "h3_grouped";
        using var connection = dbInfo.CreateAndOpenConnection();
        provider.ExecuteNonQuery($"DROP TABLE IF EXISTS public.\"{name}\"", connection);
        try
        {
            provider.ExecuteNonQuery($"CREATE TABLE public.\"{name}\" (\"Customer\" text, \"Quantity\" integer)", connection);
            provider.ExecuteNonQuery($"INSERT INTO public.\"{name}\" VALUES ('a', 1), ('b', 2), ('b', 3), ('c', 4), ('c', 5)", connection);
            var query = new SqlQuery(name);
            query.Select.AddColumn("Customer");
            query.GroupBy.AddColumn("Customer");
            query.Having = new SqlHaving
            {
                Expression = new SqlBinaryOperator(new SqlSnippetExpression("COUNT(*)"), new SqlConstant(1, DataType.Integer),
                    SqlBinaryOperatorType.GreaterThan)
            };
            query.OrderBy.AddColumn("Customer", desc: true);

            var customers = new List<string>();
            using var command = provider.CreateCommand(dbInfo.GenerateSql(query), connection);
            using var reader = provider.ExecuteReader(command);
            while (reader.Read())
                customers.Add(reader.GetString(0));

            CollectionAssert.AreEqual(new[] { "c", "b" }, customers);
        }
        finally
        {
            provider.ExecuteNonQuery($"DROP TABLE IF EXISTS public.\"{name}\"", connection);
        }
    }

    /// <summary>
    /// A difference in minutes pushed down to PostgreSQL counts every minute between the two timestamps, the
    /// day and the hour included.
    /// </summary>
    [TestMethod]
    public void APushedDownMinuteDifferenceCountsTheWholeInterval()
    {
        var dbInfo = Connect();
        // The pushdown info writes its SQL through the program's provider manager.
        Selmerel.Transfer.DbProviderInfoSupplier.ProviderInfos = new Selmerel.Transfer.DbProviderManagerLoaderServer().LoadProviderInfos();
        JaldaLinContext.DbProvidersFreeToUse = new Selmerel.Transfer.DbProviderManagerFreeToUse();
        var provider = dbInfo.GetProvider();
        var minutes = provider.PushdownInfo.DateDiff(new SqlSnippetExpression("TIMESTAMP '2024-01-01 00:00:00'"),
            new SqlSnippetExpression("TIMESTAMP '2024-01-02 01:30:00'"), TimeInterval.Minute);

        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = provider.CreateCommand("SELECT " + dbInfo.GenerateSql(minutes), connection);

        Assert.AreEqual(1530d, Convert.ToDouble(command.ExecuteScalar()));
    }

    [TestMethod]
    public void AWrongPasswordGivesTheProvidersError()
    {
        var dbInfo = Connect(password: "not-the-password");

        var error = Assert.ThrowsException<DbProviderException>(() => dbInfo.CreateAndOpenConnection());
        Assert.IsInstanceOfType(error.InnerException, typeof(Npgsql.PostgresException));
    }

    [TestMethod]
    public void TheAnalyzerFindsANullableForeignKeyWhoseValuesAllExistInTheParent()
    {
        var dbInfo = Connect();
        var provider = dbInfo.GetProvider();
        string[] names = ["AnalyzerCustomer", "AnalyzerOrders"];
        try
        {
            using (var connection = dbInfo.CreateAndOpenConnection())
                foreach (var sql in new[] { "CREATE TABLE public.\"AnalyzerCustomer\" (\"Id\" integer PRIMARY KEY)",
                             "CREATE TABLE public.\"AnalyzerOrders\" (\"Id\" integer PRIMARY KEY, \"CustomerId\" integer NULL)",
                             "INSERT INTO public.\"AnalyzerCustomer\" VALUES (1), (2)",
                             "INSERT INTO public.\"AnalyzerOrders\" VALUES (1, 1), (2, 1), (3, NULL)" })
                    provider.ExecuteNonQuery(sql, connection);
            var document = new Selmerel.Transfer.DataModelDocument { DbInfo = dbInfo };
            foreach (var name in names)
            {
                var meta = new DbMetaObject();
                DbMetaObject.FillObjectFromTable(meta, new TableInfo { Name = name, Schema = "public" }.LoadTableSchema(dbInfo));
                var entity = new Selmerel.Transfer.DataModelItemDataEntityTable(meta) { DbInfo = dbInfo };
                entity.DbLayout.DbInfo = dbInfo;
                document.Actions.Add(new Selmerel.Transfer.FlowDocumentItemAction("DmTable", name) { ItemData = entity });
            }

            var analyzer = new Selmerel.Transfer.DatabaseAnalyzer(document, dbInfo, new Selmerel.Transfer.DbAnalyzerOptions());
            analyzer.AnalyzePrimaryKeys();

            CollectionAssert.Contains(analyzer.Analysis.Tables["AnalyzerOrders"].Columns["AnalyzerOrders.CustomerId"].CompatiblePk.ToList(), "AnalyzerCustomer.Id");
        }
        finally
        {
            using var connection = dbInfo.CreateAndOpenConnection();
            foreach (var name in names)
                provider.ExecuteNonQuery($"DROP TABLE IF EXISTS public.\"{name}\"", connection);
        }
    }
}
