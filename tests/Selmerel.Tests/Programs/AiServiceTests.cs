using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using ModelContextProtocol.Client;
using Selmerel.Core;
using Selmerel.Core.AI.MCP;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.Core.Multitenancy;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server.Components.MCP.Services;
using Selmerel.Oql;
using Selmerel.Transfer;

namespace Selmerel.Tests.Programs;

/// <summary>
/// The AI service (072) as its README starts it: the built Selmerel.AiService.dll under `dotnet`, reading the
/// appsettings.production.json beside it (Redis and PostgreSQL on this machine), on RabbitMQ as the worker. An MCP client
/// connects to its SSE endpoint GET /{tenant}/sse/{group} and lists the group's tools: the MCP-tool artifacts of the
/// tenant's resource catalog that name the group, here the signatures of an MCP service's [McpTool] methods; it calls
/// one, which the tenant server's MCP server runs.
/// </summary>
[TestClass]
public class AiServiceTests
{
    // The port the AI service's Program passes to its bootstrapper, which serves on it whatever the arguments say.
    private const int Port = 9093;
    private static readonly TimeSpan StartTimeout = TimeSpan.FromMinutes(2);

    private static Process _service;
    private static readonly StringBuilder Output = new();
    private static DatabaseInfo _tenantDb;

    [ClassInitialize]
    public static void StartService(TestContext _)
    {
        var dll = ServerTests.ProgramDll("Selmerel.AiService");
        Assert.IsTrue(File.Exists(dll), "The AI service is not built: " + dll);
        try
        {
            using var probe = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            probe.Bind(new IPEndPoint(IPAddress.Any, Port));
        }
        catch (SocketException)
        {
            Assert.Inconclusive($"Port {Port}, the AI service's own, is taken on this machine.");
        }

        // The service serves the tenants of the landlord catalog, which the integration server builds: the default
        // tenant's repository holds the groups.
        var appConfig = new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(Path.GetDirectoryName(dll)!, "appsettings.production.json"))
            .Build().GetSection("AppConfig").Get<AppConfig>();
        ServerTests.StartServerIfNoRepository();
        _tenantDb = new TenantPersister(ServerTests.CatalogDbInfo(appConfig)).GetBySubdomain("default").ServerDbInfo;
        SaveOpenAiKey();

