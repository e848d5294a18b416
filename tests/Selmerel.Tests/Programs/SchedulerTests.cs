using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Selmerel.Core;
using Selmerel.Core.Multitenancy;
using Selmerel.Database;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.Tests.Programs;

/// <summary>
/// The scheduler (017) as the integration server joins it: Selmerel.Server runs the monolith's multi-tenant
/// component group, whose Scheduler members (ServerComponentTemporalScheduler) poll the tenant's ScheduledTask
/// table on the tenant manager's pulse and hand each due schedule to the tenant server's job manager. A
/// schedule is saved through the API (api/Schedule) as the designer saves one; the job it fired is found in the
/// tenant's JobInfo by the schedule's id (the job manager records it there when it queues the job) and read back
/// through api/Job/{id}. The server starts as ServerTests starts it, on its shipped settings and a local
/// PostgreSQL. (The program runs no file-drop monitor: ServerComponentFileDropMonitor is marked inactive.)
/// </summary>
[TestClass]
public class SchedulerTests
{
    private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(120);
    private static readonly TimeSpan FireTimeout = TimeSpan.FromSeconds(90);
    private static Process _server;
    private static readonly StringBuilder ServerOutput = new();
    private static string _baseUri;
    private static string _dir;
    private static AppConfig _appConfig;
    private static HttpClient _client;
    private static string _token;

