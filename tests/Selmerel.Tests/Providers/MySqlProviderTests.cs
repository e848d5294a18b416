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
    [TestMethod]
    public void ConnectsAndReadsThroughTheMySqlProvider()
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
}
