using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Packaging;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The MySQL provider as the product loads it (its [DbProvider] driver) against the MariaDB server that
/// .ci/run starts; SELMEREL_TEST_MYSQL gives "host;port;database;user;password".
/// </summary>
[TestClass]
public class MySqlProviderTests
{
    private static DatabaseInfo Connect()
    {
        var settings = (Environment.GetEnvironmentVariable("SELMEREL_TEST_MYSQL")
            ?? "127.0.0.1;3306;selmerel_test;selmerel;selmerel").Split(';');
        var type = typeof(SqliteDbProviderDriver).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == DataProviderType.MySql);
        var driver = (IDbProviderDriver)Activator.CreateInstance(type);
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.MySql, Server = settings[0], Port = int.Parse(settings[1]),
            Database = settings[2], User = settings[3], Password = settings[4]
        };
        dbInfo.SetDbProvider(driver.Provider);
        return dbInfo;
    }

    [TestMethod]
    public void ConnectsAndReadsThroughTheMySqlProvider()
    {
        var dbInfo = Connect();
        var provider = dbInfo.GetProvider();

        using var connection = dbInfo.CreateAndOpenConnection();
        provider.ExecuteNonQuery("DROP TABLE IF EXISTS Parts", connection);
        provider.ExecuteNonQuery("CREATE TABLE Parts (PartId INT PRIMARY KEY, Name VARCHAR(40))", connection);
        provider.ExecuteNonQuery("INSERT INTO Parts VALUES (1, 'bolt'), (2, 'nut')", connection);

        Assert.IsTrue(provider.GetTables(dbInfo).Cast<TableInfo>().Any(t => t.Name.Equals("Parts", StringComparison.OrdinalIgnoreCase)));
        var names = new List<string>();
        using (var command = provider.CreateCommand("SELECT Name FROM Parts ORDER BY PartId", connection))
        using (var reader = provider.ExecuteReader(command))
        {
            while (reader.Read())
                names.Add(reader.GetString(0));
        }
        CollectionAssert.AreEqual(new[] { "bolt", "nut" }, names);
        provider.ExecuteNonQuery("DROP TABLE Parts", connection);
    }

    [TestMethod]
    public void CreatesATableWithASystemGeneratedKeyAndWritesIt()
    {
        var dbInfo = Connect();
        var provider = dbInfo.GetProvider();
        const string name = "h29_e_parts";
        var table = new Selmerel.Core.Table { Name = name };
        var key = table.AddColumn("PartId", DataType.Integer, 0, false);
        key.IsPrimaryKey = true;
        key.IsSystemGenerated = true;
        table.AddColumn("Name", DataType.String, 40, true);
        table.ChangeProvider(provider);

        using var connection = dbInfo.CreateAndOpenConnection();
        provider.ExecuteNonQuery($"DROP TABLE IF EXISTS `{name}`", connection);
        try
        {
            Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));
            // The key is left to the server; "nut  " keeps its trailing blanks only in a VARCHAR column.
            foreach (var part in new[] { "bolt", "nut  " })
            {
                using var insert = provider.CreateCommand($"INSERT INTO `{name}` (`Name`) VALUES (@name)", connection);
                insert.Parameters.Add(provider.CreateParameter("@name", part));
                insert.ExecuteNonQuery();
            }

            var rows = new List<(long Id, string Name)>();
            using (var command = provider.CreateCommand($"SELECT `PartId`, `Name` FROM `{name}` ORDER BY `PartId`", connection))
            using (var reader = provider.ExecuteReader(command))
            {
                while (reader.Read())
                    rows.Add((Convert.ToInt64(reader.GetValue(0)), reader.GetString(1)));
            }
            CollectionAssert.AreEqual(new[] { (1L, "bolt"), (2L, "nut  ") }, rows);
        }
        finally
        {
            provider.ExecuteNonQuery($"DROP TABLE IF EXISTS `{name}`", connection);
        }
    }
}
