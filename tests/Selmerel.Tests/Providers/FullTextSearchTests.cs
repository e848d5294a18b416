using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.FullTextSearch;
using Selmerel.Transfer;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The project's full-text index (069) as SQLiteFTSProvider joins it: a SQLite database
/// "AdvancedSearchIndex.db" in the project folder with the FTS table "ProjectIndex", made by
/// SQLiteFTSTableManager with the tokenizer SynchronizeIndex passes ("unicode61", "default"),
/// filled by SQLiteFTSIndexManager.AddFiles with the project's files and searched by
/// SQLiteFTSSearchManager.PhraseSearch as the advanced search window calls it (proximity 10, a type
/// filter). The DatabaseInfo is the one SQLiteFTSProvider builds (DataProviderType.Sqlite, the index
/// file as Database), its provider given by the program's provider manager. SQLiteFTSProvider
/// itself is the designer's (it reports to IdeManager's output window and InfoBoxWPF).
/// </summary>
[TestClass]
public class FullTextSearchTests
{
    private string _dir;

    [TestInitialize]
    public void Initialize()
    {
        _dir = Directory.CreateTempSubdirectory("selmerel-fts-").FullName;
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        DbProviderInfoSupplier.ProviderInfos = new DbProviderManagerLoaderServer().LoadProviderInfos();
    }

    [TestCleanup]
    public void Cleanup()
    {
        SqliteDbProvider.ClearPoolForFile(Path.Combine(_dir, "AdvancedSearchIndex.db"));
        Directory.Delete(_dir, true);
    }

    private DatabaseInfo IndexDbInfo() => new()
    {
        DataProvider = DataProviderType.Sqlite,
        TableName = "ProjectIndex",
        Database = Path.Combine(_dir, "AdvancedSearchIndex.db"),
        FilePath = Path.Combine(_dir, "AdvancedSearchIndex.db"),
    };

    private string Artifact(string fileName, string text)
    {
        var path = Path.Combine(_dir, fileName);
        File.WriteAllText(path, text);
        return path;
    }

    [TestMethod]
    public void IndexesTwoArtifactsAndFindsOneByAPhrase()
    {
        var orders = Artifact("LoadCustomerOrders.sql", "select * from Orders");
        var sales = Artifact("MonthlySalesReport.sql", "select * from Sales");
        var dbInfo = IndexDbInfo();

        new SQLiteFTSTableManager(dbInfo).CreateFTSTable(dbInfo.TableName, "unicode61", "default");
        new SQLiteFTSIndexManager(dbInfo, CancellationToken.None).AddFiles(new[] { orders, sales }, new List<string>());
        var search = new SQLiteFTSSearchManager(dbInfo);

        var found = search.PhraseSearch("customer orders", 10, "FlowDocument").Values.ToList();

        Assert.AreEqual(1, found.Count);
        Assert.AreEqual("FlowDocument", found[0][1]);
        Assert.AreEqual(orders, found[0][3]);
        CollectionAssert.AreEquivalent(new[] { orders, sales }, search.GetAllIndexedFilePaths());
    }

    [TestMethod]
    public void SearchingAProjectWithoutItsIndexTableGivesTheMissingTableError()
    {
        var dbInfo = IndexDbInfo();

        var ex = Assert.ThrowsException<DbProviderException>(() => new SQLiteFTSSearchManager(dbInfo).PhraseSearch("orders", 10, "None"));

        // The message SQLiteFTSProvider turns into AdvancedSearchDatabaseDeletedException (it is written
        // there with Windows' "\r\n"; System.Data.SQLite writes Environment.NewLine).
        Assert.AreEqual("SQL logic error" + Environment.NewLine + "no such table: ProjectIndex", ex.Message);
    }
}
