using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Licensing;
using Selmerel.Packaging;
using Selmerel.Parser;
using Selmerel.RulesEngine;
using Selmerel.RulesEngine.Atl;
using Selmerel.Transfer;
using Selmerel.Transfer.Dataflow;
using Selmerel.Transfer.Server;
using Selmerel.Transfer.UiSupport;
using Selmerel.Transfer.Workflow;
using Selmerel.Versioning;

namespace Selmerel.Tests.Engine;

/// <summary>
/// An ATL data-prep script (053) turned into a dataflow as FlowDocument.CreateDataprep turns one: AtlScriptInfo
/// parses and compiles the script against the project archive, and BuildDataflow (AtlDataflowBuilder2) builds one
/// action a command, mapped in order, the last named $Output; the in-process server runs it as a data-prep job.
/// </summary>
[TestClass]
public class AtlDataflowTests
{
    private string _dir;

    [TestInitialize]
    public void Initialize()
    {
        _dir = Directory.CreateTempSubdirectory("selmerel-atl-").FullName;
        // As DataflowTests sets up the engine (AppInitializer's services, TesterBase's item datas and meta model).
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
    /// Parses and compiles the script against a project archive, as the designer's ProjectController gives one
    /// (LorlaviaArchiveProject over a saved project).
    /// </summary>
    private AtlScriptInfo Compile(string text)
    {
        var projectPath = Path.Combine(_dir, "Items.cprj");
        new Project { Name = projectPath }.Save();
        var archive = new LorlaviaArchiveProject(projectPath);
        return new AtlScriptInfo(new AtlScriptParser(text).ParseScript(), archive);
    }

    /// <summary>
    /// Runs the flow on the in-process server as DataflowTests runs its flows (TransferServerBuilder, job manager);
    /// the job's licence check (TransferServer.CheckLicensing) sees the trial licence.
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
            while (!(status = server.JobManager.GetJobStatus(id)).HasRun() && DateTime.Now < deadline)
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
    public void AnAtlScriptBuildsADataflowThatRunsAndWritesTheTransformedRows()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var outputPath = Path.Combine(_dir, "out.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Item,Qty\r\nbolt,21\r\nnut,4\r\n");

        var info = Compile($"READ FILE '{sourcePath}';\nMODIFY COLUMN Item VALUE TO ToUpper(Item);\nWRITE DELIMITED '{outputPath}';");
        Assert.AreEqual(0, info.Messages.Count, string.Join("; ", info.Messages.Select(m => m.Message)));
        // As FlowDocument.CreateDataprep gives a data-prep document to a job: the built flow in a DataprepFlowDocument.
        var flow = new DataprepFlowDocument(info.BuildDataflow(), info);
        // One action a command (after the script's Variables), the last named $Output, mapped in order.
        CollectionAssert.AreEquivalent(
            new[] { "ReadFromFile.Item->ModifyColumn.Item", "ReadFromFile.Qty->ModifyColumn.Qty", "ModifyColumn.Item->$Output.Item", "ModifyColumn.Qty->$Output.Qty" },
            flow.Maps.Select(m => m.Start + "->" + m.End).ToArray());
        flow.Save(flowPath);

        var (status, error) = Run(flow, flowPath);

        Assert.AreEqual(JobStatus.Completed, status, error?.ToString());
        // WRITE DELIMITED always writes a header row.
        CollectionAssert.AreEqual(new[] { "Item,Qty", "BOLT,21", "NUT,4" }, File.ReadAllLines(outputPath));
    }

    /// <summary>
    /// FIND ... REPLACE WITH (an apply-to-all action in normal search mode) replaces the find text as it is typed: a
    /// dot is a dot, not any character.
    /// </summary>
    [TestMethod]
    public void FindAndReplaceReplacesTheTextAsTyped()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var outputPath = Path.Combine(_dir, "out.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Item,Qty\r\nm4.bolt,21\r\n");

        var info = Compile($"READ FILE '{sourcePath}';\nFIND '.' REPLACE WITH '-' FOR Item;\nWRITE DELIMITED '{outputPath}';");
        Assert.AreEqual(0, info.Messages.Count, string.Join("; ", info.Messages.Select(m => m.Message)));
        var flow = new DataprepFlowDocument(info.BuildDataflow(), info);
        flow.Save(flowPath);

        var (status, error) = Run(flow, flowPath);

        Assert.AreEqual(JobStatus.Completed, status, error?.ToString());
        CollectionAssert.AreEqual(new[] { "Item,Qty", "m4-bolt,21" }, File.ReadAllLines(outputPath));
    }

    /// <summary>
    /// An empty replacement deletes the text found, so FIND ... REPLACE WITH '' is a valid command.
    /// </summary>
    [TestMethod]
    public void FindAndReplaceTakesAnEmptyReplacement()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        File.WriteAllText(sourcePath, "Item,Qty\r\nm4.bolt,21\r\n");

        var info = Compile($"READ FILE '{sourcePath}';\nFIND '.' REPLACE WITH '' FOR Item;");

        Assert.AreEqual(0, info.Messages.Count, string.Join("; ", info.Messages.Select(m => m.Message)));
    }

    /// <summary>
    /// AtlReadFromFile.BuildInfo reads the file's meta while the script compiles; a file that is not there becomes
    /// the script's error at the path, and the step keeps the dataset before it.
    /// </summary>
    [TestMethod]
    public void ReadingAMissingFileGivesTheScriptError()
    {
        var missingPath = Path.Combine(_dir, "missing.csv");

        var info = Compile($"READ FILE '{missingPath}';");

        var error = info.Messages.Errors.Single();
        Assert.AreEqual($"File '{missingPath}' does not exist.", error.Message);
    }

    /// <summary>
    /// A script with an error builds no dataflow: BuildDataflow, which FlowDocument.CreateDataprep calls, throws the
    /// script's error.
    /// </summary>
    [TestMethod]
    public void AScriptWithAnErrorBuildsNoDataflow()
    {
        var missingPath = Path.Combine(_dir, "missing.csv");
        var info = Compile($"READ FILE '{missingPath}';");

        var exception = Assert.ThrowsException<LangException>(() => info.BuildDataflow());

        StringAssert.Contains(exception.Message, $"File '{missingPath}' does not exist.");
    }

    /// <summary>
    /// CONCATENATE adds one string column holding the columns joined by the delimiter; its declared length holds
    /// the columns' lengths and the delimiter's text (not its quotes) between each pair.
    /// </summary>
    [TestMethod]
    public void AConcatenatedColumnIsLongEnoughForTheDelimitersBetweenItsColumns()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        File.WriteAllText(sourcePath, "Item,Qty\r\nbolt,21\r\nnut,4\r\n");

        var info = Compile($"READ FILE '{sourcePath}';\nCONCATENATE COLUMNS [Item], [Qty] DELIMITER '-' AS [Both];");
        Assert.AreEqual(0, info.Messages.Count, string.Join("; ", info.Messages.Select(m => m.Message)));
        var flow = info.BuildDataflow();

        var layout = flow.Actions.Select(a => (a.ItemData as DataflowItemDataWithLayout)?.Layout)
            .Last(l => l?.Fields.Cast<BaseField>().Any(f => f.Name == "Both") == true);
        var fields = layout.Fields.Cast<BaseField>().ToDictionary(f => f.Name);
        Assert.AreEqual(fields["Item"].Length + fields["Qty"].Length + 1, fields["Both"].Length);
    }
}
