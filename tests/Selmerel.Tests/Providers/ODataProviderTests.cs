using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.OData.Ado;
using Selmerel.Packaging;
using Selmerel.RulesEngine;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The OData provider as the product loads it: the driver registered with [DbProvider] for
/// DataProviderType.OData, its Provider set on a DatabaseInfo whose Server and ServiceName point at
/// a small OData v4 endpoint that the test serves on loopback ($metadata as CSDL XML, the entity set
/// as JSON with a "value" array). Queries are AQL, type-checked against the function manager that the
/// services make at start (new FunctionManager()).
/// </summary>
[TestClass]
public class ODataProviderTests
{
    private const string Metadata =
        "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
        "<edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\">" +
        "<edmx:DataServices><Schema Namespace=\"Shop\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\">" +
        "<EntityType Name=\"Product\"><Key><PropertyRef Name=\"ProductID\" /></Key>" +
        "<Property Name=\"ProductID\" Type=\"Edm.Int32\" Nullable=\"false\" />" +
        "<Property Name=\"ProductName\" Type=\"Edm.String\" />" +
        "<Property Name=\"UnitsInStock\" Type=\"Edm.Int32\" /></EntityType>" +
        "<EntityContainer Name=\"ShopContainer\"><EntitySet Name=\"Products\" EntityType=\"Shop.Product\" /></EntityContainer>" +
        "</Schema></edmx:DataServices></edmx:Edmx>";

    private const string Products =
        "{\"@odata.context\":\"$metadata#Products\",\"value\":[" +
        "{\"ProductID\":1,\"ProductName\":\"Chai\",\"UnitsInStock\":39}," +
        "{\"ProductID\":2,\"ProductName\":\"Chang\",\"UnitsInStock\":17}," +
        "{\"ProductID\":3,\"ProductName\":\"Aniseed Syrup\",\"UnitsInStock\":13}]}";

    private HttpListener _listener;
    private string _server;
    private readonly List<string> _requests = new();

    [TestInitialize]
    public void StartService()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        _server = $"http://127.0.0.1:{port}";
        _listener = new HttpListener();
        _listener.Prefixes.Add(_server + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    [TestCleanup]
    public void StopService() => _listener.Close();

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            var path = context.Request.Url.AbsolutePath;
            lock (_requests) _requests.Add(context.Request.Url.PathAndQuery);
            var (status, type, body) =
                path.EndsWith("/shop.svc/$metadata") ? (200, "application/xml", Metadata) :
                path.EndsWith("/shop.svc/Products") ? (200, "application/json", Products) :
                (404, "text/plain", "");
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            var bytes = Encoding.UTF8.GetBytes(body);
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    private static IDbProviderDriver LoadODataDriver()
    {
        var type = typeof(ODataDbProviderDriver).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == DataProviderType.OData);
        return (IDbProviderDriver)Activator.CreateInstance(type);
    }

    private static DatabaseInfo Connect(string server, string service)
    {
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.OData, Server = server, ServiceName = service };
        dbInfo.SetDbProvider(LoadODataDriver().Provider);
        return dbInfo;
    }

    [TestMethod]
    public void ListsAndReadsAnEntitySetThroughTheODataProvider()
    {
        JaldaLinContext.Functions = new FunctionManager();
        var dbInfo = Connect(_server, "shop.svc");
        var provider = dbInfo.GetProvider();

        var tables = provider.GetTables(dbInfo).Cast<TableInfo>().Select(t => t.Name).ToList();
        CollectionAssert.Contains(tables, "Products");

        var rows = new List<(int Id, string Name, int Stock)>();
        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = provider.CreateCommand("select ProductID, ProductName, UnitsInStock from Products", connection))
        using (var reader = provider.ExecuteReader(command))
        {
            while (reader.Read())
                rows.Add((Convert.ToInt32(reader.GetValue(0)), (string)reader.GetValue(1), Convert.ToInt32(reader.GetValue(2))));
        }

        CollectionAssert.AreEqual(new[] { (1, "Chai", 39), (2, "Chang", 17), (3, "Aniseed Syrup", 13) }, rows);
        CollectionAssert.Contains(_requests, "/shop.svc/Products?$select=ProductID%2CProductName%2CUnitsInStock");
    }

    [TestMethod]
    public void FiltersWithAnInListOnTheRightOfAnAnd()
    {
        JaldaLinContext.Functions = new FunctionManager();
        var dbInfo = Connect(_server, "shop.svc");
        var provider = dbInfo.GetProvider();

        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = provider.CreateCommand("select ProductID from Products where Products.UnitsInStock > 10 and Products.ProductID in (2, 3)", connection))
        using (var reader = provider.ExecuteReader(command))
            while (reader.Read()) { }

        CollectionAssert.Contains(_requests, "/shop.svc/Products?$filter=UnitsInStock%20gt%2010%20and%20ProductID%20in%20%282%2C3%29&$select=ProductID");
    }

    [TestMethod]
    public void AServiceTheEndpointDoesNotHoldGivesTheProvidersError()
    {
        var dbInfo = Connect(_server, "missing.svc");

        var error = Assert.ThrowsException<DbProviderException>(() => dbInfo.CreateAndOpenConnection());
        Assert.IsInstanceOfType(error.InnerException, typeof(ODataProviderException));
        // The endpoint answers $metadata of an unknown service with 404 and no body: the service's reason phrase.
        Assert.AreEqual("Not Found", error.Message);
    }
}
