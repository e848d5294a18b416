using System.Diagnostics;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using Selmerel.Core;
using Selmerel.Core.Files;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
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
/// settings it ships with (appsettings.production.json: InMemory bus, local Redis and PostgreSQL), on the databases
/// those settings name emptied first, as a new machine has them: the server builds its repository (landlord
/// catalog and default tenant) on its first start, and its users sign in as the README says.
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

    /// <summary>The settings the server program ships with (appsettings.production.json beside it).</summary>
    internal static AppConfig ShippedConfig() => new ConfigurationBuilder()
        .AddJsonFile(Path.Combine(Path.GetDirectoryName(ProgramDll("Selmerel.Server"))!, "appsettings.production.json"))
        .Build().GetSection("AppConfig").Get<AppConfig>();

    [ClassInitialize]
    public static void StartServer(TestContext context)
    {
        var dll = ProgramDll("Selmerel.Server");
        Assert.IsTrue(File.Exists(dll), $"Selmerel.Server is not built: {dll}");
        _appConfig = ShippedConfig();
        EmptyDatabases(_appConfig);

        _dir = Directory.CreateTempSubdirectory("selmerel-server-").FullName;
        _client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        (_server, _baseUri) = StartServerProgram(_dir, ServerOutput, _client);
        SaveLocalCloudStorage();
    }

    /// <summary>
    /// The server program started as the README starts it (`-P` a free loopback port), in workingDirectory; returns
    /// once its health URL answers, with the base URI of the default tenant.
    /// </summary>
    private static (Process Server, string BaseUri) StartServerProgram(string workingDirectory, StringBuilder output, HttpClient client)
    {
        var port = FreeLoopbackPort();
        var baseUri = $"http://127.0.0.1:{port}/default/";
        var start = new ProcessStartInfo("dotnet") { WorkingDirectory = workingDirectory, RedirectStandardOutput = true, RedirectStandardError = true };
        foreach (var arg in new[] { ProgramDll("Selmerel.Server"), "-P", port.ToString() })
            start.ArgumentList.Add(arg);
        var server = Process.Start(start)!;
        server.OutputDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        server.ErrorDataReceived += (_, e) => { lock (output) output.AppendLine(e.Data); };
        server.BeginOutputReadLine();
        server.BeginErrorReadLine();

        string Text() { lock (output) return output.ToString(); }
        var deadline = DateTime.UtcNow + StartTimeout;
        while (true)
        {
            Assert.IsFalse(server.HasExited, "The server exited: " + Text());
            try
            {
                if (client.GetAsync(baseUri + "api/ServerInfo/Health").Result.StatusCode == HttpStatusCode.OK)
                    return (server, baseUri);
            }
            catch (AggregateException) { }
            Assert.IsTrue(DateTime.UtcNow < deadline, "The server's health URL did not answer: " + Text());
            Thread.Sleep(1000);
        }
    }

    /// <summary>
    /// The landlord, default tenant and vector databases the settings name, emptied of what the settings' user made
    /// in them, as .ci/run creates them on a new machine.
    /// </summary>
    private static void EmptyDatabases(AppConfig appConfig)
    {
        JaldaLinContext.DbProvidersFreeToUse ??= new DbProviderManagerFreeToUse();
        foreach (var database in new[] { appConfig.RepoDbInfo.Lorlavia.LandlordDatabase, appConfig.RepoDbInfo.Lorlavia.TenantDefaultDbName, appConfig.RepoDbInfo.Vector.DefaultDbName })
        {
            var dbInfo = new DatabaseInfo(CatalogDbInfo(appConfig)) { Database = database };
            using var connection = dbInfo.CreateAndOpenConnection();
            dbInfo.GetProvider().ExecuteNonQuery("DROP OWNED BY CURRENT_USER", connection, dbInfo);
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

    /// <summary>The default tenant of the landlord catalog; null while no repository has been built.</summary>
    internal static TenantInfo DefaultTenant(AppConfig appConfig)
    {
        JaldaLinContext.DbProvidersFreeToUse ??= new DbProviderManagerFreeToUse();
        try
        {
            return new TenantPersister(CatalogDbInfo(appConfig)).GetBySubdomain("default");
        }
        catch (DbProviderException)
        {
            return null;
        }
    }

    /// <summary>
    /// The other server programs start on the repository the integration server builds, as the README says: where
    /// none is built yet, the server is started once, as the README starts it, and stopped when it serves.
    /// </summary>
    internal static void StartServerIfNoRepository()
    {
        if (DefaultTenant(ShippedConfig()) != null)
            return;

        var dir = Directory.CreateTempSubdirectory("selmerel-server-").FullName;
        var output = new StringBuilder();
        using var client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        var (server, _) = StartServerProgram(dir, output, client);
        server.Kill(true);
        server.WaitForExit(10000);
        server.Dispose();
        Directory.Delete(dir, true);
        Assert.IsNotNull(DefaultTenant(ShippedConfig()), "The server built no repository: " + output);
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

    /// <summary>The README's first sign-in: the built-in administrator of a new repository, admin / admin.</summary>
    private const string AdminUser = "admin", AdminPassword = "admin";

    private static HttpResponseMessage LogIn(string userName, string password) =>
        Send(HttpMethod.Post, "api/account/Login", new LoginModel { User = userName, Password = password });

    /// <summary>The administrator's bearer token.</summary>
    private static string AdminToken()
    {
        var login = LogIn(AdminUser, AdminPassword);
        Assert.AreEqual(HttpStatusCode.OK, login.StatusCode, Body(login) + Output());
        var token = (string)JObject.Parse(Body(login))["access_token"];
        Assert.IsFalse(string.IsNullOrEmpty(token), Body(login));
        return token;
    }

    /// <summary>
    /// On the emptied databases the server built the landlord catalog and the default tenant's repository as it
    /// started (it answered its health URL), without an Azure storage resource that the settings do not name; the
    /// built-in administrator signs in with the README's password and reads the server's info.
    /// </summary>
    [TestMethod]
    public void TheServerBuildsItsRepositoryOnFreshDatabasesAndTheAdminSignsIn()
    {
        var tenant = DefaultTenant(_appConfig);
        Assert.IsNotNull(tenant, Output());
        using (var connection = tenant.ServerDbInfo.CreateAndOpenConnection())
            Assert.AreEqual(0, new CloudResourcePersister(tenant.ServerDbInfo)
                .Query(new CloudResourceFilter { ResourceType = CloudResourceType.CloudFileConnection }, connection).Count(r => r.Name != "CloudStorage"));

        var info = Send(HttpMethod.Get, "api/ServerInfo", token: AdminToken());

        Assert.AreEqual(HttpStatusCode.OK, info.StatusCode, Body(info));
        Assert.AreEqual("default", (string)JObject.Parse(Body(info))["serverName"], Body(info));
    }

    /// <summary>
    /// A registered user is locked out until the administrator activates it through api/auth/ActivateUser, the
    /// route the server manager's Activate command calls. Activation counts against the licence's client limit: the
    /// trial licence of a new repository allows one active user, the administrator, so the activation is refused
    /// with the licence's message and the user stays locked out.
    /// </summary>
    [TestMethod]
    public void ARegisteredUserWaitsForActivationWhichTheTrialsClientLimitRefuses()
    {
        var (userName, password) = ("second" + Guid.NewGuid().ToString("N")[..8], "Secret-123!");
        var register = Send(HttpMethod.Post, "api/account/Register", new RegisterModel
        {
            UserName = userName, Email = userName + "@example.com", Password = password, FirstName = "Second", LastName = "User"
        });
        Assert.AreEqual(HttpStatusCode.OK, register.StatusCode, Body(register));
        Assert.AreEqual(HttpStatusCode.BadRequest, LogIn(userName, password).StatusCode);

        var token = AdminToken();
        var users = Send(HttpMethod.Get, "api/auth/Users", token: token);
        Assert.AreEqual(HttpStatusCode.OK, users.StatusCode, Body(users));
        var user = JArray.Parse(Body(users)).Single(u => (string)u["userName"] == userName);
        Assert.IsTrue((bool)user["isLockedOut"], user.ToString());

        var activate = new HttpRequestMessage(HttpMethod.Post, _baseUri + "api/auth/ActivateUser")
        {
            Content = new StringContent(user.ToString(), Encoding.UTF8, "application/json")
        };
        activate.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        var activated = _client.SendAsync(activate).Result;

        Assert.AreEqual(HttpStatusCode.BadRequest, activated.StatusCode, Body(activated));
        Assert.AreEqual("Max client activation error.", (string)JObject.Parse(Body(activated))["Message"], Body(activated));
        Assert.AreEqual(HttpStatusCode.BadRequest, LogIn(userName, password).StatusCode);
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
            if (status.HasRun() || DateTime.UtcNow > deadline)
                return status;
            Thread.Sleep(500);
        }
    }

    [TestMethod]
    public void TheAdminRunsADataflowJob()
    {
        var token = AdminToken();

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
    /// A finished job run again as the job monitor's "rerun" asks for it (PUT api/Job/{id}/Rerun): the answer is the
    /// new job's id, and that job runs to Completed.
    /// </summary>
    [TestMethod]
    public void AFinishedJobRerunsUnderANewId()
    {
        var token = AdminToken();
        var start = Send(HttpMethod.Post, "api/Job", new Job(new FilePath(SaveFlow()), null, false, false), token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start) + Output());
        var jobId = long.Parse(Body(start));
        Assert.AreEqual(JobStatus.Completed, WaitForJob(jobId, token), $"job {jobId}: " + Output());

        var rerun = Send(HttpMethod.Put, $"api/Job/{jobId}/Rerun", token: token);

        Assert.AreEqual(HttpStatusCode.OK, rerun.StatusCode, Body(rerun) + Output());
        var rerunId = long.Parse(Body(rerun));
        Assert.AreNotEqual(jobId, rerunId);
        Assert.AreEqual(JobStatus.Completed, WaitForJob(rerunId, token), $"job {rerunId}: " + Output());
    }

    /// <summary>
    /// The short info of a job whose input file is missing, as the job monitor asks for it (POST api/JobShorts): the
    /// job's error is read back from the error detail stored with the job.
    /// </summary>
    [TestMethod]
    public void AFailedJobsShortInfoCarriesItsError()
    {
        var token = AdminToken();
        var flowPath = SaveFlow();
        File.Delete(Path.Combine(Path.GetDirectoryName(flowPath)!, "items.csv"));
        var start = Send(HttpMethod.Post, "api/Job", new Job(new FilePath(flowPath), null, false, false), token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start) + Output());
        var jobId = long.Parse(Body(start));
        Assert.AreEqual(JobStatus.AbortedByUser, WaitForJob(jobId, token), $"job {jobId}: " + Output());

        var filter = new JobListFilter();
        filter.JobIds.Add(jobId);
        var shorts = Send(HttpMethod.Post, "api/JobShorts", filter, token);

        Assert.AreEqual(HttpStatusCode.OK, shorts.StatusCode, Body(shorts) + Output());
        var error = JArray.Parse(Body(shorts)).Single()["errorInfo"] as JObject;
        Assert.IsNotNull(error, Body(shorts));
        StringAssert.Contains((string)error["message"], "items.csv", Body(shorts));
    }

    /// <summary>
    /// An AI flow chat as the chat page starts it: a SignalR client of the server's own hub (the integration server
    /// carries the AI service's chat hub) starts a default agent's chat with its client id; the AI flow job runs in
    /// the server, greets the client and waits; the client's message reaches the job over the server's bus, and the
    /// job's LLM call fails to reach the model (no OpenAI service here; the key is a placeholder), which the agent
    /// reports back. The agent is the designer's new AI flow as AddDefaultActions writes it, stored where the server
    /// reads its default agents: its nodes' Python code runs in the server (the Start node's code names the agent in
    /// the greeting, the LlmCall node's code puts the client's message into its template, the prompt the job's trace
    /// shows). The same flow with LlmCall code that fails on that message ends the session with the Python error.
    /// </summary>
    [TestMethod]
    public void AnAiFlowChatStartedOnTheServerAnswersOnItsHub()
    {
        var token = AdminToken();
        var configurations = JObject.Parse(Body(Send(HttpMethod.Get, "api/GeneralConfigurations", token: token)));
        configurations["apiConfig"]!["openAIApiKey"] = "placeholder-key";
        Assert.AreEqual(HttpStatusCode.OK, Send(HttpMethod.Post, "api/GeneralConfigurations", configurations, token).StatusCode);
        // The engine set-up with which this process builds the flow, as the command-line client sets its servers.
        JaldaLinContext.Functions ??= new FunctionManager();
        JaldaLinContext.Client.Servers ??= new lorlaviacl.CLClientApis();
        ItemDataManager.LoadItemDatasForTests();
        var agents = Path.Combine(Path.GetDirectoryName(ProgramDll("Selmerel.Server"))!, "Resources", "AiDefaultAgents", "DefaultAgents.db");
        Directory.CreateDirectory(Path.GetDirectoryName(agents)!);
        Selmerel.Transfer.AiAgent.AiFlowDocument Store(string name, string llmCallCode = null)
        {
            var flow = new Selmerel.Transfer.AiAgent.AiFlowDocument { Name = name };
            flow.AddDefaultActions();
            if (llmCallCode != null)
                ((Selmerel.Transfer.AiAgent.AiFlowItemDataLlmCall)flow.Actions["LlmCall"].ItemData).PythonCode = llmCallCode;
            new AiDefaultAgentsPersister(agents, true).AddOrUpdateFlow(new DefaultAgentInfo
            {
                AgentName = name, AgentResourcePath = name, AgentType = DefaultAgentType.AiFlow, XmlFileData = XmlConverter.ClassObjectToXml(flow)
            });
            return flow;
        }
        var chatAgent = Store("ChatAgent");
        Store("FailingAgent", "def build_prompt(agent_context : AiAgentContext, data_context : AiDataContext) -> TemplateParams :\n"
            + "    userQuery = agent_context.State.InputMessage.Message\n    if userQuery == 'Hello':\n        raise ValueError('no answer for ' + userQuery)\n    return TemplateParams(userQuery)");

        var replies = new System.Collections.Concurrent.BlockingCollection<WebMessageDTO>();
        var hub = new HubConnectionBuilder().WithUrl(_baseUri + "chathub").Build();
        hub.On<WebMessageDTO>("ReceiveMessage", replies.Add);
        hub.StartAsync().Wait();
        try
        {
            WebMessageDTO Next() => replies.TryTake(out var message, TimeSpan.FromSeconds(60)) ? message : throw new AssertFailedException("No reply\n" + Output());
            var clientId = Next().ClientId;
            (string Answer, long JobId) Chat(string agent)
            {
                var chat = Send(HttpMethod.Post, $"api/Chat/CreateDefaultAgentChat/{agent}/{clientId}", token: token);
                Assert.AreEqual("Success", (string)JObject.Parse(Body(chat))["responseType"], Body(chat));
                // The start node's greeting (its code names the agent), then the input node's prompt.
                Assert.AreEqual("Chat Agent has started.", Next().Payload, Output());
                var waiting = Next();
                Assert.AreEqual("Waiting for input", waiting.Payload);
                hub.InvokeAsync("SendMessage", new WebMessageDTO { SessionId = waiting.SessionId, Payload = "Hello" }).Wait();
                return (Next().Payload, waiting.AiAgentJobId);
            }

            var (answer, jobId) = Chat("ChatAgent");
            StringAssert.StartsWith(answer, "Session terminated due to error : ", Output());
            StringAssert.Contains(answer, "api.openai.com", Output());
            WaitForJob(jobId, token);
            // The job's trace is written behind its end: read until the prompt's line is in.
            JToken prompt = null;
            for (var tries = 0; prompt == null && tries < 40; tries++, Thread.Sleep(tries > 1 ? 500 : 0))
                prompt = JObject.Parse(Body(Send(HttpMethod.Get, $"api/Job/{jobId}?maxItems=100&severity=Verbose", token: token)))["traceItems"]!
                    .SingleOrDefault(item => (string)item["message"] == "Sending Prompt to LLM");
            Assert.IsNotNull(prompt, Output());
            Assert.AreEqual(((Selmerel.Transfer.AiAgent.AiFlowItemDataLlmCall)chatAgent.Actions["LlmCall"].ItemData).Template.Text.Replace("{UserQuery}", "Hello"), (string)prompt["sqlStatement"]);

            Assert.AreEqual("Session terminated due to error : Error running Python code in node 'LlmCall': no answer for Hello", Chat("FailingAgent").Answer, Output());
        }
        finally
        {
            hub.DisposeAsync().AsTask().Wait();
            File.Delete(agents);
        }
    }

    /// <summary>
    /// lorlaviacl logs in to the running server as the administrator and reads the status of the job it ran
    /// (-S): a completed job exits with 0; it then runs a saved flow itself (-R), waiting until the job completes.
    /// </summary>
    [TestMethod]
    public void LorlaviaclLogsInAndReadsTheStatusOfTheJob()
    {
        var (user, password) = (AdminUser, AdminPassword);
        var token = AdminToken();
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
        var (user, password) = (AdminUser, AdminPassword);
        var token = AdminToken();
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
        var (user, password) = (AdminUser, AdminPassword);
        var token = AdminToken();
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
    /// lorlaviacl runs (-R) a flow whose input file is missing: the job ends as the engine ends a job whose verifier
    /// fails (AbortedByUser), and the client returns instead of polling on, with that status as its exit code.
    /// </summary>
    [TestMethod]
    public void LorlaviaclReturnsTheStatusOfAFailedRunAsItsExitCode()
    {
        var (user, password) = (AdminUser, AdminPassword);
        var flowPath = SaveFlow();
        File.Delete(Path.Combine(Path.GetDirectoryName(flowPath)!, "items.csv"));

        var run = Task.Run(() => LorlaviaclTests.RunLorlaviacl("-H", _baseUri.Replace("/default/", ""), "-L", $"{user}::{password}", "-R", flowPath));

        Assert.IsTrue(run.Wait(TimeSpan.FromSeconds(90)), "lorlaviacl did not return: " + Output());
        Assert.AreEqual((int)JobStatus.AbortedByUser, run.Result.ExitCode, run.Result.Out + run.Result.Error + Output());
        StringAssert.Contains(run.Result.Out, Localization.Localizable.Messages.JobIdP0.Text.Split("{0}")[0], run.Result.Error);
    }

    /// <summary>
    /// A cloud deployment's file tasks take only cloud paths (FileSystemActionsProcessor.ValidateCloudPath), which
    /// resolve through the tenant's cloud storage: its first CloudResource (TransferLocalServerClient.
    /// GetCloudStorageConnection). The repository builder makes one only from a blob storage the settings name
    /// (FilePathSubstitution); the shipped settings name none, and no cloud store can be had here, so the test gives
    /// the tenant a local file system connection rooted at the temp directory where SaveFlow puts the flows.
    /// </summary>
    private static void SaveLocalCloudStorage()
    {
        var dbInfo = DefaultTenant(_appConfig).ServerDbInfo;
        var info = new FtpConnectInfo { ProviderType = FSProviderType.FileSystemProviderUnc, sharedConnectionName = "CloudStorage", RootPath = TempFileManager.TempDirectory };
        MultitenantRepositoryBuilder.SaveCloudResourceToDatabase(dbInfo, new CloudResource
        {
            Name = "CloudStorage", ResourceType = CloudResourceType.CloudFileConnection, Data = info.ClassObjectToXml(), FileConnectInfo = info
        });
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
        var token = AdminToken();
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
        var token = AdminToken();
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

    /// <summary>
    /// The data model tasks on the server: a workflow reverse engineers a PostgreSQL schema into a .mdl, and a Database
    /// Delete task given that .mdl truncates its tables; both jobs end Completed. (The tasks' output did not fit the
    /// meta the workflow holds for them, and the server's file cache had no loader for .mdl, which threw on the pool
    /// thread that starts tasks and left the job Running.)
    /// </summary>
    [TestMethod]
    public void AWorkflowReverseEngineersASchemaAndADatabaseDeleteTruncatesItsTablesFromTheModel()
    {
        var token = AdminToken();
        var dir = Path.GetDirectoryName(SaveFlow())!;
        var settings = (Environment.GetEnvironmentVariable("SELMEREL_TEST_POSTGRES") ?? "127.0.0.1;5432;selmerel_test;selmerel;selmerel").Split(';');
        var schema = "models_" + Guid.NewGuid().ToString("N")[..8];
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.PostgreSql, Server = settings[0], Port = int.Parse(settings[1]), Database = settings[2],
            User = settings[3], Password = settings[4], Schema = schema
        };
        long Count(string table) => Convert.ToInt64(dbInfo.GetProvider().ExecuteScalar($"SELECT COUNT(*) FROM {schema}.\"{table}\"", dbInfo));
        using (var connection = dbInfo.CreateAndOpenConnection())
            dbInfo.GetProvider().ExecuteNonQuery($"CREATE SCHEMA {schema}; CREATE TABLE {schema}.\"Parts\" (\"Id\" int PRIMARY KEY, \"Name\" varchar(50)); " +
                $"CREATE TABLE {schema}.\"Orders\" (\"Id\" int PRIMARY KEY, \"PartId\" int REFERENCES {schema}.\"Parts\", \"Qty\" int); " +
                $"INSERT INTO {schema}.\"Parts\" VALUES (1, 'bolt'), (2, 'nut'); INSERT INTO {schema}.\"Orders\" VALUES (1, 1, 5), (2, 2, 7)", connection, dbInfo);
        var modelPath = Path.Combine(dir, "model.mdl");
        var reverse = new FlowDocumentItemAction("DataModelOperations", "Reverse");
        var operations = ((WorkflowItemDataDataModelOperations)reverse.ItemData).DataModelOperationsContext;
        (operations.Action, operations.DbInfo, operations.OutputDataModelFilePath) = (DataModelAction.ReverseEngineer, dbInfo, new FilePath(modelPath));
        var reverseWorkflow = new WorkflowDocument();
        reverseWorkflow.Actions.Add(reverse);

        var (reverseId, reverseStatus) = RunWorkflow(reverseWorkflow, dir, token);

        Assert.AreEqual(JobStatus.Completed, reverseStatus, $"job {reverseId}: " + Body(Send(HttpMethod.Get, $"api/Job/{reverseId}", token: token)));
        var model = (DataModelDocument)DataModelDocument.Load(modelPath);
        CollectionAssert.AreEquivalent(new[] { "Orders", "Parts" }, model.Entities.Select(entity => entity.Name).ToArray());

        var delete = new FlowDocumentItemAction("DatabaseDelete", "Truncate");
        var deleteContext = ((WorkflowItemDatabaseDelete)delete.ItemData).DeleteContext;
        (deleteContext.DbInfo, deleteContext.DataModelFilePath) = (dbInfo, new FilePath(modelPath));
        deleteContext.DatabaseDeleteConfigurationOptions.TruncateTables = true;
        var deleteWorkflow = new WorkflowDocument();
        deleteWorkflow.Actions.Add(delete);

        var (deleteId, deleteStatus) = RunWorkflow(deleteWorkflow, dir, token);

        Assert.AreEqual(JobStatus.Completed, deleteStatus, $"job {deleteId}: " + Body(Send(HttpMethod.Get, $"api/Job/{deleteId}", token: token)));
        Assert.AreEqual(0, Count("Orders") + Count("Parts"));
    }

    /// <summary>
    /// The admin's user groups on the PostgreSQL repository: two saved and listed, both owned by the admin, a third
    /// under a taken name refused with the product's message, the admin added to one and listed as its user, and one
    /// deleted. (The name filter's unquoted column did not resolve there, the owner lookup read the normalized name
    /// column, and the owner filter's operator had no SQL text.)
    /// </summary>
    [TestMethod]
    public void TheAdminSavesListsJoinsAndDeletesUserGroups()
    {
        var token = AdminToken();
        var names = new[] { "Mechanics", "Drivers" }.Select(name => name + Guid.NewGuid().ToString("N")[..6]).ToArray();
        foreach (var name in names)
        {
            var save = Send(HttpMethod.Post, "api/UserRole/SaveGroup", new Group { Id = -1, Name = name, Description = "shop floor" }, token);
            Assert.AreEqual(HttpStatusCode.OK, save.StatusCode, Body(save));
        }
        Group[] Saved() => JsonConvert.DeserializeObject<Group[]>(Body(Send(HttpMethod.Get, "api/UserRole/AllGroups", token: token)))
            .Where(group => names.Contains(group.Name)).ToArray();
        var groups = Saved();
        CollectionAssert.AreEquivalent(names, groups.Select(group => group.Name).ToArray());

        var owned = Send(HttpMethod.Post, "api/UserRole/MyOwnedGroups", new MyOwnedGroupsRequestDTO { Take = 100, MyGroups = true }, token);
        Assert.AreEqual(HttpStatusCode.OK, owned.StatusCode, Body(owned));
        foreach (var name in names)
            StringAssert.Contains(Body(owned), name);

        var taken = Send(HttpMethod.Post, "api/UserRole/SaveGroup", new Group { Id = -1, Name = names[0] }, token);
        Assert.AreEqual(HttpStatusCode.BadRequest, taken.StatusCode, Body(taken));
        StringAssert.Contains(Body(taken), Selmerel.Localization.Localizable.Messages.UniqueNameForGroup.Text);

        var admin = JsonConvert.DeserializeObject<User[]>(Body(Send(HttpMethod.Get, "api/UserRole/AllUsers", token: token))).Single(user => user.UserName == AdminUser);
        var join = Send(HttpMethod.Post, "api/UserRole/AddUserInGroup", new[] { new RoleUserGroup { RoleUserId = admin.Id, GroupId = groups[0].Id, Role = "Member", CreatedBy = AdminUser } }, token);
        Assert.AreEqual(HttpStatusCode.OK, join.StatusCode, Body(join));
        var members = JsonConvert.DeserializeObject<JArray>(Body(Send(HttpMethod.Get, $"api/UserRole/Users/{groups[0].Id}", token: token)));
        Assert.IsTrue(members.Any(member => (string)member["userName"] == AdminUser), members.ToString());

        var delete = Send(HttpMethod.Post, "api/UserRole/DeleteGroup", new[] { groups[1] }, token);
        Assert.AreEqual(HttpStatusCode.OK, delete.StatusCode, Body(delete));
        CollectionAssert.AreEqual(new[] { groups[0].Name }, Saved().Select(group => group.Name).ToArray());
    }

    [TestMethod]
    public void AJobStatusRequestWithoutATokenIsRefusedAndAnUnknownJobIsNotFound()
    {
        var noToken = Send(HttpMethod.Get, "api/Job/1/Status");
        Assert.AreEqual(HttpStatusCode.Unauthorized, noToken.StatusCode, Body(noToken));

        var token = AdminToken();
        // GetJobStatus answers NotFound for JobStatus.Unknown, which the job cache gives for an id it never held.
        var unknown = Send(HttpMethod.Get, $"api/Job/{long.MaxValue}/Status", token: token);
        Assert.AreEqual(HttpStatusCode.NotFound, unknown.StatusCode, Body(unknown));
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
        var (user, password) = (AdminUser, AdminPassword);
        var token = AdminToken();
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
    /// A data preview as the designer asks for one (DataflowViewEngineBase.GetData): the job that LorlaviaArchive.CreateJob
    /// builds for a step is started (PUT Preview/Start), watched until it has run (PUT Preview/{id}) and its rows read
    /// (GET Preview/{id}): the 3-column CSV source's rows, then the expression step's. An id no preview has is not found.
    /// </summary>
    [TestMethod]
    public void ADataPreviewReturnsTheRowsOfTheSourceAndOfTheExpressionStep()
    {
        var token = AdminToken();
        var flowPath = SaveFlow();
        var csv = Path.Combine(Path.GetDirectoryName(flowPath)!, "items.csv");
        File.WriteAllText(csv, "Name,Qty,Bin\r\nbolt,21,A\r\nnut,4,B\r\nwasher,7,C\r\npin,3,D\r\nscrew,10,E\r\n");
        // The designer's document is named by its file.
        var document = Engine.DataflowTests.BuildFlow(csv, csv + ".out", flowPath);
        document.Name = flowPath;
        JaldaLinContext.Client.Servers ??= new lorlaviacl.CLClientApis();

        List<string> Preview(string action)
        {
            var job = LorlaviaArchive.CreateJob(new JobSettings
            {
                Document = document, FilePath = document.Name, IsPreview = true,
                PreviewSettings = new DataPreviewSettings { ActionName = action, PreviewType = DataPreviewType.Output, MaxRecordsToProcess = 100 }
            });
            var start = Send(HttpMethod.Put, "api/Preview/Start", job, token);
            Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start) + Output());
            var id = long.Parse(Body(start));
            var deadline = DateTime.UtcNow.AddSeconds(60);
            JObject info;
            while (!(info = JObject.Parse(Body(Send(HttpMethod.Put, $"api/Preview/{id}", new MonitoringRequestInfo { ProcessId = id }, token))))["status"]!.ToObject<JobStatus>().HasRun())
            {
                Assert.IsTrue(DateTime.UtcNow < deadline, info + Output());
                Thread.Sleep(500);
            }
            Assert.AreEqual(JobStatus.Completed, info["status"]!.ToObject<JobStatus>(), info + Output());
            var data = Send(HttpMethod.Get, $"api/Preview/{id}?startIndex=0&maxCount=100", token: token);
            Assert.AreEqual(HttpStatusCode.OK, data.StatusCode, Body(data) + Output());
            return JsonConvert.DeserializeObject<PreviewResponse>(Body(data))!.Data.rows.Select(row => string.Join("/", row.values.Select(v => v.value))).ToList();
        }

        CollectionAssert.AreEqual(new[] { "bolt/21/A", "nut/4/B", "washer/7/C", "pin/3/D", "screw/10/E" }, Preview("Source"), Output());
        CollectionAssert.AreEqual(new[] { "bolt/21/BOLT:42", "nut/4/NUT:8", "washer/7/WASHER:14", "pin/3/PIN:6", "screw/10/SCREW:20" }, Preview("Transform"), Output());
        var unknown = Send(HttpMethod.Get, $"api/Preview/{long.MaxValue}?startIndex=0&maxCount=100", token: token);
        StringAssert.Contains(Body(unknown), $"Data preview process {long.MaxValue} not found.");
    }

    /// <summary>
    /// A data preview read in pages as DataflowViewEngine asks for them (MaxCount rows from StartItem, which advances by
    /// the rows received): after a full first page of the 5-row source, the second page holds the next rows.
    /// </summary>
    [TestMethod]
    public void ADataPreviewReadInPagesReturnsTheNextRowsOnTheSecondPage()
    {
        var token = AdminToken();
        var flowPath = SaveFlow();
        var csv = Path.Combine(Path.GetDirectoryName(flowPath)!, "items.csv");
        File.WriteAllText(csv, "Name,Qty,Bin\r\nbolt,21,A\r\nnut,4,B\r\nwasher,7,C\r\npin,3,D\r\nscrew,10,E\r\n");
        var document = Engine.DataflowTests.BuildFlow(csv, csv + ".out", flowPath);
        document.Name = flowPath;
        JaldaLinContext.Client.Servers ??= new lorlaviacl.CLClientApis();
        var job = LorlaviaArchive.CreateJob(new JobSettings
        {
            Document = document, FilePath = document.Name, IsPreview = true,
            PreviewSettings = new DataPreviewSettings { ActionName = "Source", PreviewType = DataPreviewType.Output, MaxRecordsToProcess = 100 }
        });
        var start = Send(HttpMethod.Put, "api/Preview/Start", job, token);
        Assert.AreEqual(HttpStatusCode.OK, start.StatusCode, Body(start) + Output());
        var id = long.Parse(Body(start));
        var deadline = DateTime.UtcNow.AddSeconds(60);
        JObject info;
        while (!(info = JObject.Parse(Body(Send(HttpMethod.Put, $"api/Preview/{id}", new MonitoringRequestInfo { ProcessId = id }, token))))["status"]!.ToObject<JobStatus>().HasRun())
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, info + Output());
            Thread.Sleep(500);
        }

        List<string> Page(int startIndex)
        {
            var data = Send(HttpMethod.Get, $"api/Preview/{id}?startIndex={startIndex}&maxCount=2", token: token);
            Assert.AreEqual(HttpStatusCode.OK, data.StatusCode, Body(data) + Output());
            return JsonConvert.DeserializeObject<PreviewResponse>(Body(data))!.Data.rows.Select(row => string.Join("/", row.values.Select(v => v.value))).ToList();
        }

        CollectionAssert.AreEqual(new[] { "bolt/21/A", "nut/4/B" }, Page(0), Output());
        CollectionAssert.AreEqual(new[] { "washer/7/C", "pin/3/D" }, Page(2), Output());
    }

    /// <summary>
    /// A continuous schedule is polled by the monolith's continuous scheduler (ContinuousJobSqlBuilder), which reads
    /// the latest job's records written from JobInfo. Saved after a run-once schedule has fired, its job runs and
    /// reruns, and the polls leave no SQL error in the server's output.
    /// </summary>
    [TestMethod]
    public void AContinuousScheduleSavedAfterARunOnceOneFiredRunsAndRerunsItsJob()
    {
        var token = AdminToken();
        var onceId = SaveDueSchedule(SaveFlow(), true, token);
        var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(90);
        while (JobsOf(onceId).Count == 0)
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, "The run-once schedule fired no job: " + Output());
            Thread.Sleep(1000);
        }

        var schedule = new ScheduledJobTransfer
        {
            FilePathResolved = new FilePath(SaveFlow()), IsActive = true, Schedule = new RunContinuouslySchedule()
        };
        var saved = Send(HttpMethod.Post, "api/Schedule", schedule, token);
        Assert.AreEqual(HttpStatusCode.OK, saved.StatusCode, Body(saved));
        var id = (long)JObject.Parse(Body(saved))["id"];

        deadline = DateTime.UtcNow + TimeSpan.FromSeconds(90);
        while (JobsOf(id).Count < 2)
        {
            Assert.IsTrue(DateTime.UtcNow < deadline, $"The continuous schedule ran {JobsOf(id).Count} jobs: " + Output());
            Thread.Sleep(1000);
        }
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
    /// records the job in JobInfo under the schedule's id.
    /// </summary>
    [TestMethod]
    public void ADueScheduleFiresItsJobAndAnInactiveOneDoesNot()
    {
        var token = AdminToken();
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

    /// <summary>
    /// A file-drop schedule saved through the API. The monolith's Scheduler group runs ServerComponentFileDropMonitor,
    /// which watches the schedule's folder; a file dropped there gets its PendingFileDrop row (its id generated) and is
    /// queued (FileDropJobQueueMessage) once its copy completed, and the file-drop job consumer starts the schedule's
    /// job, recorded in JobInfo under the schedule's id. When the job ends, FileDropJobCompletionConsumer renames the
    /// file $PROC_&lt;row id&gt;_&lt;name&gt;. A second file dropped after the first was processed starts a second job.
    /// </summary>
    [TestMethod]
    public void TwoFilesDroppedOneAfterTheOtherInAWatchedFolderStartTwoJobsAndAreRenamed()
    {
        var token = AdminToken();
        var flowPath = SaveFlow();
        var dropDir = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(flowPath)!, "drop")).FullName;
        var saved = Send(HttpMethod.Post, "api/Schedule", new ScheduledJobTransfer
        {
            FilePathResolved = new FilePath(flowPath),
            IsActive = true,
            Schedule = new RunOnFileDropSchedule { DirectoryToWatch = dropDir, Filter = "*.csv" }
        }, token);
        Assert.AreEqual(HttpStatusCode.OK, saved.StatusCode, Body(saved));
        var id = (long)JObject.Parse(Body(saved))["id"];

        try
        {
            foreach (var (name, count) in new[] { ("first", 1), ("second", 2) })
            {
                File.WriteAllText(Path.Combine(dropDir, name + ".csv"), "Name,Qty\r\nbolt,1\r\n");
                var deadline = DateTime.UtcNow + TimeSpan.FromSeconds(90);
                while (JobsOf(id).Count < count || Directory.GetFiles(dropDir, "$PROC_*").Length < count)
                {
                    Assert.IsTrue(DateTime.UtcNow < deadline, $"{JobsOf(id).Count} jobs, renamed: {string.Join(", ", Directory.GetFiles(dropDir))}: " + Output());
                    Thread.Sleep(1000);
                }
            }
            Assert.IsTrue(JobsOf(id).All(job => job.Name == "Items.df"), Output());
            // Each file renamed with its own row's id: $PROC_<id>_first.csv and $PROC_<id>_second.csv, the ids distinct.
            var renamed = Directory.GetFiles(dropDir).Select(Path.GetFileName).Order().ToList();
            Assert.AreEqual(2, renamed.Count, string.Join(", ", renamed));
            StringAssert.Matches(renamed[0], new System.Text.RegularExpressions.Regex(@"^\$PROC_\d+_first\.csv$"));
            StringAssert.Matches(renamed[1], new System.Text.RegularExpressions.Regex(@"^\$PROC_\d+_second\.csv$"));
            Assert.AreNotEqual(renamed[0].Split('_')[1], renamed[1].Split('_')[1], string.Join(", ", renamed));
        }
        finally
        {
            // The folder goes with the test's flows: the schedule goes too.
            Send(HttpMethod.Delete, $"api/Schedule/{id}", token: token);
        }
    }

    /// <summary>
    /// A group's member list saved through api/UserRole/AddUserInGroup, as the server manager saves it, replaces the
    /// group's rows in RoleUserGroup with the items sent.
    /// </summary>
    [TestMethod]
    public void AGroupsMemberListSavedThroughAddUserInGroupIsStored()
    {
        const long groupId = 1;
        var items = new List<RoleUserGroup>
        {
            new() { GroupId = groupId, RoleUserId = 1, Role = "Owner" },
            new() { GroupId = groupId, RoleUserId = 2, Role = "Member" }
        };

        var added = Send(HttpMethod.Post, "api/UserRole/AddUserInGroup", items, AdminToken());

        Assert.AreEqual(HttpStatusCode.OK, added.StatusCode, Body(added));
        CollectionAssert.AreEquivalent(new List<(long, string)> { (1, "Owner"), (2, "Member") }, MembersOf(groupId));
    }

    /// <summary>The users and roles that RoleUserGroup holds for the group.</summary>
    private static List<(long RoleUserId, string Role)> MembersOf(long groupId)
    {
        var dbInfo = new TenantPersister(CatalogDbInfo(_appConfig)).GetBySubdomain("default").ServerDbInfo;
        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = dbInfo.GetProvider().CreateCommand(
            $"SELECT \"RoleUserId\", \"Role\" FROM \"{dbInfo.Schema}\".\"RoleUserGroup\" WHERE \"GroupId\" = @id", connection);
        var parameter = command.CreateParameter();
        parameter.ParameterName = "id";
        parameter.Value = groupId;
        command.Parameters.Add(parameter);
        var members = new List<(long, string)>();
        using var reader = command.ExecuteReader();
        while (reader.Read())
            members.Add((reader.GetInt64(0), reader.GetString(1)));
        return members;
    }

    /// <summary>
    /// The designer's tools that the server knows as client functions (read by the AI agent's function batches), from
    /// the MCP method handler that the server's Program builds as 068's and 072's do.
    /// </summary>
    [TestMethod]
    public void TheServerAnswersItsLlmClientFunctions()
    {
        var response = Send(HttpMethod.Get, "api/GetLlmClientFunctions");
        Assert.AreEqual(HttpStatusCode.OK, response.StatusCode, Body(response) + Output());
        var names = JArray.Parse(Body(response)).Select(f => (string)f["name"]).ToList();
        CollectionAssert.Contains(names, "AddSourceActionToDataflow", Body(response));
    }

    /// <summary>
    /// The directory-user login issues a token only to a user registered with a directory provider: the built-in
    /// administrator, a password user, named there without a password, is refused, and still signs in with its password.
    /// </summary>
    [TestMethod]
    public void TheDirectoryLoginRefusesAPasswordUserGivenOnlyItsName()
    {
        var login = Send(HttpMethod.Post, "api/account/LoginActiveDirectoryUser", new LoginModel { User = AdminUser });

        Assert.AreEqual(HttpStatusCode.BadRequest, login.StatusCode, Body(login));
        Assert.AreEqual(HttpStatusCode.OK, LogIn(AdminUser, AdminPassword).StatusCode);
    }

    /// <summary>
    /// In the shipped cloud deployment the file system API uploads into and downloads from the server's temp
    /// directory only: a file there goes up and comes back, a path beside the server is refused both ways.
    /// </summary>
    [TestMethod]
    public void TheFileSystemApiServesOnlyTheTempDirectory()
    {
        var token = AdminToken();
        HttpResponseMessage Upload(string target)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, _baseUri + "CPFileSystem/UploadFile?TargetFilePath=" + Uri.EscapeDataString(target))
            {
                Content = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes("rows")), "file", "rows.txt" } }
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return _client.SendAsync(request).Result;
        }
        var inTemp = Path.Combine(TempFileManager.TempDirectory, "cp-" + Guid.NewGuid().ToString("N") + ".txt");
        var outside = Path.Combine(_dir, "cp-" + Guid.NewGuid().ToString("N") + ".txt");

        Assert.AreEqual(HttpStatusCode.OK, Upload(inTemp).StatusCode);
        var served = Send(HttpMethod.Get, "CPFileSystem/DownloadFile?TargetFilePath=" + Uri.EscapeDataString(inTemp), token: token);
        Assert.AreEqual("rows", Body(served));
        Assert.AreEqual(HttpStatusCode.BadRequest, Upload(outside).StatusCode);
        Assert.IsFalse(File.Exists(outside));
        File.WriteAllText(outside, "outside");
        var refused = Send(HttpMethod.Get, "CPFileSystem/DownloadFile?TargetFilePath=" + Uri.EscapeDataString(outside), token: token);
        Assert.AreEqual(HttpStatusCode.BadRequest, refused.StatusCode, Body(refused));
    }

    /// <summary>
    /// UploadFileToServer writes a file named for the temp directory there; a full target path outside the server's
    /// Azure SQL cache folder is not written.
    /// </summary>
    [TestMethod]
    public void UploadFileToServerWritesNothingOutsideItsDirectory()
    {
        var token = AdminToken();
        HttpResponseMessage Upload(string query)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, _baseUri + "api/UploadFileToServer?" + query)
            {
                Content = new MultipartFormDataContent { { new ByteArrayContent(Encoding.UTF8.GetBytes("rows")), "file", "rows.txt" } }
            };
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return _client.SendAsync(request).Result;
        }
        var name = "up-" + Guid.NewGuid().ToString("N") + ".txt";
        var outside = Path.Combine(_dir, name);

        var temp = Upload("IsTempDirectory=true&TargetFileName=" + name);
        Assert.AreEqual(HttpStatusCode.OK, temp.StatusCode, Body(temp));
        Assert.AreEqual("rows", File.ReadAllText(Path.Combine(TempFileManager.TempDirectory, name)));
        var refused = Upload("TargetFilePath=" + Uri.EscapeDataString(outside));
        Assert.IsFalse(File.Exists(outside), Body(refused));
    }
}
