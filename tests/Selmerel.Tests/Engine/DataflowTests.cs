using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.RulesEngine;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Tests.Engine;

/// <summary>
/// The engine (057) as the in-process server joins it: TransferServerBuilder builds the server, Start creates its
/// components, and the job manager runs a dataflow document built as JsonlConverterDfBuilder builds one
/// (delimited source, expression, delimited destination, maps between them).
/// </summary>
[TestClass]
public class DataflowTests
{
    private string _dir;

    [TestInitialize]
    public void Initialize()
    {
        _dir = Directory.CreateTempSubdirectory("selmerel-dataflow-").FullName;
        // The services that AppInitializer's static constructor gives every program.
        JaldaLinContext.Functions = new FunctionManager();
        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        DbProviderInfoSupplier.ProviderInfos = new DbProviderManagerLoaderServer().LoadProviderInfos();
        JaldaLinContext.FSProviders = new FSProviderManager();
        // Set up as the first commit's TesterBase sets up the engine's tests.
        ItemDataManager.LoadItemDatasForTests();
        CPMetaModel.SetInstance(new ServerMetaModelBuilder().BuildMetaModel());
        var lm = new LicenseManagerNetCore();
        JaldaLinContext.Client.LicenseManager = lm;
        lm.Initialize("Selmerel", "10.0", Path.Combine(_dir, "Lorlavia.lic"), Path.Combine(_dir, "LicenseActivationTracker"));
    }

    [TestCleanup]
    public void Cleanup() => Directory.Delete(_dir, true);

    private static DataflowDocument BuildFlow(string sourcePath, string outputPath, string flowPath)
    {
        var document = new DataflowDocument();
        var source = new FlowDocumentItemAction("DelimitedSource", "Source");
        var sourceData = (DataflowItemDataSourceDelimited)source.ItemData;
        sourceData.FilePath = sourcePath;
        sourceData.BuildLayout(new DesignerContext { DocumentContext = new FlowDocumentContext(document, flowPath) });
        // The layout builder types Qty as DataType.Int64, which the file verifier refuses (GetFileDataTypes holds
        // Integer): the type is set as the designer's layout grid sets it.
        sourceData.Layout.Fields.Cast<BaseField>().Single(f => f.Name == "Qty").DataType = DataType.Integer;

        var expression = new FlowDocumentItemAction("Expression", "Transform");
        var expr = (DataflowItemDataExpressionList)expression.ItemData;
        expr.Layout.AddField("Name", DataType.String);
        expr.Layout.AddField("Qty", DataType.Integer);
        expr.Layout.Fields.Add(new RecordField
        {
            Name = "Line", IsInput = false, IsOutput = true, DataType = DataType.String,
            Expression = "ToUpper(Name) + \":\" + ToString(Qty * 2)"
        });

        var dest = new FlowDocumentItemAction("DelimitedDest", "Dest");
        var layout = new DelimitedLayout { WriterOptions = new DelimitedWriterOptions { FirstRowContainsHeaders = false } };
        layout.AddField(new DelimitedLayoutField { Name = "Line", IsInput = true, IsOutput = true, DataType = DataType.String });
        ((DataflowItemDataDestinationFile)dest.ItemData).Layout = layout;
        ((DataflowItemDataDestinationFile)dest.ItemData).FilePath = outputPath;

        document.Actions.Add(source);
        document.Actions.Add(expression);
        document.Actions.Add(dest);
        foreach (var (start, end) in new[] { ("Source.Name", "Transform.Name"), ("Source.Qty", "Transform.Qty"), ("Transform.Line", "Dest.Line") })
            document.Maps.Add(new FlowDocumentItemMap { Start = start, End = end });
        return document;
    }

    /// <summary>
    /// Builds the in-process server as TransferServerBuilder does for the designer, starts it, and runs the job
    /// through its job manager; the job's licence check (TransferServer.CheckLicensing) sees the trial licence.
    /// </summary>
    private static (JobStatus Status, ErrorInfo Error) Run(DataflowDocument document, string flowPath)
    {
        var server = TransferServerBuilder.BuildInProcTransferServer();
        server.Start();
        try
        {
            var user = new UserInfo(Environment.UserName);
            var id = server.JobManager.StartJob(new Job(document, flowPath), user).Result;
            var deadline = DateTime.Now.AddSeconds(60);
            JobStatus status;
            while (!(status = server.JobManager.GetJobStatus(id)).HasRun() && status != JobStatus.Terminated && DateTime.Now < deadline)
                Thread.Sleep(200);
            var info = server.JobManager.GetJobMonitoringInfo(new MonitoringRequestInfo { ProcessId = id, UserInfo = user }).Result;
            return (status, info?.ErrorInfo);
        }
        finally
        {
            server.Dispose();
        }
    }

    [TestMethod]
    public void ADelimitedFlowRunsOnTheInProcServerAndWritesTheTransformedRows()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var outputPath = Path.Combine(_dir, "out.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\nnut,4\r\n");
        var document = BuildFlow(sourcePath, outputPath, flowPath);
        document.Save(flowPath);

        var (status, error) = Run(document, flowPath);

        Assert.AreEqual(JobStatus.Completed, status, error?.ToString());
        CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:8" }, File.ReadAllLines(outputPath));
    }

    [TestMethod]
    public void AMissingSourceFileEndsTheJobWithTheVerifiersError()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var outputPath = Path.Combine(_dir, "out.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\n");
        var document = BuildFlow(sourcePath, outputPath, flowPath);
        File.Delete(sourcePath);

        var (status, error) = Run(document, flowPath);

        Assert.AreEqual(JobStatus.Terminated, status);
        Assert.AreEqual("Source: " + string.Format(Localizable.Messages.InvalidPathOrFileDoesNotExistP0.Text, sourcePath), error?.Message);
        Assert.IsFalse(File.Exists(outputPath));
    }
}
