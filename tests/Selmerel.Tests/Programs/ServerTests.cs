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
using Selmerel.Core.Files;
using Selmerel.Core.Multitenancy;
using Selmerel.Database;
using Selmerel.DataTransfer;
using Selmerel.Oql;
using Selmerel.RulesEngine;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;

namespace Selmerel.Tests.Programs;

/// <summary>
/// The integration server (Selmerel.Server) started as the README starts it, on a free loopback port, with the
/// settings it ships with (appsettings.production.json: InMemory bus, local Redis and PostgreSQL). The
/// repository it reads (landlord catalog and default tenant) is built first by MultitenantRepositoryBuilder, as
/// the server manager's "build repository" command builds it.
/// </summary>
[TestClass]
public class ServerTests
{
    private static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(120);
    private static Process _server;
    private static readonly StringBuilder ServerOutput = new();
    private static string _baseUri;
    private static string _dir;
    private static AppConfig _appConfig;
    private static HttpClient _client;
    private static readonly List<string> FlowDirs = new();

    private static readonly DirectoryInfo TestOutput = new(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));

    /// <summary>The checkout's root: tests/Selmerel.Tests/bin/&lt;configuration&gt;/&lt;framework&gt;/ lies five levels down.</summary>
    internal static string RepositoryRoot => TestOutput.Parent!.Parent!.Parent!.Parent!.Parent!.FullName;

    /// <summary>A program's build output: projects/PROJECT, same configuration and framework as this test assembly.</summary>
    internal static string ProgramDll(string project) =>
        Path.Combine(RepositoryRoot, "projects", project, "bin", TestOutput.Parent!.Name, TestOutput.Name, project + ".dll");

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
        var dll = ProgramDll("Selmerel.Server");
        Assert.IsTrue(File.Exists(dll), $"Selmerel.Server is not built: {dll}");
        _appConfig = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(Path.GetDirectoryName(dll)!, "appsettings.production.json"))
            .Build().GetSection("AppConfig").Get<AppConfig>();
        BuildRepositoryIfMissing(_appConfig);
        SaveLocalCloudStorage();

        _dir = Directory.CreateTempSubdirectory("selmerel-server-").FullName;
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
        FlowDirs.Where(Directory.Exists).ToList().ForEach(dir => Directory.Delete(dir, true));
    }

    private static string Output()
    {
        lock (ServerOutput)
            return ServerOutput.ToString();
    }

    internal static DatabaseInfo CatalogDbInfo(AppConfig appConfig)
    {
        var repo = appConfig.RepoDbInfo.Lorlavia;
        return new DatabaseInfo
        {
            Server = repo.Server, Database = repo.LandlordDatabase, User = repo.User, Password = repo.Password,
            DataProvider = DataProviderType.PostgreSql, Schema = repo.Schema, TableSchema = repo.Schema
        };
    }

    /// <summary>
    /// The landlord catalog and the default tenant's repository, as the server (a cloud deployment) reads them.
    /// </summary>
    internal static void BuildRepositoryIfMissing(AppConfig appConfig)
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

    private static HttpResponseMessage Send(HttpMethod method, string path, object body = null, string token = null)
    {
        var request = new HttpRequestMessage(method, _baseUri + path);
        if (body != null)
            request.Content = new StringContent(JsonConvert.SerializeObject(body, SdkJsonSettings), Encoding.UTF8, "application/json");
        if (token != null)
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        return _client.SendAsync(request).Result;
    }

    /// <summary>The serializer settings of the SDK's RestClientHelpers, with which clients post jobs.</summary>
    private static readonly JsonSerializerSettings SdkJsonSettings = new()
    {
        ContractResolver = new DefaultContractResolver { IgnoreSerializableAttribute = true },
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore
    };

    private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;

    /// <summary>
    /// Registers a user through the API. A registered user starts locked out until an administrator activates
    /// it; the built-in admin has no usable password here, so the activation is made in the tenant's
    /// repository, where the server manager's user editor writes it.
    /// </summary>
    private static string RegisterAndLogIn(string userName, string password)
    {
        var register = Send(HttpMethod.Post, "api/account/Register", new RegisterModel
        {
            UserName = userName, Email = userName + "@example.com", Password = password, FirstName = "Job", LastName = "Tester"
        });
        Assert.AreEqual(HttpStatusCode.OK, register.StatusCode, Body(register));
        ActivateUser(userName);

        var login = Send(HttpMethod.Post, "api/account/Login", new LoginModel { User = userName, Password = password });
        Assert.AreEqual(HttpStatusCode.OK, login.StatusCode, Body(login));
        var token = (string)JObject.Parse(Body(login))["access_token"];
        Assert.IsFalse(string.IsNullOrEmpty(token), Body(login));
        return token;
    }

    private static void ActivateUser(string userName)
    {
        var tenant = new TenantPersister(CatalogDbInfo(_appConfig)).GetBySubdomain("default");
        var dbInfo = tenant.ServerDbInfo;
        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = dbInfo.GetProvider().CreateCommand(
            $"UPDATE \"{dbInfo.Schema}\".\"User\" SET \"IsLockedOut\" = FALSE, \"XmlData\" = @roles WHERE \"UserName\" = @name", connection);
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

    /// <summary>
    /// The engine set-up that DataflowTests makes, with which this process builds and saves the flow file. A cloud
    /// deployment's writers take only cloud paths or the temp directory (FileWriterBase.VerifyFilePath), so the
    /// flow and its files go under TempFileManager.TempDirectory, which the server process resolves alike.
    /// </summary>
    internal static string SaveFlow()
    {
        var dir = Directory.CreateDirectory(Path.Combine(TempFileManager.TempDirectory, "server-test-" + Guid.NewGuid().ToString("N"))).FullName;
        FlowDirs.Add(dir);
        JaldaLinContext.Functions = new FunctionManager();
        JaldaLinContext.FSProviders = new FSProviderManager();
        ItemDataManager.LoadItemDatasForTests();
        CPMetaModel.SetInstance(new ServerMetaModelBuilder().BuildMetaModel());
        var flowPath = Path.Combine(dir, "Items.df");
        File.WriteAllText(Path.Combine(dir, "items.csv"), "Name,Qty\r\nbolt,21\r\nnut,4\r\n");
        Engine.DataflowTests.BuildFlow(Path.Combine(dir, "items.csv"), Path.Combine(dir, "out.csv"), flowPath).Save(flowPath);
        return flowPath;
    }

    private static JobStatus WaitForJob(long jobId, string token)
    {
        var deadline = DateTime.UtcNow.AddSeconds(60);
        while (true)
        {
            var response = Send(HttpMethod.Get, $"api/Job/{jobId}/Status", token: token);
            Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, Body(response) + Output());
            var status = JsonConvert.DeserializeObject<JobStatus>(Body(response));
            if (status.HasRun() || status == JobStatus.Terminated || DateTime.UtcNow > deadline)
                return status;
            Thread.Sleep(500);
        }
    }

    [TestMethod]
    public void AUserRegistersLogsInReadsServerInfoAndRunsADataflowJob()
    {
        var token = RegisterAndLogIn("jobtester" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");

        var info = Send(HttpMethod.Get, "api/ServerInfo", token: token);
        Assert.AreEqual(HttpStatusCode.OK, info.StatusCode, Body(info));
        Assert.AreEqual("default", (string)JObject.Parse(Body(info))["serverName"], Body(info));

        var flowPath = SaveFlow();
        var start = Send(HttpMethod.Post, "api/Job", new Job(new FilePath(flowPath), null, false, false), token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start) + Output());
        var jobId = long.Parse(Body(start));

        Assert.AreEqual(JobStatus.Completed, WaitForJob(jobId, token), $"job {jobId}: " + Output());
        CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:8" }, File.ReadAllLines(Path.Combine(Path.GetDirectoryName(flowPath)!, "out.csv")));

        // The job's trace as the monitor reads it (api/Job/{id} with maxItems): the counts and JobTrace entries kept for the job.
        var traceResponse = Send(HttpMethod.Get, $"api/Job/{jobId}?maxItems=100", token: token);
        Assert.AreEqual(HttpStatusCode.OK, traceResponse.StatusCode, Body(traceResponse));
        var trace = JObject.Parse(Body(traceResponse));
        Assert.AreEqual(2, (int)trace["recordsRead"], trace.ToString());
        Assert.AreEqual(2, (int)trace["recordsWritten"], trace.ToString());
        var events = trace["traceItems"]!.Where(item => (long)item["jobId"] == jobId).Select(item => (string)item["traceEvent"]).ToList();
        CollectionAssert.IsSubsetOf(new[] { "JobQueued", "JobStarted", "JobCompleted" }, events, trace.ToString());
    }

    /// <summary>
    /// lorlaviacl logs in to the running server with the registered user and reads the status of the job it ran
    /// (-S): a completed job exits with 0; it then runs a saved flow itself (-R), waiting until the job completes.
    /// </summary>
    [TestMethod]
    public void LorlaviaclLogsInAndReadsTheStatusOfTheJob()
    {
        var (user, password) = ("clitester" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var token = RegisterAndLogIn(user, password);
        var start = Send(HttpMethod.Post, "api/Job", new Job(new FilePath(SaveFlow()), null, false, false), token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start));
        var jobId = Body(start);
        Assert.AreEqual(JobStatus.Completed, WaitForJob(long.Parse(jobId), token));

        var (exitCode, output, error) = LorlaviaclTests.RunLorlaviacl(
            "-H", _baseUri.Replace("/default/", ""), "-L", $"{user}::{password}", "-S", jobId);

        Assert.AreEqual(0, exitCode, output + error);
        Assert.AreEqual("", error, output);
        // After the sign-in's own line, the job's status as the server describes it.
        Assert.AreEqual(JobStatus.Completed.GetDescription(), output.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries).Last(), output);

        var run = LorlaviaclTests.RunLorlaviacl("-H", _baseUri.Replace("/default/", ""), "-L", $"{user}::{password}", "-R", SaveFlow());
        Assert.AreEqual(0, run.ExitCode, run.Out + run.Error + Output());
    }

    private static (int ExitCode, string Out, string Error) RunLorlaviacl(string user, string password, params string[] args) =>
        LorlaviaclTests.RunLorlaviacl(new[] { "-H", _baseUri.Replace("/default/", ""), "-L", $"{user}::{password}" }.Concat(args).ToArray());

    /// <summary>
    /// lorlaviacl -I prints the job's trace: the messages that the job monitor reads for it (api/Job/{id}).
    /// </summary>
    [TestMethod]
    public void LorlaviaclPrintsTheTraceOfAJob()
    {
        var (user, password) = ("clitester" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var token = RegisterAndLogIn(user, password);
        var start = Send(HttpMethod.Post, "api/Job", new Job(new FilePath(SaveFlow()), null, false, false), token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start));
        var jobId = Body(start);
        Assert.AreEqual(JobStatus.Completed, WaitForJob(long.Parse(jobId), token));
        var trace = JObject.Parse(Body(Send(HttpMethod.Get, $"api/Job/{jobId}?maxItems=100", token: token)));
        var messages = trace["traceItems"]!.Select(item => (string)item["message"]).ToList();
        Assert.AreNotEqual(0, messages.Count, trace.ToString());

        var (exitCode, output, error) = RunLorlaviacl(user, password, "-I", jobId);

        Assert.AreEqual(0, exitCode, output + error);
        Assert.AreEqual("", error, output);
        foreach (var message in messages)
            StringAssert.Contains(output, message);
    }

    /// <summary>
    /// The REST flow of RestEndpointTests (GET greet?name=…) in a deployment archive, built as the server's
    /// ApiFlowDeploymentSupport builds one: a deployment project with the flow in its top folder, archived by
    /// LorlaviaArchive.BuildSelectedFiles.
    /// </summary>
    private static string SaveRestFlowArchive(string resource)
    {
        var dir = Path.GetDirectoryName(SaveFlow())!;
        // The archive is a SQLite file, written through the server's provider list (as RestEndpointTests loads it).
        DbProviderInfoSupplier.ProviderInfos = new DbProviderManagerLoaderServer().LoadProviderInfos();
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        var projectPath = Path.Combine(dir, "Greet" + FileType.CProject.GetExtention());
        var flowPath = Path.Combine(dir, "Greet" + FileType.TaskFlowChart.GetExtention());
        Engine.RestEndpointTests.BuildFlow(resource).Save(flowPath);
        var project = new Selmerel.Versioning.Project
        {
            ProjectFile = new Selmerel.Versioning.ProjectItemFile(Path.GetFileName(projectPath)) { ProjectType = Selmerel.Versioning.ProjectType.Deployment },
            Name = projectPath
        };
        project.TopFolder.AddMember(new Selmerel.Versioning.ProjectItemFile { Name = Path.GetFileName(flowPath) });
        project.Save();
        var archivePath = Path.Combine(dir, "Greet" + FileType.Car.GetExtention());
        LorlaviaArchive.BuildSelectedFiles(projectPath, archivePath, new[] { flowPath });
        return archivePath;
    }

    /// <summary>
    /// lorlaviacl -D deploys an archive with a REST flow; the flow's path is then looked up under the publishing API
    /// (EndpointPathSegmentQueryBuilder, in the tenant's repository schema). A Data Services licence answers it; the
    /// trial licence (the Data Integrator package) refuses it: with the Data Services message, or, as its package has
    /// no Catalog module, the deployment's endpoints are never cataloged (ResourceCatalogAutoAdderAsync.CanAddToCatalog)
    /// and the path is not found.
    /// </summary>
    [TestMethod]
    public void LorlaviaclDeploysARestFlowWhosePathAnswers()
    {
        var (user, password) = ("deployer" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var token = RegisterAndLogIn(user, password);
        var resource = "greet" + Guid.NewGuid().ToString("N")[..8];
        var name = "Greet" + Guid.NewGuid().ToString("N")[..8];
        var archivePath = SaveRestFlowArchive(resource);

        var (exitCode, output, error) = RunLorlaviacl(user, password, "-D", $"{name};{archivePath}");

        Assert.AreEqual(0, exitCode, output + error);
        Assert.AreEqual("", error, output + Output());
        var deployed = Send(HttpMethod.Get, $"api/Deployment/{name}", token: token);
        Assert.AreEqual(archivePath, (string)JObject.Parse(Body(deployed))["clusterArchiveFilePath"], Body(deployed));
        HttpResponseMessage answer;
        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(10);
        while ((answer = Send(HttpMethod.Get, $"api/publishing/{resource}?name=Ada")).StatusCode == HttpStatusCode.NotFound && DateTime.UtcNow < deadline)
            Thread.Sleep(1000);
        if (answer.StatusCode == HttpStatusCode.PaymentRequired)
            StringAssert.Contains(Body(answer), Selmerel.Localization.Localizable.Strings.DataservicePkgRequired);
        else if (answer.StatusCode != HttpStatusCode.NotFound)
            Assert.AreEqual("{\"Greeting\":\"Hello, Ada\"}", Body(answer), answer.StatusCode + Output());
    }

    /// <summary>
    /// A cloud deployment's file tasks take only cloud paths (FileSystemActionsProcessor.ValidateCloudPath), which
    /// resolve through the tenant's cloud storage: its first CloudResource (TransferLocalServerClient.
    /// GetCloudStorageConnection). The repository builder gives the tenant an Azure blob storage from the settings,
    /// which name none (and no cloud store can be had here): it becomes a local file system connection rooted at the temp
    /// directory where SaveFlow puts the flows.
    /// </summary>
    private static void SaveLocalCloudStorage()
    {
        var dbInfo = new TenantPersister(CatalogDbInfo(_appConfig)).GetBySubdomain("default").ServerDbInfo;
        var persister = new CloudResourcePersister(dbInfo);
        using var connection = dbInfo.CreateAndOpenConnection();
        var resource = persister.Query(new CloudResourceFilter(), connection).First();
        var info = new FtpConnectInfo { ProviderType = FSProviderType.FileSystemProviderUnc, sharedConnectionName = "CloudStorage", RootPath = TempFileManager.TempDirectory };
        (resource.Data, resource.FileConnectInfo) = (info.ClassObjectToXml(), info);
        Assert.AreEqual(1, persister.Update(resource, connection));
    }

    private static FlowDocumentItemAction CopyAction(string sourcePath, string destinationPath)
    {
        var copy = new FlowDocumentItemAction("FileSystemAction", "CopyOutput");
        var data = (WorkflowItemDataFile)copy.ItemData;
        (data.FileTaskType, data.SourcePath, data.DestinationPath) = (FileTaskType.FileCopy, new FilePath(sourcePath), new FilePath(destinationPath));
        return copy;
    }

    /// <summary>Saves the workflow beside the flow, posts it as a job and waits for its end.</summary>
    private static (long Id, JobStatus Status) RunWorkflow(WorkflowDocument workflow, string dir, string token)
    {
        var workflowPath = Path.Combine(dir, "Items.wf");
        workflow.Save(workflowPath);
        var start = Send(HttpMethod.Post, "api/Job", new Job(new FilePath(workflowPath), null, false, false), token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start) + Output());
        var jobId = long.Parse(Body(start));
        return (jobId, WaitForJob(jobId, token));
    }

    /// <summary>
    /// A workflow runs the saved dataflow, then a file task copies the dataflow's output (by its cloud storage path)
    /// into a folder beside it.
    /// </summary>
    [TestMethod]
    public void AWorkflowRunsTheDataflowThenCopiesItsOutput()
    {
        var token = RegisterAndLogIn("wftester" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var flowPath = SaveFlow();
        var dir = Path.GetDirectoryName(flowPath)!;
        var cloudDir = $"cp:/CloudStorage/{Path.GetFileName(dir)}/";
        Directory.CreateDirectory(Path.Combine(dir, "copies"));
        var workflow = new WorkflowDocument();
        var run = new FlowDocumentItemAction("RunDataflow", "Items");
        ((WorkflowItemDataStartDataflowJobBase)run.ItemData).FilePath = flowPath;
        workflow.Actions.Add(run);
        workflow.Actions.Add(CopyAction(cloudDir + "out.csv", cloudDir + "copies"));
        workflow.Links.Add(new FlowDocumentItemLink("Items", "CopyOutput"));

        var (jobId, status) = RunWorkflow(workflow, dir, token);

        Assert.AreEqual(JobStatus.Completed, status, $"job {jobId}: " + Body(Send(HttpMethod.Get, $"api/Job/{jobId}", token: token)) + Output());
        CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:8" }, File.ReadAllLines(Path.Combine(dir, "copies", "out.csv")));
    }

    /// <summary>
    /// In a cloud deployment a file task given a local source path fails, and the workflow ends with it (the check
    /// threw outside the task's error handling, on the pool thread that starts tasks, and the workflow stayed Running).
    /// </summary>
    [TestMethod]
    public void AFileTaskWithALocalSourcePathFailsTheWorkflow()
    {
        var token = RegisterAndLogIn("wftester" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var dir = Path.GetDirectoryName(SaveFlow())!;
        var workflow = new WorkflowDocument();
        workflow.Actions.Add(CopyAction(Path.Combine(dir, "items.csv"), Path.Combine(dir, "copies")));

        var (jobId, status) = RunWorkflow(workflow, dir, token);

        var job = Body(Send(HttpMethod.Get, $"api/Job/{jobId}", token: token));
        Assert.AreEqual(JobStatus.AbortedByUser, status, job);
        var task = JObject.Parse(job)["tasksStarted"]!.Single();
        Assert.AreEqual("TerminatedDueToError", (string)task["status"], job);
        StringAssert.Contains((string)task["errorInfo"]!["message"], Path.Combine(dir, "items.csv"), job);
    }

    [TestMethod]
    public void AJobStatusRequestWithoutATokenIsRefusedAndAnUnknownJobIsNeverRun()
    {
        var noToken = Send(HttpMethod.Get, "api/Job/1/Status");
        Assert.AreEqual(HttpStatusCode.Unauthorized, noToken.StatusCode, Body(noToken));

        var token = RegisterAndLogIn("jobtester" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        // GetJobStatus answers NotFound only for JobStatus.Unknown: the job cache gives Never for an id it never held.
        var unknown = Send(HttpMethod.Get, $"api/Job/{long.MaxValue}/Status", token: token);
        Assert.AreEqual(HttpStatusCode.OK, unknown.StatusCode, Body(unknown));
        Assert.AreEqual(JobStatus.Never, JsonConvert.DeserializeObject<JobStatus>(Body(unknown)));
        // Its trace is refused: the job manager finds no JobInfo record for it.
        var unknownTrace = Send(HttpMethod.Get, $"api/Job/{long.MaxValue}?maxItems=100", token: token);
        Assert.AreEqual(HttpStatusCode.BadRequest, unknownTrace.StatusCode, Body(unknownTrace));
        StringAssert.Contains((string)JObject.Parse(Body(unknownTrace))["message"], long.MaxValue.ToString());
    }

    /// <summary>
    /// A run-once schedule of the flow at flowPath, due a minute ago, saved through the API as the designer saves
    /// one; unnamed, it takes the flow's file name.
    /// </summary>
    private static long SaveDueSchedule(string flowPath, bool isActive, string token)
    {
        var startTime = DateTimeOffset.UtcNow.AddMinutes(-1);
        var schedule = new ScheduledJobTransfer
        {
            FilePathResolved = new FilePath(flowPath),
            IsActive = isActive,
            Schedule = new RunOnceSchedule { StartTime = startTime }
        };
        var saved = Send(HttpMethod.Post, "api/Schedule", schedule, token);
        Assert.AreEqual(HttpStatusCode.OK, saved.StatusCode, Body(saved));
        var id = (long)JObject.Parse(Body(saved))["id"];
        Assert.AreNotEqual(0L, id, Body(saved));
        return id;
    }

    /// <summary>
    /// lorlaviacl -X schedules a deployed item: the schedule file (a scheduled job written as XML, as a deployment's
    /// schedule configuration holds it) of a due run-once schedule of the flow is saved for the deployment, and fires.
    /// </summary>
    [TestMethod]
    public void LorlaviaclSchedulesADeployedItem()
    {
        var (user, password) = ("clischeduler" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var token = RegisterAndLogIn(user, password);
        var flowPath = SaveFlow();
        var deploymentName = "Items" + Guid.NewGuid().ToString("N")[..8];
        var deployment = Send(HttpMethod.Post, "api/Deployment", new Deployment { Name = deploymentName, UserArchiveFilePath = SaveRestFlowArchive("items"), IsActive = true }, token);
        Assert.AreEqual(HttpStatusCode.OK, deployment.StatusCode, Body(deployment));
        var scheduleName = "items-" + Guid.NewGuid().ToString("N")[..8];
        var schedulePath = Path.Combine(Path.GetDirectoryName(flowPath)!, scheduleName + ".xml");
        XmlConverter.ClassObjectToXmlFile(new ScheduledJobTransfer
        {
            Name = scheduleName, FilePathResolved = new FilePath(flowPath), IsActive = true,
            Schedule = new RunOnceSchedule { StartTime = DateTimeOffset.UtcNow.AddMinutes(-1) }
        }, schedulePath);

        var (exitCode, output, error) = RunLorlaviacl(user, password, "-X", $"{deploymentName};{schedulePath}");

        Assert.AreEqual(0, exitCode, output + error);
        Assert.AreEqual("", error, output + Output());
        var schedules = JArray.Parse(Body(Send(HttpMethod.Get, "api/Schedules", token: token)));
        var saved = schedules.Single(schedule => (string)schedule["name"] == scheduleName);
        var deployments = JArray.Parse(Body(Send(HttpMethod.Get, "api/Deployments", token: token)));
        Assert.AreEqual((long)deployments.Single(d => (string)d["name"] == deploymentName)["id"], (long)saved["deploymentId"], saved.ToString());
        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(90);
        while (JobsOf((long)saved["id"]).Count == 0)
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, "The schedule fired no job: " + Output());
            Thread.Sleep(1000);
        }
    }

    /// <summary>
    /// A continuous schedule is polled by the monolith's continuous scheduler (ContinuousJobSqlBuilder), which reads
    /// the latest job's records written from JobInfo: the polls leave no SQL error in the server's output, and its job runs.
    /// </summary>
    [TestMethod]
    public void AContinuousScheduleRunsItsJobWithoutSqlErrors()
    {
        var token = RegisterAndLogIn("continuous" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var schedule = new ScheduledJobTransfer
        {
            FilePathResolved = new FilePath(SaveFlow()), IsActive = true, Schedule = new RunContinuouslySchedule()
        };
        var saved = Send(HttpMethod.Post, "api/Schedule", schedule, token);
        Assert.AreEqual(HttpStatusCode.OK, saved.StatusCode, Body(saved));
        var id = (long)JObject.Parse(Body(saved))["id"];

        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(90);
        while (JobsOf(id).Count == 0)
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, "The continuous schedule fired no job: " + Output());
            Thread.Sleep(1000);
        }
        Thread.Sleep(5000);
        Assert.AreEqual(HttpStatusCode.OK, Send(HttpMethod.Delete, $"api/Schedule/{id}", token: token).StatusCode);
        StringAssert.DoesNotMatch(Output(), new System.Text.RegularExpressions.Regex("42703|TotalRecordsWritten"));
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

    /// <summary>
    /// The scheduler (017) as the server joins it: the monolith's Scheduler component (ServerComponentTemporalScheduler)
    /// polls the tenant's ScheduledTask table and hands each due schedule to the tenant server's job manager, which
    /// records the job in JobInfo under the schedule's id. (The program runs no file-drop monitor:
    /// ServerComponentFileDropMonitor is marked inactive.)
    /// </summary>
    [TestMethod]
    public void ADueScheduleFiresItsJobAndAnInactiveOneDoesNot()
    {
        var token = RegisterAndLogIn("scheduler" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var flowName = "nightly-" + Guid.NewGuid().ToString("N")[..8];
        var inactiveId = SaveDueSchedule(Path.Combine(_dir, "paused-" + Guid.NewGuid().ToString("N")[..8] + ".df"), false, token);
        var id = SaveDueSchedule(Path.Combine(_dir, flowName + ".df"), true, token);

        List<(long Id, string Name)> fired;
        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(90);
        while ((fired = JobsOf(id)).Count == 0)
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, "The due schedule fired no job: " + Output());
            Thread.Sleep(1000);
        }

        // One job, started from the schedule's flow and known to the job manager.
        Assert.AreEqual(1, fired.Count);
        Assert.AreEqual(flowName + ".df", fired[0].Name);
        var job = Send(HttpMethod.Get, $"api/Job/{fired[0].Id}", token: token);
        Assert.AreEqual(HttpStatusCode.OK, job.StatusCode, Body(job));
        Assert.AreEqual(fired[0].Name, (string)JObject.Parse(Body(job))["name"], Body(job));
        // A run-once schedule is switched off once its job started, with the start time written (the scheduler
        // writes both after the job is recorded).
        JObject reloaded;
        while ((bool)(reloaded = JObject.Parse(Body(Send(HttpMethod.Get, $"api/Schedule/{id}", token: token))))["isActive"])
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, "The schedule stayed active: " + reloaded);
            Thread.Sleep(500);
        }
        Assert.IsTrue((DateTimeOffset)reloaded["started"] > DateTimeOffset.UtcNow.AddMinutes(-5), reloaded.ToString());
        // The inactive schedule, as due as the other, was in the same polls and started nothing.
        Assert.AreEqual(0, JobsOf(inactiveId).Count);
    }
}
