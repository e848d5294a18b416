using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Persistence;

namespace Selmerel.Tests.Core;

/// <summary>
/// A SQLite repository in a folder: the blank system model (062) is the current meta model; each stored
/// object gets its meta object from PersistableObjectMetaBuilder and its table from the provider's DDL.
/// </summary>
internal static class SqliteRepository
{
    public static DatabaseInfo Create(string dir)
    {
        var path = Path.Combine(dir, "repository.sqlite");
        var driver = new SqliteDbProviderDriver();
        driver.CreateDatabase(path, null, false);
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = path };
        dbInfo.SetDbProvider(driver.Provider);

        var model = new MetaModelBuilder().BuildModel();
        model.DbInfo = dbInfo;
        CPMetaModel.SetInstance(model);
        JaldaLinContext.Client.UserContext.UserLogin = "admin";
        return dbInfo;
    }

    /// <summary>
    /// Adds the object's meta object (the standard persisted columns plus the given ones) and creates its table.
    /// </summary>
    public static CPMetaObject AddObject(DatabaseInfo dbInfo, string name, params (string Name, DataType Type)[] columns)
    {
        var meta = new PersistableObjectMetaBuilder(CPMetaModel.Instance).BuildBaseMeta(name);
        foreach (var (column, type) in columns)
            PersistableObjectMetaBuilder.AddElement(meta, column, type);
        CPMetaModel.Instance.MetaObjects.Add(meta);

        // The table holds the meta object's columns. SqliteDataTypes (037) maps no type to
        // DataType.Real (and has no VarChar fallback), so such a column takes SQLite's "real".
        var table = new Table { Name = meta.TableName };
        foreach (CPMetaElement element in meta.Elements)
        {
            var column = table.AddColumn(element.ColumnName, element.DataType, (int)element.Length, element.AllowsNull);
            column.IsPrimaryKey = element.IsPrimaryKey;
            column.IsSystemGenerated = element.IsSystemGenerated;
            if (element.DataType == DataType.Real)
                column.DbDataTypeName = "real";
        }
        Assert.IsTrue(dbInfo.GetProvider().CreateTableIfDoesNotExist(dbInfo, table));
        return meta;
    }
}

[TestClass]
public class PersistenceTests
{
    private string _dir;

    [TestInitialize]
    public void CreateDirectory() => _dir = Directory.CreateTempSubdirectory("selmerel-persistence-").FullName;

    [TestCleanup]
    public void DeleteDirectory() => Directory.Delete(_dir, true);

    [TestMethod]
    public void APersisterSavesAndReadsBackADataSourceInSqlite()
    {
        var dbInfo = SqliteRepository.Create(_dir);
        SqliteRepository.AddObject(dbInfo, "DataSource", ("DataProviderType", DataType.String));
        var source = new DataSource(new DatabaseInfo { DataProvider = DataProviderType.PostgreSql, Server = "dbhost", Database = "sales", User = "etl" })
        {
            Name = "Sales warehouse",
            Description = "nightly load"
        };

        var persister = new DataSourcePersister { DbInfo = dbInfo };
        persister.Save(source);
        var loaded = new DataSourcePersister { DbInfo = dbInfo }.Load("Sales warehouse");

        Assert.IsTrue(source.Id > 0);
        Assert.AreEqual(source.Id, loaded.Id);
        Assert.AreEqual("nightly load", loaded.Description);
        Assert.AreEqual("admin", loaded.CreatedBy);
        Assert.AreEqual(DataProviderType.PostgreSql, loaded.DatabaseInfo.DataProvider);
        Assert.AreEqual("dbhost", loaded.DatabaseInfo.Server);
        Assert.AreEqual("sales", loaded.DatabaseInfo.Database);
    }

    [TestMethod]
    public void SavingASecondObjectUnderATakenNameIsRefused()
    {
        var dbInfo = SqliteRepository.Create(_dir);
        SqliteRepository.AddObject(dbInfo, "DataSource", ("DataProviderType", DataType.String));
        var persister = new DataSourcePersister { DbInfo = dbInfo };
        persister.Save(new DataSource(new DatabaseInfo { DataProvider = DataProviderType.PostgreSql }) { Name = "Sales" });

        Assert.ThrowsException<CPObjectPersistenceException>(() =>
            persister.Save(new DataSource(new DatabaseInfo { DataProvider = DataProviderType.PostgreSql }) { Name = "Sales" }));
    }

