using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;
using Salesforce.Ado.Net;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Packaging;

namespace Selmerel.Tests.Providers;

/// <summary>
/// The Salesforce REST provider as the product loads it: the driver registered with [DbProvider] for
/// DataProviderType.Salesforce, its Provider set on a DatabaseInfo whose additional connection string
/// points the OAuth sign-in (LoginUrl) at a small stand-in of the REST service that the test serves on
/// loopback: the password grant on /services/oauth2/token, then SOQL queries on
/// /services/data/vXX.X/query answered page by page from the records the test gives it.
/// </summary>
[TestClass]
public class SalesforceProviderTests
{
    private const string User = "integration@example.com";
    private const string Password = "s3cret";
    private const string SecurityToken = "TOKEN42";
    private const string AccessToken = "00Dstand-in!token";

    /// <summary>Pages of records the stand-in answers a query with, the first page first.</summary>
    private static readonly JObject[][] Pages =
    {
        new[]
        {
            Account("001000000000001AAA", "Acme", "Energy"),
            Account("001000000000002AAA", "Globex", null),
        },
        new[]
        {
            Account("001000000000003AAA", "Initech", "Technology"),
        },
    };

    private HttpListener _listener;
    private string _server;
    private readonly List<string> _requests = new();
    private readonly List<string> _queries = new();

    private static JObject Account(string id, string name, string industry) => new()
    {
        ["attributes"] = new JObject { ["type"] = "Account", ["url"] = "/services/data/v60.0/sobjects/Account/" + id },
        ["Id"] = id,
        ["Name"] = name,
        ["Industry"] = industry,
    };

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
            lock (_requests) _requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath);
            var (status, body) = Answer(context.Request);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(body.ToString());
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    /// <summary>
    /// The token endpoint takes the form-encoded password grant (password followed by the security
    /// token); the data routes take the bearer token it gave out. A query answers its first page with
    /// a nextRecordsUrl, which answers the next page.
    /// </summary>
    private (int Status, JToken Body) Answer(HttpListenerRequest request)
    {
        var path = request.Url.AbsolutePath;
        if (request.HttpMethod == "POST" && path == "/services/oauth2/token")
        {
            using var reader = new StreamReader(request.InputStream);
            var form = System.Web.HttpUtility.ParseQueryString(reader.ReadToEnd());
            if (form["grant_type"] != "password" || form["username"] != User || form["password"] != Password + SecurityToken)
                return (400, new JObject { ["error"] = "invalid_grant", ["error_description"] = "authentication failure" });
            return (200, new JObject
            {
                ["access_token"] = AccessToken,
                ["instance_url"] = _server,
                ["id"] = _server + "/id/00D000000000001EAA/005000000000001AAA",
                ["token_type"] = "Bearer",
            });
        }

        if (request.Headers["Authorization"] != "Bearer " + AccessToken)
            return (401, new JArray(new JObject { ["message"] = "Session expired or invalid", ["errorCode"] = "INVALID_SESSION_ID" }));

        var match = System.Text.RegularExpressions.Regex.Match(path, @"^/services/data/v\d+\.\d+/query/?(?<page>[^/]*)$");
        if (request.HttpMethod != "GET" || !match.Success)
            return (404, new JArray(new JObject { ["message"] = "The requested resource does not exist", ["errorCode"] = "NOT_FOUND" }));

        int page = 0;
        if (match.Groups["page"].Value.Length == 0)
            lock (_queries) _queries.Add(request.QueryString["q"]);
        else
            page = int.Parse(match.Groups["page"].Value.Split('-')[1]);

        var result = new JObject
        {
            ["totalSize"] = Pages.Sum(p => p.Length),
            ["done"] = page == Pages.Length - 1,
            ["records"] = new JArray(Pages[page]),
        };
        if (page < Pages.Length - 1)
            result["nextRecordsUrl"] = match.Value.Substring(0, match.Value.IndexOf("/query") + 6) + "/01gD0000002HU6KIAW-" + (page + 1);
        return (200, result);
    }

    private static IDbProviderDriver LoadSalesforceDriver()
    {
        var type = typeof(SfDbProviderFactory).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == DataProviderType.Salesforce);
        return (IDbProviderDriver)Activator.CreateInstance(type);
    }

    private DatabaseInfo Connect(string password)
    {
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.Salesforce,
            User = User,
            Password = password,
            AdditionalConnectionString = "LoginUrl=" + _server,
        };
        dbInfo.SecurityToken.Value = SecurityToken;
        dbInfo.SetDbProvider(LoadSalesforceDriver().Provider);
        return dbInfo;
    }

    [TestMethod]
    public void RunsASoqlQueryAndReadsItsRowsThroughTheSalesforceProvider()
    {
        var dbInfo = Connect(Password);
        var provider = dbInfo.GetProvider();
        const string soql = "SELECT Id, Name, Industry FROM Account ORDER BY Name";

        var rows = new List<(string Id, string Name, string Industry)>();
        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = provider.CreateCommand(soql, connection))
        using (var reader = provider.ExecuteReader(command))
        {
            Assert.AreEqual(3, reader.FieldCount);
            while (reader.Read())
                rows.Add(((string)reader.GetValue(0), (string)reader.GetValue(1), (string)reader.GetValue(2)));
        }

        CollectionAssert.AreEqual(new[]
        {
            ("001000000000001AAA", "Acme", "Energy"),
            ("001000000000002AAA", "Globex", null),
            ("001000000000003AAA", "Initech", "Technology"),
        }, rows);
        CollectionAssert.AreEqual(new[] { soql }, _queries);
        CollectionAssert.Contains(_requests, "POST /services/oauth2/token");
        CollectionAssert.Contains(_requests, "GET /services/data/v60.0/query/01gD0000002HU6KIAW-1");
    }

    [TestMethod]
    public void AnEmptyFieldReadsAsDBNull()
    {
        var dbInfo = Connect(Password);
        var provider = dbInfo.GetProvider();

        var industryIsNull = new List<bool>();
        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = provider.CreateCommand("SELECT Id, Name, Industry FROM Account ORDER BY Name", connection))
        using (var reader = provider.ExecuteReader(command))
        {
            while (reader.Read())
                industryIsNull.Add(reader.IsDBNull(2));
        }

        CollectionAssert.AreEqual(new[] { false, true, false }, industryIsNull);
    }

    [TestMethod]
    public void AWrongPasswordGivesTheProvidersError()
    {
        var dbInfo = Connect("wrong");

        var error = Assert.ThrowsException<DbProviderException>(() => dbInfo.CreateAndOpenConnection());
        StringAssert.Contains(error.Message, "authentication failure");
        CollectionAssert.AreEqual(new[] { "POST /services/oauth2/token" }, _requests);
    }
}