    private static string ServerDll()
    {
        var testDir = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));
        var root = testDir.Parent!.Parent!.Parent!.Parent!.Parent!.FullName;
        return Path.Combine(root, "projects", "Selmerel.Server", "bin", testDir.Parent.Name, testDir.Name, "Selmerel.Server.dll");
    }

    private static int FreeLoopbackPort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [ClassInitialize]
    public static void StartServer(TestContext context)
    {
        var dll = ServerDll();
        Assert.IsTrue(File.Exists(dll), $"Selmerel.Server is not built: {dll}");
        _appConfig = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(Path.GetDirectoryName(dll)!, "appsettings.production.json"))
            .Build().GetSection("AppConfig").Get<AppConfig>();
        BuildRepositoryIfMissing(_appConfig);

        _dir = Directory.CreateTempSubdirectory("selmerel-scheduler-").FullName;
        var port = FreeLoopbackPort();
        _baseUri = $"http://127.0.0.1:{port}/default/";
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = _dir, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { dll, "-P", port.ToString() })
            start.ArgumentList.Add(arg);
        _server = Process.Start(start)!;
        _server.OutputDataReceived += (_, e) => { lock (ServerOutput) ServerOutput.AppendLine(e.Data); };
        _server.ErrorDataReceived += (_, e) => { lock (ServerOutput) ServerOutput.AppendLine(e.Data); };
        _server.BeginOutputReadLine();
        _server.BeginErrorReadLine();

        _client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        var deadline = DateTime.UtcNow + StartTimeout;
        while (true)
        {
            Assert.IsFalse(_server.HasExited, "The server exited: " + Output());
            try
            {
                if (_client.GetAsync(_baseUri + "api/ServerInfo/Health").Result.StatusCode == HttpStatusCode.OK)
                    break;
            }
            catch (AggregateException) { }
            Assert.IsTrue(DateTime.UtcNow < deadline, "The server's health URL did not answer: " + Output());
            Thread.Sleep(1000);
        }
        _token = RegisterAndLogIn("scheduler" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
    }

    [ClassCleanup]
    public static void StopServer()
    {
        if (_server is { HasExited: false })
        {
            _server.Kill(true);
            _server.WaitForExit(10000);
        }
        _server?.Dispose();
        _client?.Dispose();
        if (_dir != null)
            Directory.Delete(_dir, true);
    }

    private static string Output()
    {
        lock (ServerOutput)
            return ServerOutput.ToString();
    }

    private static DatabaseInfo CatalogDbInfo(AppConfig appConfig)
    {
        var repo = appConfig.RepoDbInfo.Lorlavia;
        return new DatabaseInfo
        {
            Server = repo.Server, Database = repo.LandlordDatabase, User = repo.User, Password = repo.Password,
            DataProvider = DataProviderType.PostgreSql, Schema = repo.Schema, TableSchema = repo.Schema
        };
    }

    /// <summary>The landlord catalog and the default tenant's repository, built as ServerTests builds them.</summary>
    private static void BuildRepositoryIfMissing(AppConfig appConfig)
    {
        JaldaLinContext.DbProvidersFreeToUse ??= new DbProviderManagerFreeToUse();
        var repo = appConfig.RepoDbInfo.Lorlavia;
        var wasCloud = JaldaLinContext.IsCloudDeployment;
        var (oldDefault, oldSchema) = (MultiTenancyConstants.StrSelmerelDefault, MultiTenancyConstants.StrMultiTenantDbSchema);
        try
        {
            JaldaLinContext.IsCloudDeployment = appConfig.IsCloudDeployment;
            MultiTenancyConstants.StrSelmerelDefault = repo.TenantDefaultDbName;
            MultiTenancyConstants.StrMultiTenantDbSchema = repo.Schema;
            var builder = new MultitenantRepositoryBuilder(CatalogDbInfo(appConfig), appConfig);
            builder.BuildMultiTenantDb();
            if (new TenantPersister(CatalogDbInfo(appConfig)).GetBySubdomain("default") == null)
                builder.BuildTenantRepoAndAddToMultiTenantDb();
        }
        finally
        {
            JaldaLinContext.IsCloudDeployment = wasCloud;
            (MultiTenancyConstants.StrSelmerelDefault, MultiTenancyConstants.StrMultiTenantDbSchema) = (oldDefault, oldSchema);
        }
    }

    private static readonly JsonSerializerSettings SdkJsonSettings = new()
    {
        ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = true },
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    };

    private static HttpResponseMessage Send(HttpMethod method, string path, object body = null, string token = null)
    {
        var request = new HttpRequestMessage(method, _baseUri + path);
        if (body != null)
            request.Content = new StringContent(JsonConvert.SerializeObject(body, SdkJsonSettings), Encoding.UTF8, "application/json");
        if (token != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return _client.SendAsync(request).Result;
    }

    private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

    /// <summary>A registered user, activated in the tenant's repository as the server manager's user editor does.</summary>
    private static string RegisterAndLogIn(string userName, string password)
    {
        var register = Send(HttpMethod.Post, "api/account/Register", new RegisterModel
        {
            UserName = userName, Email = userName + "@example.com", Password = password, FirstName = "Job", LastName = "Scheduler"
        });
        Assert.AreEqual(HttpStatusCode.OK, register.StatusCode, Body(register));

        var dbInfo = new TenantPersister(CatalogDbInfo(_appConfig)).GetBySubdomain("default").ServerDbInfo;
        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = dbInfo.GetProvider().CreateCommand(
                   $"UPDATE \"{dbInfo.Schema}\".\"User\" SET \"IsLockedOut\" = FALSE, \"XmlData\" = @roles WHERE \"UserName\" = @name", connection))
        {
            var roles = command.CreateParameter();
            roles.ParameterName = "roles";
            roles.Value = Selmerel.DataContracts.UserProcessingUtility.RootRole;
            command.Parameters.Add(roles);
            var name = command.CreateParameter();
            name.ParameterName = "name";
            name.Value = userName;
            command.Parameters.Add(name);
            Assert.AreEqual(1, command.ExecuteNonQuery());
        }

        var login = Send(HttpMethod.Post, "api/account/Login", new LoginModel { User = userName, Password = password });
        Assert.AreEqual(HttpStatusCode.OK, login.StatusCode, Body(login));
        return (string)JObject.Parse(Body(login))["access_token"];
    }

    /// <summary>
    /// A run-once schedule of the flow at flowPath, due a minute ago, saved through the API as the designer saves
    /// one; unnamed, it takes the flow's file name.
    /// </summary>
    private static long SaveDueSchedule(string flowPath, bool isActive)
    {
        var startTime = DateTimeOffset.UtcNow.AddMinutes(-1);
        var schedule = new ScheduledJobTransfer
        {
            FilePathResolved = new FilePath(flowPath),
            IsActive = isActive,
            Schedule = new RunOnceSchedule { StartTime = startTime }
        };
        var saved = Send(HttpMethod.Post, "api/Schedule", schedule, _token);
        Assert.AreEqual(HttpStatusCode.OK, saved.StatusCode, Body(saved));
        var id = (long)JObject.Parse(Body(saved))["id"];
        Assert.AreNotEqual(0L, id, Body(saved));
        return id;
    }

    /// <summary>The jobs the tenant's job manager recorded for the schedule (JobInfo.ScheduledTaskId), by id and name.</summary>
    private static List<(long Id, string Name)> JobsOf(long scheduleId)
    {
        var dbInfo = new TenantPersister(CatalogDbInfo(_appConfig)).GetBySubdomain("default").ServerDbInfo;
        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = dbInfo.GetProvider().CreateCommand(
            $"SELECT \"Id\", \"Name\" FROM \"{dbInfo.Schema}\".\"JobInfo\" WHERE \"ScheduledTaskId\" = @id", connection);
        var parameter = command.CreateParameter();
        parameter.ParameterName = "id";
        parameter.Value = scheduleId;
        command.Parameters.Add(parameter);
        var jobs = new List<(long, string)>();
        using var reader = command.ExecuteReader();
        while (reader.Read())
            jobs.Add((reader.GetInt64(0), reader.GetString(1)));
        return jobs;
    }

    [TestMethod]
    public void ADueScheduleFiresItsJobAndAnInactiveOneDoesNot()
    {
        var flowName = "nightly-" + Guid.NewGuid().ToString("N")[..8];
        var inactiveId = SaveDueSchedule(Path.Combine(_dir, "paused-" + Guid.NewGuid().ToString("N")[..8] + ".df"), false);
        var id = SaveDueSchedule(Path.Combine(_dir, flowName + ".df"), true);

        List<(long Id, string Name)> fired;
        var deadline = DateTime.UtcNow + FireTimeout;
        while ((fired = JobsOf(id)).Count == 0)
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, "The due schedule fired no job: " + Output());
            Thread.Sleep(1000);
        }

        // One job, started from the schedule's flow and known to the job manager.
        Assert.AreEqual(1, fired.Count);
        Assert.AreEqual(flowName + ".df", fired[0].Name);
        var job = Send(HttpMethod.Get, $"api/Job/{fired[0].Id}", token: _token);
        Assert.AreEqual(HttpStatusCode.OK, job.StatusCode, Body(job));
        Assert.AreEqual(fired[0].Name, (string)JObject.Parse(Body(job))["name"], Body(job));
        // A run-once schedule is switched off once its job started, with the start time written.
        var reloaded = JObject.Parse(Body(Send(HttpMethod.Get, $"api/Schedule/{id}", token: _token)));
        Assert.IsFalse((bool)reloaded["isActive"], reloaded.ToString());
        Assert.IsTrue((DateTimeOffset)reloaded["started"] > DateTimeOffset.UtcNow.AddMinutes(-5), reloaded.ToString());
        // The inactive schedule, as due as the other, was in the same polls and started nothing.
        Assert.AreEqual(0, JobsOf(inactiveId).Count);
    }
}
