using System.Data.Common;
using System.Reflection;
using System.Text.RegularExpressions;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Oql;
using Selmerel.Packaging;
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

    [TestMethod]
    public void AMalformedQueryGivesTheOqlParsingError()
    {
        var error = Assert.ThrowsExactly<OqlParsingException>(() =>
            Selmerel.Oql.Oql.GetSQL("select JobInfo.ServerName from where JobInfo.RecordsRead > 10;"));

        Assert.AreEqual(1, error.Line, error.Message);
        Assert.AreEqual(32, error.Column, error.Message);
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
