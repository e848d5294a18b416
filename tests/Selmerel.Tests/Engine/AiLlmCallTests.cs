using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Core.AI.Tools;
using Selmerel.Core.CommonAIModels;
using Selmerel.Database;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AIFeatures.AiAgent.Nodes;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.DataTransfer.AIFeatures.Features;
using Selmerel.DataTransfer.AIFeatures.Processor;
using Selmerel.DataTransfer.Server;
using Selmerel.DataTransfer.Server.Components.LLMSupportComponents;
using Selmerel.Licensing;
using Selmerel.Transfer;
using Selmerel.Transfer.AiAgent;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.Server.Interaction;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The LLM call node of the designer's new AI flow (AiFlowDocument.AddDefaultActions) in a session of the in-process
/// server, its interactions stored in a SQLite file as the server's vector repository.
/// </summary>
[TestClass]
public class AiLlmCallTests
{
    /// <summary>
    /// The designer's embedded in-process server, with the trial licence (its files in dir) as DataflowTests gives the
    /// in-process server one, and configurations that give the flow's model client its key.
    /// </summary>
    private static TransferServer StartEmbeddedServer(string dir)
    {
        JaldaLinContext.Functions ??= new RulesEngine.FunctionManager();
        JaldaLinContext.DbProvidersFreeToUse ??= new DbProviderManagerFreeToUse();
        DbProviderInfoSupplier.ProviderInfos ??= new DbProviderManagerLoaderServer().LoadProviderInfos();
        ItemDataManager.LoadItemDatasForTests();
        var lm = new LicenseManagerNetCore();
        JaldaLinContext.Client.LicenseManager = lm;
        lm.Initialize("Selmerel", "10.0", Path.Combine(dir, "Lorlavia.lic"), Path.Combine(dir, "LicenseActivationTracker"));
        var server = TransferServerBuilder.BuildInProcTransferServer();
        JaldaLinContext.ProductType = ProductType.ClientFull;
        JaldaLinContext.Client.EmbeddedHost = server;
        TenantContext.TenantName = "default";
        server.GeneralConfigurations.ApiConfig.OpenAIApiKey = "placeholder-key";
        return server;
    }

