/*
 * Base class for MSTest tests. Before each test it loads the test item data and installs a freshly
 * built server meta model as the CPMetaModel instance. GetDbInfo describes a SQL Server database
 * named by the Database property, using Windows authentication.
 */
using System.Text.Json;
using Selmerel.Core;
using Microsoft.VisualStudio.TestTools.UnitTesting;


namespace Selmerel.Transfer.Server;

[TestClass]
public class TesterBase
{
    public string DbServer { get; set; }
    public string Database { get; set; }

    protected DatabaseInfo GetDbInfo() =>
        new()
        {
            DataProvider = DataProviderType.SqlServer,
            UseWindowsAuthentication = true,
            Server = null,
            Database = Database,
        };

    [TestInitialize]
    public virtual void Initialize()
    {
        JaldaLinContext.Paths.StagingDirectory = JaldaLinContext.Paths.StagingDirectory;

        ItemDataManager.LoadItemDatasForTests();

        var modelBuilder = new UiSupport.ServerMetaModelBuilder();
        var metaModel = modelBuilder.BuildMetaModel();
        CPMetaModel.SetInstance(metaModel);
    }
}
