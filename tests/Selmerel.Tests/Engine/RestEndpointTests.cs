using System.Net;
using System.Reflection;
using Microsoft.AspNetCore.Http;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;
using Endpoint = Selmerel.DataContracts.Endpoint;

namespace Selmerel.Tests.Engine;

/// <summary>
/// A flow published as a REST endpoint answers a request. The product's path: the publishing API's
/// EndpointRequestProcessor hands the request to the server (TransferServer.ProcessEndpointRequest), whose endpoint
/// manager finds the route, runs its validators (licence first) and then its RequestExecutionProcessor, which runs
/// the endpoint's cached pipeline; the response item's record comes back and ActionResultBuilder makes the HTTP answer.
/// </summary>
[TestClass]
public class RestEndpointTests
{
    private string _dir;

    [TestInitialize]
    public void Initialize()
    {
        _dir = Directory.CreateTempSubdirectory("selmerel-rest-").FullName;
        // The services that AppInitializer's static constructor gives every program.
        JaldaLinContext.Functions = new FunctionManager();
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        DbProviderInfoSupplier.ProviderInfos = new DbProviderManagerLoaderServer().LoadProviderInfos();
        JaldaLinContext.FSProviders = new FSProviderManager();
        ItemDataManager.LoadItemDatasForTests();
        CPMetaModel.SetInstance(new ServerMetaModelBuilder().BuildMetaModel());
        var lm = new LicenseManagerNetCore();
        JaldaLinContext.Client.LicenseManager = lm;
        lm.Initialize("Selmerel", "10.0", Path.Combine(_dir, "Lorlavia.lic"), Path.Combine(_dir, "LicenseActivationTracker"));
    }

    [TestCleanup]
    public void Cleanup() => Directory.Delete(_dir, true);

    /// <summary>
    /// GET greet?name=… (or another resource): the request's query parameter goes through an expression into the
    /// response body.
    /// </summary>
    internal static RDataflowDocument BuildFlow(string resource = "greet")
    {
        var document = new RDataflowDocument { Name = "Greet.rdf" };
        var request = new DataflowItemDataRestRequest
        {
            Name = "Request", RestMethod = RestMethod.Get, Resource = resource,
            Parameters = new RecordLayout { Name = "Parameters" }
        };
        request.Parameters.Fields.Add(new RecordField(new MetaElement("name", DataType.String))
        {
            ParameterType = RestParameterLocationType.Query, RestParameterRequired = true
        });
        request.BuildLayout();
        document.Actions.Add(new FlowDocumentItemAction("RestInput", "Request") { ItemData = request });

        var expression = new FlowDocumentItemAction("Expression", "Transform");
        var expr = (DataflowItemDataExpressionList)expression.ItemData;
        expr.Layout.AddField("Name", DataType.String);
        expr.Layout.Fields.Add(new RecordField
        {
            Name = "Greeting", IsInput = false, IsOutput = true, DataType = DataType.String,
            Expression = "\"Hello, \" + Name"
        });
        document.Actions.Add(expression);

        var response = new DataflowItemDataRestResponse
        {
            Name = "Response", UseBodyText = false, HttpStatusCode = HttpStatusCode.OK,
            ResponseFormat = RestFormatType.Json, ContentType = RestFormatType.Json.GetDescription()
        };
        var body = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
        body.Referenced[0].Parent = body;
        body.Referenced[0].Elements.Add(new MetaElement("Greeting", DataType.String));
        response.BodyLayout = new RecordLayout(body);
        response.BuildOutputLayout(true);
        response.BuildLayout();
        document.Actions.Add(new FlowDocumentItemAction("RestOutput", "Response") { ItemData = response });

        document.Maps.Add("Request.Parameters.name", "Transform.Name");
        document.Maps.Add("Transform.Greeting", "Response.Body.root.Greeting");
        return document;
    }