    /// <summary>
    /// After a tool call the node stores the model's reply with its calls and the tool's answer (AiLlmCallProcessor's
    /// SendFunctionCallToChatAndSave and SaveFunctionResponse); the thread of its next model call (LlmThread, checked
    /// by LlmThreadVerifier) holds that reply in the model's assistant role.
    /// </summary>
    [TestMethod]
    public async Task TheNodesNextModelCallAfterAToolCallHoldsItsReplyAsTheAssistants()
    {
        var dir = Directory.CreateTempSubdirectory("selmerel-ai-").FullName;
        var productType = JaldaLinContext.ProductType;
        var server = StartEmbeddedServer(dir);
        // The LlmInteraction table of the repository scripts, in a SQLite file.
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.Sqlite, Database = Path.Combine(dir, "chat.db") };
        using (var connection = dbInfo.CreateAndOpenConnection())
        using (var command = connection.CreateCommand())
        {
            command.CommandText = "CREATE TABLE \"LlmInteraction\" (\"UserId\" TEXT, \"AgentId\" TEXT, \"Id\" TEXT, \"SequenceNumber\" INTEGER, " +
                "\"Timestamp\" TEXT, \"Content\" TEXT, \"Role\" TEXT, \"ContentType\" TEXT, \"MessageType\" TEXT, \"MessageEmbedding\" TEXT, " +
                "\"TokenCount\" INTEGER, \"ToolCallId\" TEXT, \"ToolCalls\" TEXT, \"ParentInteractionId\" TEXT, \"SessionId\" TEXT, \"NodeName\" TEXT)";
            command.ExecuteNonQuery();
        }
        server.VectorRepo = new VectorRepo(dbInfo);
        try
        {
            var flow = new AiFlowDocument { Name = "Agent" };
            flow.AddDefaultActions();
            var job = new Job(flow, Path.Combine(dir, "Agent.aiflow")) { Host = server };
            var session = new AiAgentSession(new AiProcessContext(job, null, flow), server, new AiSessionInfo());
            var node = session.Chain.Nodes.Values.Single(n => n.ItemData is AiFlowItemDataLlmCall);
            node.Initialize();
            object Run(string method, params object[] args)
            {
                var task = (Task)typeof(AiLlmCallProcessor).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(node.Processor, args)!;
                task.Wait();
                return task.GetType().GetProperty("Result")?.GetValue(task);
            }

            var call = new FunctionDefinition { Name = "GetTables", ParameterValuesRaw = "{}" };
            var id = (Guid)Run("SendFunctionCallToChatAndSave", session, "Reading the tables", new[] { call }, null);
            Run("SaveFunctionResponse", session, new FunctionCallResult(null, LlmInteraction.FromToolCallResponse(call.ToolCallId.ToString(), "[]"), call), id);

            var thread = await new LlmThread(session, node.Name, ((AiFlowItemDataLlmCall)node.ItemData).Template, null).GetMessages();
            CollectionAssert.AreEqual(new[] { "assistant", "tool" }, thread.Select(m => m.Role).ToList());
        }
        finally
        {
            JaldaLinContext.ProductType = productType;
            JaldaLinContext.Client.EmbeddedHost = null;
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// A parameter handed to the flow that the state's Input does not declare (a dataflow's AI agent step maps every
    /// field of its record by name, AiAgentProcessor) fails the start of the node that follows the state node
    /// (AiAgentSession.RunNode); the session reports that failure through its UnhandledException, so whoever waits
    /// for the session learns of it, and the node is not left among the running ones.
    /// </summary>
    [TestMethod]
    public void AFailedStartOfTheNodeAfterTheStateIsReportedByTheSession()
    {
        var dir = Directory.CreateTempSubdirectory("selmerel-ai-").FullName;
        var productType = JaldaLinContext.ProductType;
        var server = StartEmbeddedServer(dir);
        try
        {
            var flow = new AiFlowDocument { Name = "Agent" };
            flow.AddDefaultActions();
            var job = new Job(flow, Path.Combine(dir, "Agent.aiflow")) { Host = server };
            var session = new AiAgentSession(new AiProcessContext(job, null, flow), server, new AiSessionInfo())
            {
                MappedParametersXml = XmlConverter.ClassObjectToXml(new List<MappedParameter>
                {
                    new MappedParameterInfo { ObjectName = "Input", ParameterName = "Region", Value = "North" }
                })
            };
            var reported = new TaskCompletionSource<ErrorInfo>(TaskCreationOptions.RunContinuationsAsynchronously);
            session.UnhandledException += (_, args) => reported.TrySetResult(args.ErrorInfo);
            var node = session.Chain.Nodes.Values.Single(n => n.ItemData is AiFlowItemDataLlmCall);

            session.RunNodes(new[] { node }, session.Chain.StateNode);

            Assert.IsTrue(reported.Task.Wait(TimeSpan.FromSeconds(30)), "The failed start was not reported.");
            StringAssert.Contains(reported.Task.Result.Message, "Region");
            Assert.IsFalse(session.RunningNodes.ContainsKey(node.Name));
        }
        finally
        {
            JaldaLinContext.ProductType = productType;
            JaldaLinContext.Client.EmbeddedHost = null;
            Directory.Delete(dir, true);
        }
    }

    /// <summary>
    /// A counter loop (CounterReader) gives its loop count of records, whatever value it starts at.
    /// </summary>
    [TestMethod]
    public void ACounterLoopStartingAboveZeroGivesItsLoopCountOfRecords()
    {
        var reader = new CounterReader(new AiFlowItemDataLoop { Name = "Loop", StartValue = 5, IncrementBy = 1, MaxIterations = 3 });
        var counters = new List<long>();
        for (RecordObject record; (record = reader.Read()) != null;)
            counters.Add(Convert.ToInt64(record["Counter"]));

        CollectionAssert.AreEqual(new long[] { 6, 7, 8 }, counters);
    }

    /// <summary>
    /// A session state (DynamicDataObject) takes a referenced record assigned through dynamic binding.
    /// </summary>
    [TestMethod]
    public void AReferencedRecordIsAssignedToTheStateThroughDynamicBinding()
    {
        var meta = new MetaObject("State");
        meta.Referenced.Add(new MetaObject("Input"));
        var input = new CDataObject(meta.Referenced[0]);
        dynamic state = new DynamicDataObject(meta);

        state.Input = input;

        Assert.AreSame(input, ((DynamicDataObject)state.Input).UnderlyingObject);
    }

    /// <summary>
    /// A model that answers each call with the next of the given replies.
    /// </summary>
    private sealed class ScriptedAiProcessor(params string[] replies) : AiProcessor
    {
        private int _next;

        public override Task<string> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions options = null)
            => Task.FromResult(replies[_next++]);

        public override Task<LLMCompletionResponse> GetCompletionResult(string prompt, CancellationToken? token, AiSdkOptions options = null, bool useJsonFormat = false)
            => Task.FromResult(new LLMCompletionResponse { Result = replies[_next++] });
    }

    /// <summary>
    /// A JSON reply that the third and last follow-up request completes is the prompt's result (PromptRunStrategy).
    /// </summary>
    [TestMethod]
    public void AReplyThatTheLastFollowUpCompletesIsTheResult()
    {
        var context = new PromptRunContext(null, new ScriptedAiProcessor("[1,", "2,", "3,", "4]"), null);
        var strategy = PromptRunStrategy.Create(new Selmerel.Transfer.Prompt { RunStrategyType = PromptRunStrategyType.Once }, context);
        var run = typeof(PromptRunStrategy).GetMethod("GetResultFromLlmAsync", BindingFlags.NonPublic | BindingFlags.Instance)!;

        var result = ((Task<LLMCompletionResponse>)run.Invoke(strategy, ["List them", null, new AiSdkOptions(), false])!).Result;

        Assert.AreEqual("[1,2,3,4]", result.Result);
    }

    /// <summary>
    /// The model's list of relationships, one per line, ends with a newline; the relationships are read all the same.
    /// </summary>
    [TestMethod]
    public void RelationshipsInAReplyEndingWithANewlineAreRead()
    {
        // The parser needs no model connection, so the detector is made without its constructor.
        var detector = RuntimeHelpers.GetUninitializedObject(typeof(EntityRelationshipDetector));
        var parse = typeof(EntityRelationshipDetector).GetMethod("ParseResultString", BindingFlags.NonPublic | BindingFlags.Instance)!;

        var relationships = (List<ForeignKeyResponse>)parse.Invoke(detector, ["Customer Id Order CustomerId\n"])!;

        Assert.AreEqual("CustomerId", relationships.Single().ChildField);
    }

    [TestMethod]
    public void ASudoCommandForTheVmCarriesNoPassword()
    {
        var vm = new VMConnectInfo { Password = new EncryptedString { Value = "VmPass123" } };

        var command = "docker ps".CreateSshCommand(vm);

        Assert.AreEqual("sudo -S sh -c 'docker ps'", command);
    }
}
