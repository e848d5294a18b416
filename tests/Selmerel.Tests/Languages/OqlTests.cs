using System.Data.Common;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Packaging;
using Selmerel.Query;
using Selmerel.Transfer.UiSupport;

namespace Selmerel.Tests.Languages;

/// <summary>
/// OQL (012) to SQL as the program joins it: the server's meta model (ServerMetaModelBuilder over the blank
/// model of 062) is the current CPMetaModel with a SQLite connection, as TransferServerBootstrap sets it up,
/// and Oql.GetSQL (the call AGigaQueryObject.GetSqlForOql makes) parses the text with the Grammatica-generated
/// parser, type-checks it against the model and writes the SQL through the provider.
/// </summary>
[TestClass]
public class OqlTests
{
    private IDbProviderManager _providers;
    private CPMetaModel _model;
    private string _dir;

    [TestInitialize]
    public void UseTheServerModelOnSqlite()
    {
        _providers = JaldaLinContext.DbProviders;
        _model = CPMetaModel.Instance;
        JaldaLinContext.DbProviders = new DriverProviders();

        var model = new ServerMetaModelBuilder().BuildMetaModel();
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = "selmerel.sqlite" };
        dbInfo.SetDbProvider(JaldaLinContext.DbProviders.GetDbProvider(DataProviderType.Sqlite));
        model.DbInfo = dbInfo;
        CPMetaModel.SetInstance(model);
    }

    [TestCleanup]
    public void Restore()
    {
        JaldaLinContext.DbProviders = _providers;
        CPMetaModel.SetInstance(_model);
        if (_dir != null)
        {
            Selmerel.Database.SqliteDbProvider.ClearPoolForFile(Path.Combine(_dir, "jobs.sqlite"));
            Directory.Delete(_dir, true);
        }
    }

    /// <summary>
    /// Points the model at a SQLite file in a temp folder holding a JobInfo table with three jobs:
    /// RecordsRead 1, 2 and 3, created and queued on 30 Jan 2024 23:00, 31 Jan 2024 09:00 and
    /// 1 Feb 2024 10:00.
    /// </summary>
    private void UseAJobInfoTable()
    {
        _dir = Directory.CreateTempSubdirectory("selmerel-oql-").FullName;
        CPMetaModel.Instance.DbInfo.Database = Path.Combine(_dir, "jobs.sqlite");
        using var connection = CPMetaModel.Instance.CreateConnection();
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = "CREATE TABLE JobInfo (Id INTEGER, RecordsRead INTEGER, CreateDtTm DATETIME, QueuedTime DATETIME)";
        command.ExecuteNonQuery();
        command.CommandText = "INSERT INTO JobInfo VALUES (@id, @read, @created, @created)";
        foreach (var (id, created) in new[] { (1, new DateTime(2024, 1, 30, 23, 0, 0)), (2, new DateTime(2024, 1, 31, 9, 0, 0)), (3, new DateTime(2024, 2, 1, 10, 0, 0)) })
        {
            command.Parameters.Clear();
            foreach (var (name, value) in new (string, object)[] { ("@id", id), ("@read", id), ("@created", created) })
            {
                var parameter = command.CreateParameter();
                parameter.ParameterName = name;
                parameter.Value = value;
                command.Parameters.Add(parameter);
            }
            command.ExecuteNonQuery();
        }
    }

    private static CPQueryObject JobsWhere(string path, string qbe)
    {
        var query = new CPQueryObject("JobInfo", "select JobInfo.Id from JobInfo");
        query.WhereClauses.Add(CPQueryObject.GetWhereClause(path, qbe));
        return query;
    }

    [TestMethod]
    public void ASelectWithAWhereAndAnOrderByBecomesSql()
    {
        var sql = Selmerel.Oql.Oql.GetSQL(
            "select JobInfo.ServerName, JobInfo.RecordsRead from JobInfo where JobInfo.RecordsRead > 10 order by JobInfo.ServerName;");

        Assert.AreEqual(
            "SELECT [JobInfo].[ServerName],[JobInfo].[RecordsRead] FROM JobInfo [JobInfo] " +
            "WHERE [JobInfo].[RecordsRead] > 10 ORDER BY [JobInfo].[ServerName] ASC",
            Regex.Replace(sql, @"\s+", " ").Trim());
    }

    /// <summary>The null keyword in an insert's value list gives the element a null value, not the text "null".</summary>
    [TestMethod]
    public void TheNullKeywordInAnInsertGivesANullValue()
    {
        var insert = (OqlInsert)Selmerel.Oql.Oql.GetOqlDom(CPMetaModel.Instance.Context, "insert into JobInfo (ServerName) values (null)");

        var obj = insert.BuildObject();

        Assert.IsNull(obj.GetValue(insert.Meta.GetElementIndex("ServerName")));
    }

    /// <summary>An identifier whose path is not in the query's family tree is written as its token in the SQL DOM, as in the SQL text.</summary>
    [TestMethod]
    public void AnIdentifierOutsideTheFamilyTreeGivesItsTokenInTheSqlDomAsInTheSql()
    {
        var query = (OqlQuery)Selmerel.Oql.Oql.GetOqlDom(CPMetaModel.Instance.Context, "select JobInfo.ServerName from JobInfo");
        query.GetSQL(query.OqlDom);
        var other = new OqlIdentifier("JobInfo.RecordsRead");
        other.TypeCheck(query.OqlDom);

        var dom = (SqlSnippetExpression)other.GetSqlDom(query.OqlDom);

        Assert.AreEqual(other.GetSQL(query.OqlDom), dom.Text);
    }

    [TestMethod]
    public void AMalformedQueryGivesTheOqlParsingError()
    {
        var error = Assert.ThrowsExactly<OqlParsingException>(() =>
            Selmerel.Oql.Oql.GetSQL("select JobInfo.ServerName from where JobInfo.RecordsRead > 10;"));

        Assert.AreEqual(1, error.Line, error.Message);
        Assert.AreEqual(32, error.Column, error.Message);
    }

    [TestMethod]
    public void ACountQueryCountsTheRows()
    {
        UseAJobInfoTable();

        Assert.AreEqual("SELECT COUNT(*) FROM JobInfo [JobInfo]",
            Regex.Replace(Selmerel.Oql.Oql.GetSQL("select count(*) from JobInfo"), @"\s+", " ").Trim());
        Assert.AreEqual(3L, new CPQueryObject("JobInfo", "select JobInfo.Id from JobInfo").RowCount);
    }

    [TestMethod]
    public void AQbeListSelectsTheListedValues()
    {
        UseAJobInfoTable();

        Assert.AreEqual(2L, JobsWhere("JobInfo.RecordsRead", "1,3").RowCount);
    }

    [TestMethod]
    public void AQbeDateSelectsTheRowsFromThatDate()
    {
        UseAJobInfoTable();

        Assert.AreEqual(2L, JobsWhere("JobInfo.QueuedTime", ">=01/31/2024").RowCount);
    }

    [TestMethod]
    public void WhereClausesWithAnOrAreEachKeptWhole()
    {
        UseAJobInfoTable();
        var whereClauses = new[] { "JobInfo.RecordsRead = 1 or JobInfo.RecordsRead = 3", "JobInfo.Id = 3" };

        var oql = Selmerel.Oql.Oql.GetOql("JobInfo", new[] { "JobInfo.Id" }, whereClauses, null);
        using var connection = CPMetaModel.Instance.CreateConnection();
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = Selmerel.Oql.Oql.GetCountSQL(oql);
        Assert.AreEqual(1L, Convert.ToInt64(command.ExecuteScalar()), command.CommandText);

        var query = new CPQueryObject("JobInfo", "select JobInfo.Id from JobInfo");
        foreach (var where in whereClauses)
            query.WhereClauses.Add(where);
        Assert.AreEqual(1L, query.RowCount);
    }

    [TestMethod]
    public void AQbeTeeSelectsTheRowsFromToday()
    {
        UseAJobInfoTable();
        using (var connection = CPMetaModel.Instance.CreateConnection())
        {
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = "INSERT INTO JobInfo VALUES (4, 4, @noon, @noon)";
            var parameter = command.CreateParameter();
            parameter.ParameterName = "@noon";
            parameter.Value = DateTime.Today.AddHours(12);
            command.Parameters.Add(parameter);
            command.ExecuteNonQuery();
        }

        Assert.AreEqual(1L, JobsWhere("JobInfo.QueuedTime", "T").RowCount);
    }

    /// <summary>
    /// The providers of the drivers registered with [DbProvider], created as DbProviderRuntimeInfoServer creates
    /// them (DbProviderManager itself is not in the build yet); only the lookups the OQL code makes.
    /// </summary>
    private sealed class DriverProviders : IDbProviderManager
    {
        private readonly Dictionary<DataProviderType, IDbProvider> _providers = new();

        public IDbProvider GetDbProvider(DataProviderType providerType)
        {
            if (!_providers.TryGetValue(providerType, out var provider))
            {
                var driverType = typeof(JaldaLinContext).Assembly.GetTypes().Single(t =>
                    typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
                    t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == providerType);
                _providers[providerType] = provider = ((IDbProviderDriver)Activator.CreateInstance(driverType)).CreateProvider();
            }

            return provider;
        }

        public IDbProvider GetArchiveProvider() => throw new NotSupportedException();
        public IDbProvider GetRepositoryProvider() => throw new NotSupportedException();
        public bool IsProviderLicensed(string providerType) => throw new NotSupportedException();
        public bool IsProviderInstalled(string providerType) => throw new NotSupportedException();
        public bool IsProviderNotReleased(string providerType) => throw new NotSupportedException();
        public bool IsProviderPreview(string providerType) => throw new NotSupportedException();
        public IEnumerable<DbProviderInfo> GetProviderInfos() => throw new NotSupportedException();
        public IEnumerable<DataProviderType> GetProviders(bool installedOnly = false) => throw new NotSupportedException();
        public DbProviderDiagnosticInfo CreateDiagnostic() => throw new NotSupportedException();
        public DbProviderInfo GetProviderInfo(string providerType) => throw new NotSupportedException();
        public DbProviderFactory GetFactory(DataProviderType providerType) => throw new NotSupportedException();
        public IDataModel GetDataModel(DatabaseInfo dbInfo) => throw new NotSupportedException();
        public string ConvertFromNaturalLanguageToSql(DatabaseInfo dbInfo, string command, bool useJsonFormat = true) => throw new NotSupportedException();
    }
}