        var start = new ProcessStartInfo("dotnet")
        {
            WorkingDirectory = Path.GetDirectoryName(dll)!,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true
        };
        start.ArgumentList.Add(dll);
        start.Environment["ASPNETCORE_ENVIRONMENT"] = "Production";
        foreach (var (name, value) in WorkerServerTests.RabbitMq)
            start.Environment[name] = value;
        _service = Process.Start(start)!;
        _service.OutputDataReceived += (_, e) => { lock (Output) Output.AppendLine(e.Data); };
        _service.ErrorDataReceived += (_, e) => { lock (Output) Output.AppendLine(e.Data); };
        _service.BeginOutputReadLine();
        _service.BeginErrorReadLine();

        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        var deadline = DateTime.UtcNow + StartTimeout;
        while (true)
        {
            // The AI service's start URL ("/") answers its welcome text once the host runs.
            try
            {
                if (http.GetAsync($"http://localhost:{Port}/").Result.StatusCode == HttpStatusCode.OK)
                    return;
            }
            catch (AggregateException)
            {
            }

            if (_service.HasExited || DateTime.UtcNow > deadline)
            {
                var output = ServiceOutput();
                StopService();
                Assert.Fail("The AI service did not answer on its port:\n" + output);
            }
            Thread.Sleep(500);
        }
    }

    [ClassCleanup]
    public static void StopService()
    {
        if (_service is { HasExited: false })
        {
            _service.Kill(entireProcessTree: true);
            _service.WaitForExit(10_000);
        }
        _service?.Dispose();
        _service = null;
    }

    /// <summary>
    /// The tenant server's MCP server runs tools in an agent session, whose language-model clients are built as it
    /// starts, with the OpenAI key of the tenant's general configurations (KeyVaultHelper.GetApiConfigFromCluster),
    /// where the server manager's AI settings write it. No tool called here asks the model, so a placeholder serves.
    /// </summary>
    private static void SaveOpenAiKey()
    {
        var persister = new Selmerel.Transfer.Server.GeneralConfigurationsPersister(_tenantDb);
        using var connection = _tenantDb.CreateAndOpenConnection();
        var configurations = persister.Query((SqlExpression)null, connection).FirstOrDefault() ?? GeneralConfigurations.CreateDefaultConfiguration();
        if (!string.IsNullOrEmpty(configurations.ApiConfig?.OpenAIApiKey))
            return;
        configurations.ApiConfig ??= new ApiConfig();
        configurations.ApiConfig.OpenAIApiKey = "placeholder-key";
        if (configurations.Id == 0)
            persister.InsertWithParameters(configurations, false, connection);
        else
            persister.UpdateWithParameters(configurations, connection);
    }

    private static string ServiceOutput()
    {
        lock (Output) return Output.ToString();
    }

    /// <summary>
    /// A group and one MCP-tool artifact per [McpTool] method of an MCP service, as the catalog files a published
    /// tool under its group.
    /// </summary>
    private static string[] AddGroupWithTools(string groupName, IMcpService service)
    {
        var group = new McpGroup { Id = Guid.NewGuid(), Name = groupName, IsActive = true };
        var signatures = service.GetMethods()
            .Select(method => new McpMethodInfo { Method = method }.ToFunctionDefinition()).ToArray();
        using var connection = _tenantDb.CreateAndOpenConnection();
        new DbPersister2<McpGroup>(_tenantDb, true).Insert([group], connection, null);
        var artifacts = new ResourceCatalogArtifactPersister(_tenantDb);
        foreach (var signature in signatures)
        {
            artifacts.Save(new ResourceCatalogArtifact
            {
                Name = signature.Name, ArtifactPath = $"/{groupName}/{signature.Name}", ArtifactType = CatalogArtifactType.McpTool,
                Description = signature.Description ?? "", FilePath = new FilePath($"/{groupName}/{signature.Name}"), DataQualityDetails = "",
                AiCategory = AiCategory.Task, AIToolSignature = signature, McpGroupId = group.Id
            }, connection);
        }
        return signatures.Select(s => s.Name).ToArray();
    }

    /// <summary>An MCP client of the group's SSE endpoint, handed to the action.</summary>
    private static void WithClient(string groupName, Action<ModelContextProtocol.Client.IMcpClient, CancellationToken> action)
    {
        var transport = new SseClientTransport(new SseClientTransportOptions
        {
            Endpoint = new Uri($"http://localhost:{Port}/default/sse/{groupName}"),
            TransportMode = HttpTransportMode.Sse,
            // The MCP endpoint's user requirement admits a client that signs in with Basic credentials.
            AdditionalHeaders = new Dictionary<string, string> { ["Authorization"] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes("mcp:client")) }
        });
        using var timeout = new CancellationTokenSource(TimeSpan.FromMinutes(1));
        try
        {
            var client = McpClientFactory.CreateAsync(transport, cancellationToken: timeout.Token).GetAwaiter().GetResult();
            try
            {
                action(client, timeout.Token);
            }
            finally
            {
                client.DisposeAsync().AsTask().GetAwaiter().GetResult();
            }
        }
        catch (Exception e) when (e is not UnitTestAssertException)
        {
            throw new AssertFailedException(e + "\n" + ServiceOutput(), e);
        }
    }

    [TestMethod]
    public void AnMcpClientListsTheToolsOfItsGroup()
    {
        var groupName = "AiJob" + Guid.NewGuid().ToString("N")[..8];
        var expected = AddGroupWithTools(groupName, new McpRepositoryService());
        Assert.IsTrue(expected.Length > 0);

        WithClient(groupName, (client, token) =>
        {
            var tools = client.ListToolsAsync(cancellationToken: token).AsTask().GetAwaiter().GetResult();
            CollectionAssert.AreEquivalent(expected, tools.Select(t => t.Name).ToArray(), ServiceOutput());
        });
    }

    /// <summary>
    /// A tool of the group is run by the tenant server's MCP server (McpGroup.ExecuteToolAsync): the job service's
    /// GetJobStatus reads the tenant's job manager, which reports a job it never held as Unknown.
    /// </summary>
    [TestMethod]
    public void AnMcpClientCallsAToolOfItsGroup()
    {
        var groupName = "AiJob" + Guid.NewGuid().ToString("N")[..8];
        CollectionAssert.Contains(AddGroupWithTools(groupName, new McpJobService()), "GetJobStatus");

        WithClient(groupName, (client, token) =>
        {
            var response = client.CallToolAsync("GetJobStatus", new Dictionary<string, object> { ["jobId"] = int.MaxValue },
                cancellationToken: token).AsTask().GetAwaiter().GetResult();
            var text = response.Content.Single().Text;
            Assert.AreNotEqual(true, response.IsError, text + "\n" + ServiceOutput());
            Assert.AreEqual(System.Text.Json.JsonSerializer.Serialize(nameof(JobStatus.Unknown)), text, ServiceOutput());
        });
    }

    /// <summary>
    /// A web chat: a SignalR client of the hub gets its client id in the handshake and sends messages. A session that
    /// does not exist is answered as an error and the service goes on; an agent's session (as an AI flow's agent
    /// call saves it) is relayed to the worker, whose agent delivery answers back through the AI service.
    /// </summary>
    [TestMethod]
    public void AWebChatMessageIsAnsweredThroughTheWorker()
    {
        WorkerServerTests.RunWorker(_ =>
        {
            var replies = new System.Collections.Concurrent.BlockingCollection<WebMessageDTO>();
            var hub = new HubConnectionBuilder().WithUrl($"http://localhost:{Port}/default/chathub").Build();
            hub.On<WebMessageDTO>("ReceiveMessage", replies.Add);
            hub.StartAsync().Wait();
            try
            {
                Assert.IsTrue(replies.TryTake(out var handshake, TimeSpan.FromSeconds(30)) && handshake.IsHandshake, ServiceOutput());
                string Reply(Guid sessionId)
                {
                    hub.InvokeAsync("SendMessage", new WebMessageDTO { SessionId = sessionId, Payload = "Hello" }).Wait();
                    Assert.IsTrue(replies.TryTake(out var reply, TimeSpan.FromSeconds(60)), "No reply\n" + ServiceOutput());
                    return reply.Payload;
                }

                Assert.AreEqual("Session info could not be loaded.", Reply(Guid.NewGuid()), ServiceOutput());
                var session = new AiSessionInfo
                {
                    Id = Guid.NewGuid(), AgentType = AiAgentType.AiAgentCall, AiAgentJobId = int.MaxValue, User = "chat",
                    ClientId = handshake.ClientId, TraceSessionId = -1
                };
                SessionInfoServiceFactory.Create(_tenantDb).Save(session);
                StringAssert.StartsWith(Reply(session.Id), "Error reaching the agent process", ServiceOutput());
                Assert.IsFalse(_service.HasExited, ServiceOutput());
            }
            finally
            {
                hub.DisposeAsync().AsTask().Wait();
            }
        }, WorkerServerTests.RabbitMq);
    }

    [TestMethod]
    public void AnUnknownGroupIsAnsweredNotFound()
    {
        using var http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        var request = new HttpRequestMessage(HttpMethod.Get, $"http://localhost:{Port}/default/sse/NoSuchGroup{Guid.NewGuid():N}");
        request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("mcp:client")));
        using var response = http.Send(request);
        var text = response.Content.ReadAsStringAsync().Result;
        Assert.AreEqual(HttpStatusCode.NotFound, response.StatusCode, text + "\n" + ServiceOutput());
        StringAssert.Contains(text, "not found");
    }
}