    /// <summary>
    /// Puts the flow on the endpoint manager's route tree the way EndpointRuntimeInfoBuilder does for a deployed
    /// artifact: the flow is built into its deployed form and held in an endpoint job.
    /// </summary>
    private static void Publish(ServerComponentApiEndpointManager manager, RDataflowDocument document)
    {
        var endpoint = new Endpoint
        {
            Resource = document.GetResource(), RestMethod = document.GetEndPointMethod(), IsActive = true,
            DeploymentId = 1, FlowDocument = document, FlowPath = new FilePath("Greet.rdf")
        };
        var info = new EndpointRuntimeInfo(endpoint);
        using (var builder = new RDataflowBuilder(document))
        {
            builder.Build();
            info.Request = builder.Request;
        }
        var job = new Job
        {
            TransferJobType = ServerJobType.APIflow, JobPriority = JobPriority.Low,
            CancellationTokenSource = new CancellationTokenSource(), IsApiRuntimeJob = true
        };
        job.SetObject(document);
        job.FilePathResolved = new FilePath(endpoint.FlowPath);
        job.JobOptions = new JobOptions { PushdownOption = document.CanPushdown ? PushdownOption.SourceAndTarget : PushdownOption.None };
        info.CurrentJob = job;
        endpoint.ResponseOptions = document.GetPaginatedResponseOptions();
        manager.ActiveEndpoints.Add(info);
    }