    /// <summary>
    /// The server manager's default group permissions (ServerCommandRepositoryBase.InsertAPIPermissions) go in with
    /// RoleUserId -1, stored as NULL (the group rows ResourceCatalogPersister reads); a "-1" inside the name stays.
    /// </summary>
    [TestMethod]
    public void AGroupPermissionKeepsItsNameAndStoresNoUserAsNull()
    {
        var dbInfo = SqliteRepository.Create(_dir);
        using var connection = dbInfo.CreateAndOpenConnection();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = "CREATE TABLE \"ApiPermissions\" (\"ResourcePermissionsID\" INTEGER PRIMARY KEY AUTOINCREMENT, " +
                "\"RoleUserId\" INTEGER, \"GroupId\" INTEGER, \"ResourceId\" INTEGER NOT NULL, \"ResourceRequestId\" INTEGER, " +
                "\"PermissionLevel\" TEXT, \"CreatedBy\" TEXT, \"UpdatedBy\" TEXT, \"CreateDtTm\" TEXT, \"UpdateDtTm\" TEXT, \"Status\" TEXT, " +
                "\"ErrorInfo\" TEXT, \"IsActive\" INTEGER, \"Name\" TEXT NOT NULL)";
            command.ExecuteNonQuery();
        }

        new Selmerel.Transfer.ApiPermissionsPersister(dbInfo).InsertBulkPermissions(
            [new Selmerel.DataContracts.ApiPermissions { RoleUserId = -1, ResourceId = 15, GroupId = 3, PermissionLevel = "Allow", Name = "Sales-15" }], connection);

        using var read = connection.CreateCommand();
        read.CommandText = "SELECT \"Name\", \"RoleUserId\" IS NULL, \"GroupId\" FROM \"ApiPermissions\"";
        using var reader = read.ExecuteReader();
        Assert.IsTrue(reader.Read());
        Assert.AreEqual("Sales-15", reader.GetString(0));
        Assert.AreEqual(1L, reader.GetInt64(1));
        Assert.AreEqual(3L, reader.GetInt64(2));
    }

    [TestMethod]
    public void MetadataExportedFromTheRepositoryCanBeOpenedRightAfterTheExport()
    {
        var dbInfo = SqliteRepository.Create(_dir);
        using var connection = dbInfo.CreateAndOpenConnection();
        using (var command = connection.CreateCommand())
        {
            command.CommandText = "CREATE TABLE \"AppSettings\" (\"Id\" INTEGER PRIMARY KEY, \"MetadataImage\" BLOB); " +
                "INSERT INTO \"AppSettings\" (\"Id\", \"MetadataImage\") VALUES (1, X'3C6D6574612F3E0A')";
            command.ExecuteNonQuery();
        }
        var file = Path.Combine(_dir, "metadata.xml");

        new Selmerel.Login.AppSettingPersister { DbInfo = dbInfo }.GetMetadataFromDatabase(1, file, connection, null);

        Assert.IsTrue(File.ReadAllBytes(file).Length > 0);
    }

    [TestMethod]
    public void UndoRestoresTheValueBeforeTheEdit()
    {
        var dbInfo = SqliteRepository.Create(_dir);
        SqliteRepository.AddObject(dbInfo, "UndoNote", ("Color", DataType.String));
        var note = new CPTopObject("UndoNote");
        note.SetValue("Color", "red");
        var undo = new UndoStack(note);

        note.SetValue("Color", "blue");
        undo.Undo(note);

        Assert.AreEqual("red", note.GetValue("Color"));
    }

    [TestMethod]
    public void AReloadReplacesACachedRowThatChanged()
    {
        var items = new Selmerel.DataTransfer.DbItems<PersistableTableBase>();
        items.Synchronize([new PersistableTableBase { Id = 1, Status = "old" }], []);

        items.Synchronize([new PersistableTableBase { Id = 1, Status = "new" }], []);

        Assert.AreEqual("new", items[1].Status);
    }

    [TestMethod]
    public void SettingATextValueForAnElementStoresTheText()
    {
        var dbInfo = SqliteRepository.Create(_dir);
        SqliteRepository.AddObject(dbInfo, "DataSource", ("DataProviderType", DataType.String));
        var persister = new DataSourcePersister { DbInfo = dbInfo };
        var source = new DataSource(new DatabaseInfo { DataProvider = DataProviderType.PostgreSql }) { Name = "Sales" };
        persister.Save(source);

        using var connection = dbInfo.CreateAndOpenConnection();
        Assert.AreEqual(1, persister.SetValueForId(source.Id, "Description", "nightly load", connection));
        Assert.AreEqual("nightly load", persister.GetValueFromId(source.Id, "Description", connection));
    }
}