/// <summary>
/// The designer's MCP tools run in the designer; the AI service knows them as client functions, built as 072's Program
/// builds them: McpServiceBuilder reads each interface of the assembly holding IAttributeOperations that derives from
/// IMcpClientService, and describes each method's parameters as a JSON schema.
/// </summary>
[TestClass]
public class AiClientFunctionTests
{
    [TestMethod]
    public void TheAiServiceKnowsTheDesignersToolsAsClientFunctions()
    {
        var builder = new McpServiceBuilderServer(new McpServiceBuilderOptions
        {
            IncludeInternal = true,
            IncludeExternal = true,
            ExecutionAssemblies = [],
            AdditionalFunctionAssemblies = [typeof(DataModelDesigner.Interfaces.IAttributeOperations).Assembly]
        }, null);

        var functions = builder.GetAdditionalFunctionDefinitions().ToArray();

        var names = functions.Select(f => f.Name).ToHashSet();
        foreach (var tool in new[] { "InsertSortActionAfter", "AddSourceActionToDataflow", "AddActionToFlowDocument", "AddRelationships", "GetViewList", "DeployDataModel" })
            Assert.IsTrue(names.Contains(tool), tool);
        // A sort key's run-time path is no parameter: the schema holds the field and its order only.
        var sortKeys = System.Text.Json.JsonDocument.Parse(functions.First(f => f.Name == "InsertSortActionAfter").ParametersSchema)
            .RootElement.GetProperty("properties").GetProperty("sortKeys");
        Assert.AreEqual("array", sortKeys.GetProperty("type").GetString());
        var keyProperties = sortKeys.GetProperty("items").GetProperty("properties");
        Assert.IsTrue(keyProperties.TryGetProperty("FieldName", out _));
        Assert.IsFalse(keyProperties.TryGetProperty("Path", out _));
    }
}