    /// <summary>
    /// The in-process server, started as DataflowTests starts it, with the endpoint manager that
    /// TransferServer.CreateRealtimeComponents creates for a server whose profile runs one. (A server that runs it
    /// from its component list needs a repository database with the Deployment and ResourceCatalogArtifact tables,
    /// whose scripts are not in the tree; the manager is put in the server's private field.)
    /// </summary>
    private static (TransferServer Server, ServerComponentApiEndpointManager Manager) BuildServer()
    {
        var server = TransferServerBuilder.BuildInProcTransferServer();
        server.Start();
        var manager = new ServerComponentApiEndpointManager(server, null);
        typeof(TransferServer).GetField("EndpointManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(server, manager);
        return (server, manager);
    }

    /// <summary>
    /// A GET (or, with a form, a form POST) as the publishing controller receives it (/api/publishing/…), turned into
    /// the engine's EndpointRequest as the publishing API's EndpointRequestBuilder turns it.
    /// </summary>
    private static PreprocessorContext Receive(TransferServer server, string path, string query, IFormCollection form = null)
    {
        var http = new DefaultHttpContext();
        http.Request.Method = form == null ? "GET" : "POST";
        http.Request.Scheme = "http";
        http.Request.Host = new HostString("localhost");
        http.Request.Path = path;
        http.Request.QueryString = new QueryString(query);
        if (form != null)
        {
            http.Request.ContentType = "application/x-www-form-urlencoded";
            http.Request.Form = form;
        }
        http.Connection.RemoteIpAddress = IPAddress.Loopback;
        http.Connection.LocalIpAddress = IPAddress.Loopback;
        var info = new PreprocessorContext(server, "/api/publishing");
        info.SetEndpointRequest(new EndpointRequest(info, new SerializableHttpContext(http), null));
        return info;
    }

    /// <summary>
    /// Runs a received request through its endpoint's pipeline and builds the HTTP answer of its response.
    /// </summary>
    private static Microsoft.AspNetCore.Mvc.ContentResult Answer(TransferServer server, ServerComponentApiEndpointManager manager, EndpointRequest request)
    {
        request.Host = server;
        var completion = new TaskCompletionSource<EndpointResponse>();
        request.Completed += (_, e) => completion.TrySetResult(e.Response);

        request.SetEndpointInfo(manager.ActiveEndpoints.Find(request));
        new RequestExecutionProcessor(server, manager).Process(request);

        Assert.IsTrue(completion.Task.Wait(TimeSpan.FromSeconds(60)), "no response");
        return new ActionResultBuilder().Build(request, completion.Task.Result);
    }

    /// <summary>
    /// The request's run stage: the endpoint manager finds the route (ServerComponentApiEndpointManager.Process) and
    /// its RequestExecutionProcessor runs the endpoint's cached pipeline; the response the request completes with is
    /// built into the HTTP answer as EndpointRequestProcessor builds it.
    /// </summary>
    [TestMethod]
    public void APublishedFlowAnswersARequestWithTheRecordItsResponseBuilds()
    {
        var (server, manager) = BuildServer();
        try
        {
            Publish(manager, BuildFlow());
            var request = Receive(server, "/api/publishing/greet", "?name=Ada").EndpointRequest;
            var result = Answer(server, manager, request);
            Assert.AreEqual(200, result.StatusCode, result.Content);
            Assert.AreEqual("application/json", result.ContentType);
            Assert.AreEqual("{\"Greeting\":\"Hello, Ada\"}", result.Content);
        }
        finally
        {
            manager.Dispose();
            server.Dispose();
        }
    }

    /// <summary>
    /// A response whose status was picked by its place in the status list (SelectionIndex, no lookup key) answers
    /// with that status: index 5 of HttpStatusCode's names is Created, behind only the four 1xx codes left out.
    /// </summary>
    [TestMethod]
    public void AResponseWithAStatusPickedByIndexAnswersWithThatStatus()
    {
        var (server, manager) = BuildServer();
        try
        {
            var flow = BuildFlow();
            var response = (DataflowItemDataRestResponse)flow.Actions["Response"].ItemData;
            response.SelectionIndex = 5;
            response.SelectedCodeLookupKey = "";
            Publish(manager, flow);
            var request = Receive(server, "/api/publishing/greet", "?name=Ada").EndpointRequest;
            var result = Answer(server, manager, request);
            Assert.AreEqual(201, result.StatusCode, result.Content);
        }
        finally
        {
            manager.Dispose();
            server.Dispose();
        }
    }

    /// <summary>
    /// The request-type check that EndpointRequestValidator runs after the licence check: a GET that does not ask for
    /// asynchronous processing, to an endpoint published for synchronous requests (the endpoint's RequestType, Sync),
    /// goes on to the next check.
    /// </summary>
    [TestMethod]
    public void ASynchronousRequestToASynchronousEndpointPassesTheRequestTypeCheck()
    {
        var (server, manager) = BuildServer();
        try
        {
            Publish(manager, BuildFlow());
            var request = Receive(server, "/api/publishing/greet", "?name=Ada").EndpointRequest;
            request.SetEndpointInfo(manager.ActiveEndpoints.Find(request));
            Assert.AreEqual(RequestProcessingType.Sync, request.EndpointInfo.Endpoint.RequestType);

            var response = new RequestTypeValidator().Validate(request);

            Assert.IsTrue(response.CanProcessNext(), response.ErrorInfo?.Message);
        }
        finally
        {
            manager.Dispose();
            server.Dispose();
        }
    }

    /// <summary>
    /// The whole path: the publishing API's EndpointRequestProcessor hands the request to the server
    /// (TransferServer.ProcessEndpointRequest), whose endpoint manager validates it first. The trial licence is the
    /// Data Integrator package, without the Data Services module, so the licence validator answers 402.
    /// </summary>
    [TestMethod]
    public void WithoutADataServicesLicenceTheServerAnswersPaymentRequired()
    {
        var (server, manager) = BuildServer();
        try
        {
            Publish(manager, BuildFlow());
            var info = Receive(server, "/api/publishing/greet", "?name=Ada");

            var task = new EndpointRequestProcessor(server).Process(null, info);

            Assert.IsTrue(task.Wait(TimeSpan.FromSeconds(60)), "no response");
            Assert.AreEqual(402, task.Result.StatusCode);
            StringAssert.Contains(task.Result.Content, Localizable.Strings.DataservicePkgRequired);
        }
        finally
        {
            manager.Dispose();
            server.Dispose();
        }
    }

    /// <summary>
    /// A required header parameter, sent with its name in lower case as HTTP/2 always sends it: RestRequestBuilder's
    /// header check finds it and the flow answers.
    /// </summary>
    [TestMethod]
    public void ARequiredHeaderSentInLowerCaseIsFoundAndTheFlowAnswers()
    {
        var (server, manager) = BuildServer();
        try
        {
            var document = BuildFlow();
            var restRequest = (DataflowItemDataRestRequest)document.Actions["Request"].ItemData;
            restRequest.Parameters.Fields.Add(new RecordField(new MetaElement("Token", DataType.String))
            {
                ParameterType = RestParameterLocationType.Header, RestParameterRequired = true
            });
            restRequest.BuildLayout();
            Publish(manager, document);
            var request = Receive(server, "/api/publishing/greet", "?name=Ada").EndpointRequest;
            request.RequestHeaders.Add(new NameValue("token", "abc"));
            var result = Answer(server, manager, request);
            Assert.AreEqual(200, result.StatusCode, result.Content);
            Assert.AreEqual("{\"Greeting\":\"Hello, Ada\"}", result.Content);
        }
        finally
        {
            manager.Dispose();
            server.Dispose();
        }
    }

    /// <summary>
    /// A form POST to a flow whose request body takes form fields: the client sends the fields in another order than
    /// the body layout's, and each value still lands in the field of its own name.
    /// </summary>
    [TestMethod]
    public void FormFieldsPostedInAnotherOrderLandInTheFieldsOfTheirNames()
    {
        var (server, manager) = BuildServer();
        try
        {
            var document = BuildFlow("person");
            var restRequest = (DataflowItemDataRestRequest)document.Actions["Request"].ItemData;
            restRequest.RestMethod = RestMethod.Post;
            restRequest.ContentType = "application/x-www-form-urlencoded";
            var body = RestApiLayoutHelper.CreateRestMetaPlaceHolder("Body");
            body.Referenced[0].Parent = body;
            body.Referenced[0].Elements.Add(new MetaElement("First", DataType.String));
            body.Referenced[0].Elements.Add(new MetaElement("Last", DataType.String));
            restRequest.InputLayout = new RecordLayout(body);
            restRequest.BuildLayout();
            document.Maps.Clear();
            document.Maps.Add("Request.Body.root.First", "Transform.Name");
            document.Maps.Add("Transform.Greeting", "Response.Body.root.Greeting");
            Publish(manager, document);

            var request = Receive(server, "/api/publishing/person", "?name=x", new FormCollection(
                new Dictionary<string, Microsoft.Extensions.Primitives.StringValues> { ["Last"] = "Lovelace", ["First"] = "Ada" })).EndpointRequest;
            var result = Answer(server, manager, request);
            Assert.AreEqual(200, result.StatusCode, result.Content);
            Assert.AreEqual("{\"Greeting\":\"Hello, Ada\"}", result.Content);
        }
        finally
        {
            manager.Dispose();
            server.Dispose();
        }
    }

    /// <summary>
    /// A form request queued for a background job: its context is stored as JSON in the payload table and read back
    /// (QueueMessagePayloadPersister), and each form value is still found under its field's name.
    /// </summary>
    [TestMethod]
    public void AQueuedFormRequestKeepsItsValuesUnderTheirFieldNames()
    {
        var context = new RestRequestContext
        {
            Form = new RequestFormContext(new Dictionary<string, Microsoft.Extensions.Primitives.StringValues>
                { ["First"] = "Ada", ["Last"] = "Lovelace" })
        };

        var read = Newtonsoft.Json.JsonConvert.DeserializeObject<RestRequestContext>(
            Newtonsoft.Json.JsonConvert.SerializeObject(context));

        Assert.AreEqual("Ada", read.Form["First"].ToString());
        Assert.AreEqual("Lovelace", read.Form["Last"].ToString());
    }
}
