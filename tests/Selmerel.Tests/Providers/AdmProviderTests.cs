using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Adm.Ado.Net;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Packaging;
using Selmerel.Transfer.Server;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The ADM provider as the product loads it: the driver registered with [DbProvider] for
/// DataProviderType.Adm, its Provider set on a DatabaseInfo whose Server is the URL of an ADM
/// server. The connection takes its proxy from JaldaLinContext.Servers (the ServerApis that the
/// server programs set), which for a URL is the REST AdmClient. The test serves the ADM routes
/// on loopback the way the server's AdmAPis controller answers them: api/account/Login, then
/// api/adm/Connection, api/adm/Open and api/adm/Db/{model}/Entities, whose table list is a
/// DataTable sent as an AObject (ToAObject) in JSON.
/// </summary>
[TestClass]
public class AdmProviderTests
{
    private const string Token = "adm-test-token";

    private HttpListener _listener;
    private string _server;
    private IServerApis _savedServers;
    private readonly List<string> _requests = new();

    [TestInitialize]
    public void StartService()
    {
        _savedServers = JaldaLinContext.Servers;
        JaldaLinContext.Servers = new ServerApis(false);
        _server = $"http://127.0.0.1:{FreePort()}";
        _listener = new HttpListener();
        _listener.Prefixes.Add(_server + "/");
        _listener.Start();
        Task.Run(Serve);
    }

    [TestCleanup]
    public void StopService()
    {
        _listener.Close();
        JaldaLinContext.Servers = _savedServers;
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>The entity list of the published model "Sales", as the ADM server writes it.</summary>
    private static DataTable SalesEntities()
    {
        var table = new DataTable("Tables");
        foreach (var name in new[] { "TABLE_NAME", "TABLE_SCHEMA", "TABLE_TYPE", "ENTITY_TYPE", "DIMENSION_TYPE" })
            table.Columns.Add(name, typeof(string));
        table.Rows.Add("Customers", "", "TABLE", "Dimension", "");
        table.Rows.Add("Orders", "", "TABLE", "Fact", "");
        return table;
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) { return; }
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            lock (_requests) _requests.Add(request.HttpMethod + " " + path);
            var authorized = request.Headers["Authorization"] == "Bearer " + Token;
            var (status, body) =
                request.HttpMethod == "POST" && path == "/api/account/Login" ? (200, "{\"access_token\":\"" + Token + "\"}") :
                request.HttpMethod == "PUT" && path.StartsWith("/api/db/Adapter/") ? (200, "3") :
                !authorized ? (401, "{\"Message\":\"Unauthorized\"}") :
                request.HttpMethod == "POST" && path == "/api/adm/Connection" ? (200, JsonConvert.SerializeObject(new AdmServerConnection())) :
                request.HttpMethod == "POST" && path == "/api/adm/Open" ? (200, "{}") :
                request.HttpMethod == "GET" && path == "/api/adm/Db/Sales/Entities" ? (200, JsonConvert.SerializeObject(SalesEntities().ToAObject())) :
                (404, "");
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(body);
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    private static IDbProviderDriver LoadAdmDriver()
    {
        var type = typeof(DbProviderDriverADM).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == DataProviderType.Adm);
        return (IDbProviderDriver)Activator.CreateInstance(type);
    }

    private static DatabaseInfo Connect(string server)
    {
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.Adm, Server = server, Database = "Sales", User = "analyst", Password = "secret"
        };
        dbInfo.SetDbProvider(LoadAdmDriver().Provider);
        return dbInfo;
    }

    [TestMethod]
    public void ListsTheTablesOfADataModelThroughTheAdmProvider()
    {
        var dbInfo = Connect(_server);

        var tables = dbInfo.GetProvider().GetTables(dbInfo).Cast<TableInfo>().ToList();

        CollectionAssert.AreEqual(new[] { "Customers", "Orders" }, tables.Select(t => t.Name).ToList());
        CollectionAssert.AreEqual(new[] { DataModelEntityType.Dimension, DataModelEntityType.Fact },
            tables.Select(t => t.DataModelEntityType).ToList());
        CollectionAssert.AreEqual(new[] { "POST /api/account/Login", "POST /api/adm/Connection", "POST /api/adm/Open", "GET /api/adm/Db/Sales/Entities" },
            _requests);
    }

    [TestMethod]
    public void AnUnreachableServerGivesTheAdmProvidersError()
    {
        var closed = $"http://127.0.0.1:{FreePort()}";
        var dbInfo = Connect(closed);

        var ex = Assert.ThrowsException<DbProviderException>(() => dbInfo.CreateAndOpenConnection());

        Assert.IsInstanceOfType(ex.InnerException, typeof(AdmException));
        StringAssert.StartsWith(ex.InnerException.Message, closed + "Is not available.");
    }

    /// <summary>Two SDK helpers sharing one HttpClient (as RestClientBase's cached clients are shared) each send their own bearer token.</summary>
    [TestMethod]
    public void AHelperSendsItsOwnTokenOnAClientSharedWithAnotherHelper()
    {
        var handler = new RecordingHandler();
        var client = new HttpClient(handler);
        var ann = new Selmerel.Sdk.RestClientHelpers("http://server", "api", 30, client) { AuthToken = "ann-token" };
        var bob = new Selmerel.Sdk.RestClientHelpers("http://server", "api", 30, client) { AuthToken = "bob-token" };

        Assert.IsTrue(ann.Get("jobs"));
        bob.GetStream(new Uri("http://server/api/file")).Result.Dispose();

        CollectionAssert.AreEqual(new[] { "Bearer ann-token", "Bearer bob-token" }, handler.Authorizations);
    }

    /// <summary>The database agent client sends an adapter update to the adapter's own route (api/db/Adapter/{adapterGuid}/Update).</summary>
    [TestMethod]
    public void AnAdapterUpdateGoesToItsAdaptersRoute()
    {
        var adapter = Guid.NewGuid();

        Assert.AreEqual(3, new Selmerel.Sdk.DbAgentClient(_server).AdapterUpdate(new AdapterUpdateRequest { AdapterGuid = adapter }));

        CollectionAssert.Contains(_requests, $"PUT /api/db/Adapter/{adapter}/Update");
    }

    private sealed class RecordingHandler : HttpMessageHandler
    {
        public List<string> Authorizations { get; } = new();

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Authorizations.Add(request.Headers.Authorization?.ToString());
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("{}") });
        }
    }
}
