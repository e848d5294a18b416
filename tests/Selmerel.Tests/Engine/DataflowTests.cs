using System.Reflection;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Licensing;
using Selmerel.Localization;
using Selmerel.Packaging;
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

    internal static DataflowDocument BuildFlow(string sourcePath, string outputPath, string flowPath)
    {
        var document = new DataflowDocument();
        var source = new FlowDocumentItemAction("DelimitedSource", "Source");
        var sourceData = (DataflowItemDataSourceDelimited)source.ItemData;
        sourceData.FilePath = sourcePath;
        sourceData.BuildLayout(new DesignerContext { DocumentContext = new FlowDocumentContext(document, flowPath) });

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

    /// <summary>
    /// A property the item marks [Parameterize(IsMasked = true)] reaches parameter resolution as Masked, which keeps
    /// its resolved value out of the job trace (ParameterContext writes only unmasked parameters).
    /// </summary>
    [TestMethod]
    public void AParameterMarkedMaskedIsResolvedAsMasked()
    {
        var parameters = new WorkflowItemDataCreateSubmission().GetParameters().SingleValueParameters;

        var password = parameters.Single(p => p.Name == nameof(WorkflowItemDataCreateSubmission.Password));

        Assert.AreEqual(ParameterValueType.Masked, password.ValueType);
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

    /// <summary>
    /// A partitioned delimited source (one partition below 1 MB) whose last record has no line break after it: the
    /// last partition ends at the file's length, so the record's last byte is read.
    /// </summary>
    [TestMethod]
    public void APartitionedDelimitedSourceReadsTheLastByteOfTheFile()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var outputPath = Path.Combine(_dir, "out.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\nnut,45");
        var document = BuildFlow(sourcePath, outputPath, flowPath);
        var readerOptions = ((DelimitedLayout)((DataflowItemDataSourceDelimited)document.Actions.Single(a => a.Name == "Source").ItemData).Layout).ReaderOptions;
        readerOptions.PartitionFile = true;
        readerOptions.PartitionCount = 2;
        document.Save(flowPath);

        var (status, error) = Run(document, flowPath);

        Assert.AreEqual(JobStatus.Completed, status, error?.ToString());
        CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:90" }, File.ReadAllLines(outputPath));
    }

    /// <summary>
    /// A sample whose root holds a child of the same name and then another child: the schema built from it keeps
    /// the later child.
    /// </summary>
    [TestMethod]
    public void AnXmlSampleKeepsTheChildAfterOneNamedLikeItsParent()
    {
        var schema = new XmlSchemaBuilder().BuildFromXml("<Part><Part>1</Part><Name>bolt</Name></Part>", false);
        var text = new StringWriter();
        schema.Write(text);

        StringAssert.Contains(text.ToString(), "name=\"Name\"");
    }

    /// <summary>
    /// A sample where an element of another namespace repeats under one parent and sits under another: the
    /// reference to it is unbounded, and its namespace's schema declares it once.
    /// </summary>
    [TestMethod]
    public void AnXmlSampleWithARepeatedForeignElementGetsOneUnboundedDeclaration()
    {
        var builder = new XmlSchemaBuilder();

        var schema = builder.BuildFromXml("<Order xmlns:x=\"urn:notes\"><Head><x:Note>a</x:Note><x:Note>b</x:Note></Head><Line><x:Note>c</x:Note></Line></Order>", false);

        var text = new StringWriter();
        schema.Write(text);
        var notesText = new StringWriter();
        builder.Set.Schemas("urn:notes").Cast<System.Xml.Schema.XmlSchema>().Single().Write(notesText);
        StringAssert.Contains(text.ToString(), "maxOccurs=\"unbounded\"");
        Assert.AreEqual(1, notesText.ToString().Split("name=\"Note\"").Length - 1);
    }

    /// <summary>
    /// A sample with elements in two namespaces gives a schema set of two schemas, one importing the other: written
    /// to a file, as the XML editor writes it, each schema gets its own file, the imported one where the import
    /// points.
    /// </summary>
    [TestMethod]
    public void ASchemaSetOfTwoNamespacesIsWrittenToTwoFiles()
    {
        var xmlPath = Path.Combine(_dir, "order.xml");
        var schemaPath = Path.Combine(_dir, "order.xsd");
        File.WriteAllText(xmlPath, "<Order xmlns:p=\"urn:parts\"><p:Part>bolt</p:Part></Order>");
        var builder = new XmlSchemaBuilder();
        builder.Build(xmlPath, schemaPath);

        XmlSchemaManager.WriteSchema(builder.Set, schemaPath);

        StringAssert.Contains(File.ReadAllText(schemaPath), "schemaLocation=\"order1.xsd\"");
        StringAssert.Contains(File.ReadAllText(Path.Combine(_dir, "order1.xsd")), "targetNamespace=\"urn:parts\"");
    }

    /// <summary>
    /// A builder folds the steps it made into one undo step, up to the id of its first transaction
    /// (BridgeBuilderBase.MergeTransactionsInUndoStack); when that id is not on the undo stack, the steps are folded
    /// into one and kept.
    /// </summary>
    [TestMethod]
    public void MergingUpToAnIdNotOnTheUndoStackKeepsTheSteps()
    {
        var document = new DataflowDocument();
        var undo = document.UndoManager;
        document.NotifyObservers(new FlowDocumentTransaction("Add Source"));
        document.NotifyObservers(new FlowDocumentTransaction("Add Destination"));

        undo.MergeTopTransactions(Guid.NewGuid());

        Assert.AreEqual(1, undo.UndoItems.Length);
    }

    /// <summary>
    /// The PostgreSQL database that .ci/run starts (SELMEREL_TEST_POSTGRES: "host;port;database;user;password"),
    /// its provider loaded as the product loads it (its [DbProvider] driver), with a table holding one text column.
    /// </summary>
    private static DatabaseInfo CreatePostgreSqlTable(string name)
    {
        var settings = (Environment.GetEnvironmentVariable("SELMEREL_TEST_POSTGRES")
            ?? "127.0.0.1;5432;selmerel_test;selmerel;selmerel").Split(';');
        var dbInfo = new DatabaseInfo
        {
            DataProvider = DataProviderType.PostgreSql, Server = settings[0], Port = int.Parse(settings[1]),
            Database = settings[2], User = settings[3], Password = settings[4], Schema = "public"
        };
        SetDriverProvider(dbInfo, DataProviderType.PostgreSql);
        var provider = dbInfo.GetProvider();
        ExecuteSql(dbInfo, $"DROP TABLE IF EXISTS public.\"{name}\"");
        var table = new Selmerel.Core.Table { Name = name, Schema = "public" };
        provider.ChangeProvider(table.AddColumn("Line", DataType.String, 50, true), null);
        Assert.IsTrue(provider.CreateTableIfDoesNotExist(dbInfo, table));
        return dbInfo;
    }

    /// <summary>
    /// Gives the database the provider of its [DbProvider] driver, loaded as the product loads it.
    /// </summary>
    private static void SetDriverProvider(DatabaseInfo dbInfo, DataProviderType providerType)
    {
        var driverType = typeof(SqliteDbProviderDriver).Assembly.GetTypes().Single(t =>
            typeof(IDbProviderDriver).IsAssignableFrom(t) && !t.IsAbstract &&
            t.GetCustomAttribute<DbProviderAttribute>(false)?.ProviderType == providerType);
        dbInfo.SetDbProvider(((IDbProviderDriver)Activator.CreateInstance(driverType)).Provider);
    }

    private static void ExecuteSql(DatabaseInfo dbInfo, string sql)
    {
        using var connection = dbInfo.CreateAndOpenConnection();
        using var command = dbInfo.GetProvider().CreateCommand(sql, connection);
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// The delimited flow with its file destination replaced by a database destination built as
    /// ImportDataFromFilesProcessor builds one: DynamicActionBuilder.CreateDbDestination reads the table's layout,
    /// then one port for each action with the insert port alone, mapped from the expression.
    /// </summary>
    private static DataflowDocument BuildDbFlow(string sourcePath, string flowPath, DatabaseInfo dbInfo, string table)
    {
        var document = BuildFlow(sourcePath, Path.Combine(Path.GetDirectoryName(flowPath), "out.csv"), flowPath);
        document.Actions.Remove(document.Actions.Single(a => a.Name == "Dest"));
        document.Maps.Remove(document.Maps.Single(m => m.End == "Dest.Line"));
        var dest = DynamicActionBuilder.CreateDbDestination(dbInfo, new TableInfo(table, "public"));
        var destData = (DataflowItemDataDestinationDatabase)dest.ItemData;
        destData.PortType = WritePortType.OneForEachAction;
        destData.WritePorts = WritePorts.Insert;
        document.Actions.Add(dest);
        document.Maps.Add(new FlowDocumentItemMap { Start = "Transform.Line", End = dest.Name + ".Input_Insert.Line" });
        return document;
    }

    [TestMethod]
    public void TheSameFlowWritesTheTransformedRowsToAPostgreSqlTable()
    {
        const string table = "DataflowItems";
        var sourcePath = Path.Combine(_dir, "items.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\nnut,4\r\n");
        var dbInfo = CreatePostgreSqlTable(table);
        try
        {
            var document = BuildDbFlow(sourcePath, flowPath, dbInfo, table);
            document.Save(flowPath);

            var (status, error) = Run(document, flowPath);

            Assert.AreEqual(JobStatus.Completed, status, error?.ToString());
            var rows = new List<string>();
            var provider = dbInfo.GetProvider();
            using (var connection = dbInfo.CreateAndOpenConnection())
            using (var command = provider.CreateCommand($"SELECT \"Line\" FROM public.\"{table}\" ORDER BY \"Line\"", connection))
            using (var reader = provider.ExecuteReader(command))
            {
                while (reader.Read())
                    rows.Add(reader.GetString(0));
            }
            CollectionAssert.AreEqual(new[] { "BOLT:42", "NUT:8" }, rows);
        }
        finally
        {
            ExecuteSql(dbInfo, $"DROP TABLE IF EXISTS public.\"{table}\"");
        }
    }

    /// <summary>
    /// A database lookup with a static cache filled at start, as the designer's cached-lookup editor sets it, reads
    /// its whole table when the job starts: the table is a view whose rows count their reads, and the row that no
    /// record asks for is read too.
    /// </summary>
    [TestMethod]
    public void ALookupSetToFillItsCacheAtStartReadsItsWholeTable()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\n");
        var dbInfo = CreatePostgreSqlTable("DataflowLookupRows");
        try
        {
            ExecuteSql(dbInfo, "INSERT INTO public.\"DataflowLookupRows\" VALUES ('bolt'), ('nut'); " +
                "DROP SEQUENCE IF EXISTS public.dataflow_lookup_reads CASCADE; CREATE SEQUENCE public.dataflow_lookup_reads; " +
                "CREATE VIEW public.\"DataflowLookup\" AS SELECT \"Line\" AS \"Name\", nextval('public.dataflow_lookup_reads') AS \"Reads\" FROM public.\"DataflowLookupRows\"");
            var document = BuildFlow(sourcePath, Path.Combine(_dir, "out.csv"), flowPath);
            var lookup = DynamicActionBuilder.CreateDbLookup(dbInfo, new TableInfo("DataflowLookup", "public"));
            var lookupData = (DataflowItemDataDbLookupMap)lookup.ItemData;
            lookupData.CacheType = LookupCacheType.Static;
            lookupData.LoadType = LookupCacheLoadType.LoadAtStart;
            ((DataflowItemDataExpressionList)document.Actions.Single(a => a.Name == "Transform").ItemData).Layout.AddField("Reads", DataType.Integer);
            document.Actions.Add(lookup);
            document.Maps.Add(new FlowDocumentItemMap { Start = "Source.Name", End = lookup.Name + ".Name" });
            document.Maps.Add(new FlowDocumentItemMap { Start = lookup.Name + ".Reads", End = "Transform.Reads" });

            var (status, error) = Run(document, flowPath);

            Assert.AreEqual(JobStatus.Completed, status, error?.ToString());
            using var connection = dbInfo.CreateAndOpenConnection();
            using var command = dbInfo.GetProvider().CreateCommand("SELECT last_value FROM public.dataflow_lookup_reads", connection);
            Assert.AreEqual(2L, command.ExecuteScalar());
        }
        finally
        {
            ExecuteSql(dbInfo, "DROP SEQUENCE public.dataflow_lookup_reads CASCADE; DROP TABLE public.\"DataflowLookupRows\"");
        }
    }

    /// <summary>
    /// A database source that reads by audit field keeps the user's where clause written as a bare condition: the
    /// query reads only the rows past the last value that the clause also keeps.
    /// </summary>
    [TestMethod]
    public void AnAuditFieldReadKeepsTheUsersBareWhereCondition()
    {
        var dbInfo = CreatePostgreSqlTable("DataflowAuditRows");
        try
        {
            ExecuteSql(dbInfo, "INSERT INTO public.\"DataflowAuditRows\" VALUES ('bolt'), ('nut'), ('washer')");
            var source = (DataflowItemDataSourceDatabase)DynamicActionBuilder.CreateDbSource(dbInfo, new TableInfo("DataflowAuditRows", "public")).ItemData;
            source.IncrementalReadStrategy = IncrementalReadStrategy.AuditFields;
            source.DbLayout.ReaderOptions.IncrementalTransferFieldName = "Line";
            source.WhereClause = "\"Line\" <> 'washer'";

            var rows = new List<string>();
            using (var connection = dbInfo.CreateAndOpenConnection())
            using (var command = dbInfo.GetProvider().CreateCommand(source.DbLayout.GetSql("bolt"), connection))
            using (var reader = dbInfo.GetProvider().ExecuteReader(command))
            {
                while (reader.Read())
                    rows.Add(reader.GetString(0));
            }

            CollectionAssert.AreEqual(new[] { "nut" }, rows);
        }
        finally
        {
            ExecuteSql(dbInfo, "DROP TABLE public.\"DataflowAuditRows\"");
        }
    }

    /// <summary>
    /// The destination's table is dropped after the flow is built: the verifier (DbLayout's table check) ends
    /// the job before anything runs, with the error it writes.
    /// </summary>
    [TestMethod]
    public void AMissingDestinationTableEndsTheJobWithTheVerifiersError()
    {
        const string table = "DataflowMissing";
        var sourcePath = Path.Combine(_dir, "items.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\n");
        var dbInfo = CreatePostgreSqlTable(table);
        var document = BuildDbFlow(sourcePath, flowPath, dbInfo, table);
        ExecuteSql(dbInfo, $"DROP TABLE public.\"{table}\"");

        var (status, error) = Run(document, flowPath);

        Assert.AreEqual(JobStatus.AbortedByUser, status);
        var expected = table + ": " + string.Format(Localizable.Messages.ErrorAccessingDatabaseTableP0ForVerification_P1.Text,
            $"{dbInfo.Database}.public.{table}", string.Empty).TrimEnd('.');
        StringAssert.StartsWith(error?.Message, expected);
    }

    /// <summary>
    /// A MongoDB destination learns from the chain's destination paths (DataflowChainBuilder) which fields are
    /// mapped: each path after its step, port and collection nodes, as MongoDbWriterUpdate reads them.
    /// </summary>
    [TestMethod]
    public void AMongoDbDestinationTakesItsMappedFieldsFromTheDestinationPaths()
    {
        var dest = new DataflowItemDataDestinationMongoDb { MongoCollectionName = "items" };

        dest.ProcessDestinationPaths(new[] { new ObjectPath("Dest.Input_Update.items.Name"), new ObjectPath("Dest.Input_Update.items.Qty") });

        CollectionAssert.AreEqual(new[] { "Name", "Qty" }, dest.MappedFields);
    }

    /// <summary>
    /// A sequence step set to take its numbers from a table's identity column, with no table chosen yet: the
    /// verifier ends the job with its "table name must be provided" error.
    /// </summary>
    [TestMethod]
    public void AnIdentitySequenceWithoutATableEndsTheJobWithTheVerifiersError()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\n");
        var document = BuildFlow(sourcePath, Path.Combine(_dir, "out.csv"), flowPath);
        var sequence = new FlowDocumentItemAction("SeqGenerator", "Sequence");
        var sequenceData = (DataflowItemDataSequenceGenerator)sequence.ItemData;
        sequenceData.DbInfo = CreatePostgreSqlTable("DataflowSequence");
        ExecuteSql(sequenceData.DbInfo, "DROP TABLE public.\"DataflowSequence\"");
        sequenceData.SequenceType = SequenceType.IdentityColumn;
        document.Actions.Add(sequence);

        var (status, error) = Run(document, flowPath);

        Assert.AreEqual(JobStatus.AbortedByUser, status);
        Assert.AreEqual("Sequence: " + Localizable.Messages.TableNameMustBeProvided.Text, error?.Message);
    }

    /// <summary>
    /// The HTML table step writes one cell for each field, an empty one for a null value, so every value stays
    /// under its own header.
    /// </summary>
    [TestMethod]
    public void AnHtmlTableRowKeepsAnEmptyCellForANullValue()
    {
        var meta = new MetaObject("Row");
        foreach (var name in new[] { "Name", "Size", "Qty" })
            meta.AddElement(name);
        var row = new RecordObject(meta, new object[] { "bolt", null, "21" });

        Assert.AreEqual("<tr><td>bolt</td><td></td><td>21</td></tr>", new HTMLGenerator().GetRow(row));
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

        Assert.AreEqual(JobStatus.AbortedByUser, status);
        Assert.AreEqual("Source: " + string.Format(Localizable.Messages.InvalidPathOrFileDoesNotExistP0.Text, sourcePath), error?.Message);
        Assert.IsFalse(File.Exists(outputPath));
    }

    /// <summary>
    /// The assistant's SetState on the delimited source names a file that is missing: the layout rebuild fails, the
    /// failure is returned, and the source keeps the path it had.
    /// </summary>
    [TestMethod]
    public void ASourceStateWhoseFileCannotBeReadLeavesTheSourcesPathAsItWas()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        File.WriteAllText(sourcePath, "Name,Qty\r\nbolt,21\r\n");
        var document = BuildFlow(sourcePath, Path.Combine(_dir, "out.csv"), Path.Combine(_dir, "Items.df"));
        var source = (DataflowItemDataSourceDelimited)document.Actions["Source"].ItemData;

        var response = source.SetState(System.Text.Json.JsonSerializer.Serialize(new { FilePath = Path.Combine(_dir, "missing.csv") }));

        Assert.IsFalse(response.IsSuccess);
        Assert.AreEqual(sourcePath, source.FilePath);
    }

    /// <summary>
    /// In the graph a workflow job runs, a task's error link ("Run on error", as the designer and the MCP tools
    /// set it) leads to the task that follows on failure.
    /// </summary>
    [TestMethod]
    public void AnErrorLinkMakesItsTaskFollowOnFailure()
    {
        var workflow = new WorkflowDocument();
        foreach (var name in new[] { "CopyMissing", "CopyOnError" })
        {
            var copy = new FlowDocumentItemAction("FileSystemAction", name);
            ((WorkflowItemDataFile)copy.ItemData).FileTaskType = FileTaskType.FileCopy;
            workflow.Actions.Add(copy);
        }
        workflow.Links.Add(new FlowDocumentItemLink("CopyMissing", "CopyOnError", FlowDocumentLinkType.Error));

        var graph = new WorkflowGraph(new FlowDocumentContext(workflow, Path.Combine(_dir, "Items.wf")), null, true);

        Assert.IsTrue(graph.AllItems["CopyMissing"].FollowingErrorItems.Contains("CopyOnError"));
    }

    /// <summary>
    /// A Union step asked over SetState to take a list with a blank input name refuses it and keeps the inputs it had.
    /// </summary>
    [TestMethod]
    public void AUnionKeepsItsInputsWhenANewInputListIsRefused()
    {
        var union = new DataflowItemDataUnion();
        union.InputItems.AddRange(new[] { "Orders", "Returns" });

        var response = union.SetState("{\"InputItems\":[\"Sales\",\"\"]}");

        Assert.IsFalse(response.IsSuccess);
        CollectionAssert.AreEqual(new[] { "Orders", "Returns" }, union.InputItems);
    }

    /// <summary>
    /// A multi-port write strategy routes by its port indexes in OutboundMeta; reading the display meta for the mapping
    /// preview leaves them pointing at the same ports.
    /// </summary>
    [TestMethod]
    public void AWriteStrategyKeepsItsPortIndexesAfterTheDisplayMetaIsRead()
    {
        var cdc = new DataflowItemDataCdcHash { Name = "Cdc", OutputPortType = WritePortType.OneForEachAction };
        cdc.Layout.AddField("Id", DataType.Integer);
        var outbound = cdc.OutboundMeta;

        _ = cdc.DisplayMeta;

        Assert.AreEqual("Output_Insert", outbound.GetReferencedAt(cdc.InsertIndex).Name);
        Assert.AreEqual("Output_Error", outbound.GetReferencedAt(cdc.ErrorIndex).Name);
    }

    /// <summary>
    /// The regressor positions passed to the time-series model are those of the fields marked as regressors, however
    /// often the layout is rebuilt.
    /// </summary>
    [TestMethod]
    public void ATimeSeriesModelListsEachRegressorOnceAfterTheLayoutIsRebuilt()
    {
        var model = new DataflowItemDataUnivariateTimeSeriesModels();
        var layout = new RecordLayout();
        layout.AddField("Date", DataType.Date).IsTimeVariable = true;
        layout.AddField("Sales", DataType.Decimal).IsResponseVariable = true;
        layout.AddField("Price", DataType.Decimal).TimeSeriesXReg = true;

        model.GetModifiedLayout(layout);
        model.GetModifiedLayout(layout);

        CollectionAssert.AreEqual(new[] { 2 }, model.XRegList);
    }

    /// <summary>
    /// A time-series step aggregating by day (StatObjectHelpers): a record is (Time, Value), the time column first.
    /// </summary>
    private static RecordObject TimeSeriesRecord(DateTime time, double value)
    {
        var layout = new DelimitedLayout();
        layout.AddField(new DelimitedLayoutField { Name = "Time", IsInput = true, IsOutput = true, DataType = DataType.Date });
        layout.AddField(new DelimitedLayoutField { Name = "Value", IsInput = true, IsOutput = true, DataType = DataType.Decimal });
        return new RecordObject(layout, [time, value]);
    }

    private class DailyTimeSeries : INeedsTimeSeriesVariable
    {
        public bool HasTimeVariable { get; set; } = true;
        public int Tindex { get; set; }
        public TimeFrequency TimeFrequencyType { get; set; } = TimeFrequency.Hourly;
        public TimeFrequency AggregateFrequencyType { get; set; } = TimeFrequency.Daily;
        public TimeSeriesAggregateType AggregateType { get; set; } = TimeSeriesAggregateType.Sum;
    }

    [TestMethod]
    public void HourlyDataAggregatedDailyClosesTheDayAtAMonthsEnd()
    {
        var daily = new AggregateTimeSeriesDaily(TimeSeriesAggregateType.Sum, TimeSeriesRecord(new DateTime(2024, 1, 31, 22, 0, 0), 1));
        daily.SetFrequency(TimeFrequency.Hourly);

        Assert.IsTrue(daily.Execute(new DailyTimeSeries(), TimeSeriesRecord(new DateTime(2024, 1, 31, 23, 0, 0), 2)));
    }

    /// <summary>
    /// A series with minute frequency steps its next date a minute on from the last date.
    /// </summary>
    [TestMethod]
    public void AMinuteSeriesNextDateIsAMinuteAfterTheLastDate()
    {
        var last = new DateTime(2024, 1, 1, 10, 0, 0);

        Assert.AreEqual(last.AddMinutes(1), Selmerel.DataTransfer.Dataflow.StatObjectsExtensionMethods.GetNextDate("42", last, TimeFrequency.Minutes));
    }

    [TestMethod]
    public void TheMedianOfAPeriodIsTheMiddleValueWhateverTheOrderOfArrival()
    {
        var seed = TimeSeriesRecord(new DateTime(2024, 1, 1), 5);
        var median = new AggregateOperationMedian(seed);
        median.Execute(TimeSeriesRecord(new DateTime(2024, 1, 2), 1), 0);
        median.Execute(TimeSeriesRecord(new DateTime(2024, 1, 3), 3), 0);

        median.Release(0);

        Assert.AreEqual(3d, seed.GetValue(1));
    }

    /// <summary>
    /// The job optimizer (SortOptimizationDocumentProcessorImp, run on every dataflow job with optimizations on)
    /// drops a distinct's in-place sort only where its input already comes ordered on the distinct's key; the flow is
    /// read back from its saved file, as a job reads it.
    /// </summary>
    [TestMethod]
    public void TheJobOptimizerKeepsADistinctsSortWhenItsInputIsSortedOnAnotherField()
    {
        var sourcePath = Path.Combine(_dir, "items.csv");
        var flowPath = Path.Combine(_dir, "Items.df");
        File.WriteAllText(sourcePath, "Name,Code\r\nbolt,2\r\nnut,1\r\nbolt,3\r\n");
        var document = new DataflowDocument();
        var source = new FlowDocumentItemAction("DelimitedSource", "Source");
        var sourceData = (DataflowItemDataSourceDelimited)source.ItemData;
        sourceData.FilePath = sourcePath;
        sourceData.BuildLayout(new DesignerContext { DocumentContext = new FlowDocumentContext(document, flowPath) });
        var sort = new FlowDocumentItemAction("Sort", "Sort");
        var sortData = (DataflowItemDataSort)sort.ItemData;
        sortData.Layout.AddField("Name", DataType.String);
        sortData.Layout.AddField("Code", DataType.String);
        sortData.SortKeys.Add(new SortKey("Code"));
        var distinct = new FlowDocumentItemAction("Distinct", "Distinct");
        var distinctData = (DataflowItemDataDistinct)distinct.ItemData;
        distinctData.Layout.AddField("Name", DataType.String);
        distinctData.Layout.AddField("Code", DataType.String);
        distinctData.KeyFieldNames.Add("Name");
        distinctData.SortInput = true;
        distinctData.EnableSortOptimization = true;
        document.Actions.Add(source);
        document.Actions.Add(sort);
        document.Actions.Add(distinct);
        foreach (var (start, end) in new[] { ("Source.Name", "Sort.Name"), ("Source.Code", "Sort.Code"), ("Sort.Name", "Distinct.Name"), ("Sort.Code", "Distinct.Code") })
            document.Maps.Add(new FlowDocumentItemMap { Start = start, End = end });

        document.Save(flowPath);
        var loaded = (DataflowDocument)FlowDocument.Load(flowPath);

        new SortOptimizationDocumentProcessorImp(loaded, new Job(loaded, flowPath)).Process();

        Assert.IsTrue(((DataflowItemDataDistinct)loaded.Actions["Distinct"].ItemData).SortInput);
    }

    /// <summary>
    /// A pushdown sync updates a stored row when any compared field changed: the condition that
    /// SyncEltNotEqualBuilder puts in the UPDATE's WHERE (here as the MySQL generator writes it) joins the
    /// fields' terms with OR.
    /// </summary>
    [TestMethod]
    public void ASyncUpdateConditionHoldsWhenAnyOneComparedFieldDiffers()
    {
        var dbInfo = new DatabaseInfo { DataProvider = DataProviderType.MySql };
        SetDriverProvider(dbInfo, DataProviderType.MySql);
        var layout = new DbLayout();
        layout.Fields.Add(new DbLayoutField { Name = "A", ColumnName = "A", DataType = DataType.String });
        layout.Fields.Add(new DbLayoutField { Name = "B", ColumnName = "B", DataType = DataType.String });
        var query = new SqlQuery("Rows", "m");
        query.Select.AddColumn("A", "m", null);
        query.Where.AddExpression(new SyncEltNotEqualBuilder(layout, dbInfo.GetProvider(), "t", "m").Build(_ => true));

        var sql = dbInfo.CreateSqlCodeGenerator(query).GenerateSql();

        StringAssert.Contains(sql, "(DECODE(`t`.`A`, `m`.`A`, 0, 1) = 1 OR DECODE(`t`.`B`, `m`.`B`, 0, 1) = 1)");
    }

    /// <summary>
    /// A time-series report keeps the layout's group-by fields as its leading row fields and replaces the summed
    /// measure with one column per period.
    /// </summary>
    [TestMethod]
    public void ATimeseriesReportKeepsItsGroupByFieldsAsRowFields()
    {
        var layout = new ExcelLayout();
        layout.Fields.Add(new ExcelLayoutField { Name = "Region", DataType = DataType.String, AggregateFunction = AggregateMapFunctionType.GroupBy });
        layout.Fields.Add(new ExcelLayoutField { Name = "OrderDate", DataType = DataType.Date });
        layout.Fields.Add(new ExcelLayoutField { Name = "Amount", DataType = DataType.Real, AggregateFunction = AggregateMapFunctionType.Sum });
        var report = new TimeseriesReport
        {
            TimeUnit = TimeUnit.Month, StartDate = new DateTime(1997, 1, 1), EndDate = new DateTime(1997, 3, 31), DateField = "OrderDate"
        };
        report.Style.AddRowTotal = false;

        var built = report.BuildLayout(layout);

        CollectionAssert.AreEqual(new[] { "Region", "Jan_1997", "Feb_1997", "Mar_1997" },
            built.Fields.Cast<BaseField>().Select(f => f.Name).ToArray());
    }

    /// <summary>
    /// The time-series smoothing step writes the R script's argument file as JSON that parses, with one entry for
    /// each smoothed field.
    /// </summary>
    [TestMethod]
    public void TheSmoothingArgumentFileForTwoFieldsIsValidJson()
    {
        var item = new DataflowItemDataTimeSeriesSmoothing();
        foreach (var field in new[] { "Sales", "Units" })
            item.FieldSmoothingProperties.Add(new CustomKeyValuePair<string, TimeSeriesSmoothingProperties> { Key = field, Value = new SimpleMovingAverageProperties() });
        var arguments = new TimeSeriesSmoothingRArguments
        {
            ItemData = item,
            ArgumentFilePath = Path.Combine(_dir, "args.json"),
            OutputFilePaths = new() { ["Sales"] = Path.Combine(_dir, "sales.csv"), ["Units"] = Path.Combine(_dir, "units.csv") },
            FittedAndResidualsFilePaths = new() { ["Sales"] = Path.Combine(_dir, "sales_fr.csv"), ["Units"] = Path.Combine(_dir, "units_fr.csv") }
        };

        _ = arguments.ToString();

        using var json = System.Text.Json.JsonDocument.Parse(File.ReadAllText(arguments.ArgumentFilePath));
        Assert.AreEqual(2, json.RootElement.GetProperty("FieldProperties").GetArrayLength());
    }

    /// <summary>
    /// A document model whose value properties are a number and a boolean converts, each value kept as its JSON text.
    /// </summary>
    [TestMethod]
    public void ADocumentModelsNumberAndBooleanValuesAreKeptAsText()
    {
        var document = DocumentItemBuilder.Convert(
            "{\"invoice\":{\"total\":{\"label\":\"Total\",\"value\":12.5},\"paid\":{\"label\":\"Paid\",\"value\":true}}}",
            Array.Empty<ReportLine>());

        Assert.AreEqual("invoice", document.Name);
        CollectionAssert.AreEqual(new[] { "12.5", "true" }, document.Items.Select(item => item.Value).ToArray());
    }

    /// <summary>
    /// A fixed-width file with CRLF record ends and a blank line between its records: every record is read,
    /// and no carriage return stays in the last field.
    /// </summary>
    [TestMethod]
    public void AFixedWidthFileWithCrLfAndABlankLineIsReadToItsEnd()
    {
        var path = Path.Combine(_dir, "items.txt");
        File.WriteAllText(path, "ab12\r\n\r\ncd34\r\n");
        var options = new FixedReaderOptions { FieldStartMarkers = [0, 2], RecordDelimiter = "\r\n", FirstRowContainsHeaders = false, TrimStrings = false, UseParallelReader = false };
        var reader = new FixedReader(path, options);
        reader.Open();

        var rows = new List<string>();
        for (var record = reader.ReadFromFile(); record != null; record = reader.ReadFromFile())
            rows.Add(string.Join("|", reader.BreakRecord(record.RecordText).Cast<string>()));
        reader.Close();

        CollectionAssert.AreEqual(new[] { "ab|12", "cd|34" }, rows);
    }

    [TestMethod]
    public void TheFileTypeOfADataflowDocumentIsFoundFromItsRootElement()
    {
        using var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes("<DataflowDocument />"));

        Assert.AreEqual(FileType.Df, FileTypeDetector.GetFileType(stream));
    }

    /// <summary>
    /// A job's data profile (FieldStats, fed record by record) gives the median of an even count as the mean of the
    /// two middle values, also when both are repeated.
    /// </summary>
    [TestMethod]
    public void TheProfileMedianOfAnEvenCountWithRepeatedValuesAveragesTheMiddleTwo()
    {
        var layout = new DelimitedLayout();
        layout.AddField(new DelimitedLayoutField { Name = "Qty", IsInput = true, IsOutput = true, DataType = DataType.Integer });
        var stats = new Selmerel.Transfer.Log.FieldStats(0, "Qty", DataType.Integer, typeof(long), FieldLevelStatisticsType.UniqueStatisticsCaseSensitive);
        foreach (var qty in new long[] { 1, 1, 2, 2 })
            stats.UpdateFieldStats(new RecordObject(layout, [qty]));

        Assert.AreEqual("1.5", stats.Median);
    }

    /// <summary>
    /// A fixed-width destination whose middle field has no length yet (none set, none measured) still places the
    /// next field after the first, not back at position 0.
    /// </summary>
    [TestMethod]
    public void AFixedFieldWithoutALengthKeepsTheNextFieldsStartAfterTheEarlierOnes()
    {
        var layout = new FixedLayout();
        layout.AddField(new FixedLayoutField { Name = "Code", Length = 10 });
        layout.AddField(new FixedLayoutField { Name = "Note" });
        layout.AddField(new FixedLayoutField { Name = "Qty", Length = 5 });

        LayoutConverter.SetLengthsAndPositions(layout);

        CollectionAssert.AreEqual(new[] { 0, 10, 10 }, layout.Fields.Cast<FixedLayoutField>().Select(f => f.StartPosition).ToArray());
        Assert.AreEqual(15L, layout.RecordLength);
    }

    /// <summary>
    /// The match engine's queued steps (preprocessor, persister) go on with the rest of their queue when one item
    /// fails, so closing the step ends once the queue has drained.
    /// </summary>
    [TestMethod]
    public void AQueuedMatchStepClosesAfterOneOfItsItemsFails()
    {
        var processor = new QueuedStepFailingOnOne();
        processor.UnhandledException += (_, _) => { };
        _ = Task.Run(processor.Start);
        for (var i = 1; i <= 3; i++)
            processor.Process(i);

        Assert.IsTrue(Task.Run(processor.Close).Wait(TimeSpan.FromSeconds(10)), "Close did not end");
        CollectionAssert.AreEquivalent(new[] { 2, 3 }, processor.Processed.ToArray());
    }

    /// <summary>
    /// A cached lookup's uncommitted rows are found again by a key with a null part, as they were stored.
    /// </summary>
    [TestMethod]
    public void ALookupCacheFindsARowStoredWithANullKeyPart()
    {
        var cache = new LookupMemoryCache();
        var row = new object[] { "bolt", 21 };
        cache.TryAdd(new object[] { "DE", null }, row);

        Assert.IsTrue(cache.TryGetValue(new object[] { "DE", null }, out var found));
        Assert.AreSame(row, found);
    }

    /// <summary>
    /// A key-map dictionary whose committed key is set again and then removed before the next commit does not
    /// bring the old committed value back.
    /// </summary>
    [TestMethod]
    public void AKeyRemovedFromAPersistedDictionaryStaysRemovedAfterItWasCommitted()
    {
        var dictionary = new PersistedDictionary<string, string>(false, 1000);
        dictionary.Initialize();
        dictionary.Add("Acme", "old");
        dictionary.ForceCommit();
        dictionary["Acme"] = "new";

        Assert.IsTrue(dictionary.Remove("Acme"));
        Assert.IsFalse(dictionary.TryGetValue("Acme", out _));
        dictionary.Close();
    }

    /// <summary>
    /// A persisted array enumerates every item added, those written to disk and those still buffered.
    /// </summary>
    [TestMethod]
    public void APersistedArrayEnumeratesItsItemsForwardsAndBackwards()
    {
        var array = new PersistedArray<string>(null, 2);
        array.Initialize();
        foreach (var item in new[] { "a", "b", "c" })
            array.Add(item);

        Assert.AreEqual("a,b,c", string.Join(",", array));
        Assert.AreEqual("c,b,a", string.Join(",", array.Backwards));
        array.Close();
    }

    /// <summary>
    /// Smart match (SmartMatchProcessor, run by a smart source on its file's layout) compares paths without case, so a
    /// file whose two columns differ only in case is matched as one column instead of failing.
    /// </summary>
    [TestMethod]
    public void ASmartMatchTakesTwoColumnsThatDifferOnlyInCaseAsOne()
    {
        var file = new RecordLayout();
        file.AddField("Code", DataType.String);
        file.AddField("CODE", DataType.String);
        file.AddField("Qty", DataType.Integer);
        var output = new RecordLayout();
        output.AddField("Code", DataType.String);
        output.AddField("Qty", DataType.Integer);

        var response = new SmartMatchProcessor(new SmartMatchContext(), new NetInterpreter(file)).Match(file, output);

        CollectionAssert.AreEquivalent(new[] { "Record.Code", "Record.Qty" }, response.Mappers.Select(m => m.Target).ToArray());
    }

    [TestMethod]
    public void AConsolidatedSourceWhoseConnectionNamesNoDatabaseStillGetsItsLineageLabel()
    {
        // As FieldLineageManager names a consolidated source: prefix, data source, element path.
        var filter = new Selmerel.DataTransfer.LineageDataFilter { HideServerAndDBInfo = false };
        var node = new LineageItem { Name = "Consolidated Data Source||Server=localhost;Table:Orders||Qty" };

        var label = new Selmerel.DataTransfer.LineageNodePathResolver(filter).GetNodeName(node);

        StringAssert.Contains(label, "Orders.Qty");
    }

    [TestMethod]
    public void AnImpactGridEndsWhenADependentDocumentDependsOnItself()
    {
        // Root.df feeds Loop.df, which also feeds itself: a cycle that does not include the root.
        var graph = new LineageGraph();
        graph.Documents.Get("Root.df").AddDependent("Loop.df");
        graph.Documents.Get("Loop.df").AddDependent("Loop.df");
        var saved = Selmerel.DataTransfer.LineageManagerBase.MainGraphSource;
        Selmerel.DataTransfer.LineageManagerBase.MainGraphSource = graph;
        try
        {
            var nodes = new Dictionary<string, Selmerel.DataTransfer.LineageGraphNode>
            {
                ["Root.df||Source"] = new(new LineageAction { Name = "Root.df||Source", DocumentName = "Root.df" }, "Source")
            };

            var grid = new Selmerel.DataTransfer.GridViewManager("Root.df||Source", nodes).BuildGrid();

            CollectionAssert.AreEquivalent(new[] { "Root.df", "Loop.df" }, grid.Select(row => row.ImpactedDataAsset).ToArray());
        }
        finally
        {
            Selmerel.DataTransfer.LineageManagerBase.MainGraphSource = saved;
        }
    }

    [TestMethod]
    public void ACompressionPasswordIsSavedEncryptedAndReadBack()
    {
        var workflowPath = Path.Combine(_dir, "Zip.wf");
        var workflow = new WorkflowDocument();
        var zip = new FlowDocumentItemAction("Compression", "Zip");
        ((WorkflowItemDataFileCompression)zip.ItemData).CompressionContext.Password = "ZipPass123";
        workflow.Actions.Add(zip);

        workflow.Save(workflowPath);
        var loaded = (WorkflowDocument)FlowDocument.Load(workflowPath);

        Assert.IsFalse(File.ReadAllText(workflowPath).Contains("ZipPass123"));
        Assert.AreEqual("ZipPass123", ((WorkflowItemDataFileCompression)loaded.Actions["Zip"].ItemData).CompressionContext.Password);
    }
}

internal class QueuedStepFailingOnOne : Selmerel.Transfer.Match.ConcurrentQueuedProcessor<int>
{
    public readonly System.Collections.Concurrent.ConcurrentBag<int> Processed = new();

    protected override object ProcessItem(int item)
    {
        if (item == 1)
            throw new InvalidOperationException("item 1");
        Processed.Add(item);
        return null;
    }
}
