/*
 * Builds a fixed catalog of flow component descriptors: every public field of Templates is set to
 * one FlowTemplateDesc made from string literals, and all of them are created whenever a Templates
 * object is constructed. Each call passes one to four positional arguments. The first is a name
 * string, followed optionally by a readable label, a description and a web address, and any
 * argument after the first may be null. The class has no methods, so it adds no lookup, ordering
 * or validation of its own, and the descriptors are reached only through the field names. The
 * fields are public and not readonly, so any holder of an instance can replace one.
 */
namespace Selmerel.Localization
{
    /// <summary>
    /// Every field below is an instance field with an initializer, so constructing Templates runs
    /// all of these FlowTemplateDesc constructions in declaration order before any constructor
    /// body. Two Templates objects therefore each hold their own descriptors, and the whole catalog
    /// is built again on every instantiation.
    /// </summary>
    public class Templates
    {
        /// <summary>
        /// Each initializer uses target-typed new, so the FlowTemplateDesc constructor is chosen by
        /// the number and types of the arguments. This three-string call gives a name, a label and
        /// a description and leaves out the web address.
        /// </summary>
        public FlowTemplateDesc AiLookup =
                   new("AILookup", "AI Lookup", "Lookup records based on AI analysis of the data.");
        /// <summary>
        /// Field names here mix AI and Ai casing, as AIExtractor beside AiLookup shows. C#
        /// identifiers are case-sensitive, so code referring to a field must use the exact spelling
        /// shown.
        /// </summary>
        public FlowTemplateDesc AIExtractor =
            new("AIExtractor", "AI Extractor", "Extracts field's data using prompts from files");
        /// <summary>
        /// The name string SplitText does not match the field name TextSplitter. Anything that
        /// matches an entry by its name string has to use the string, not the field name.
        /// </summary>
        public FlowTemplateDesc TextSplitter =
            new("SplitText", "Split Text", "Splits Text into Chunks");
        public FlowTemplateDesc TextConverter =
            new("TextConverter", "Text Converter", "Converts various input formats such as speech, scanned images, PDFs to text.");
        public FlowTemplateDesc WebCrawler =
            new("WebCrawler", "Web Crawler", "Crawls various websites.");
        /// <summary>
        /// The name string FileToTextConverter differs from its field name FileReader, so renaming
        /// the field leaves the string, and anything matched by it, unchanged.
        /// </summary>
        public FlowTemplateDesc FileReader =
            new("FileToTextConverter", "File To Text Converter", "Converts a file into Text");
        /// <summary>
        /// This is the first four-argument call: after name, label and description it adds a web
        /// address, which this class stores as a plain string with no parsing or checking.
        /// </summary>
        public FlowTemplateDesc ADO =
            new("ADO", "ADO.Net Metadata Collections", "Reads specified type of metadata for any database.", "https://help.vendor.example/hc/en-us/articles/115000510283-ADO-Net-Metadata-Collections-Source");
        /// <summary>
        /// The label slot is filled with null while a description and an address are given.
        /// Positional arguments cannot skip the second parameter to reach the third and fourth, so
        /// null has to be written out. Denormalize, Distinct, Join, Union and the other null-label
        /// entries below repeat this pattern.
        /// </summary>
        public FlowTemplateDesc Aggregate =
            new("Aggregate", null, "Creates aggregations of your dataset. You can find the sum, count, average, standard deviation, and first, last, minimum, and maximum values, grouped by certain records.", "https://help.vendor.example/hc/en-us/articles/360020548634-Aggregate-Transformation");
        /// <summary>
        /// The field name is plural, ApplyQueryParams, while the name string is singular,
        /// ApplyQueryParam, so the two cannot be swapped for each other in a match.
        /// </summary>
        public FlowTemplateDesc ApplyQueryParams =
            new("ApplyQueryParam", "Apply Query Parameters", "The Apply Query Parameter object is used to filter and sort data in an API flow in accordance with the user application. Its location in an API flow can depend on when sorting or filtering is required in the processing of the API request.", "https://docs.vendor.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html#configuring-the-apply-query-parameter-object");
        /// <summary>
        /// The name string Data Cleanse contains a space and shares no word with the field name
        /// ApplyToAll, so matching by field name and matching by name string give unrelated
        /// results.
        /// </summary>
        public FlowTemplateDesc ApplyToAll =
            new("Data Cleanse", null, "Applies specificied data cleansing operations to selected fields.", "https://help.vendor.example/hc/en-us/articles/360020851694-Apply-To-All-Transformation");
        /// <summary>
        /// In this two-argument form the description and web address are left out rather than
        /// passed as null, unlike AvroSource below, which writes null for the fourth. Whether both
        /// forms yield the same descriptor depends on the FlowTemplateDesc constructors.
        /// </summary>
        public FlowTemplateDesc As2Task =
            new("AS2Task", "AS2 Task");
        /// <summary>
        /// Passes null as the label but still supplies a description, the three-argument
        /// counterpart of null-label four-argument calls such as Aggregate.
        /// </summary>
        public FlowTemplateDesc AtlCommand =
            new("AtlCommand", null, "Data Prep Language");
        public FlowTemplateDesc AutoML =
            new("AutoML", "Auto ML");
        /// <summary>
        /// The explicit null fourth argument selects the four-parameter form even though no address
        /// is given, and AvroDest below follows the same pattern.
        /// </summary>
        public FlowTemplateDesc AvroSource =
            new("AvroSource", "Apache Avro File Source", "Reads data from an Apache Avro file.", null);
        public FlowTemplateDesc AvroDest =
            new("AvroDest", "Apache Avro File Destination", "Writes data to an Apache Avro file.", null);
        /// <summary>
        /// The (Preview) marker is part of the label string itself, not a separate flag, so
        /// changing an entry's preview status means editing this text while the name string
        /// ScatterPlot stays as it is. The chart, time-series and other preview entries below
        /// follow the same convention.
        /// </summary>
        public FlowTemplateDesc ScatterPlot =
            new("ScatterPlot", "Scatter Plot (Preview)");
        public FlowTemplateDesc Card =
            new("Card", "Html Card");
        /// <summary>
        /// Both description and address are passed as null, so this call carries only a name and a
        /// label while still using the four-argument form.
        /// </summary>
        public FlowTemplateDesc CassandraSource =
            new("CassandraSource", "Cassandra Source", null, null);
        /// <summary>
        /// The field CdcHash builds the descriptor named SourceDiff, labelled Source Diff
        /// Processor. It is a different entry from Diff further down, which is labelled Database
        /// Diff Processor.
        /// </summary>
        public FlowTemplateDesc CdcHash =
            new("SourceDiff", "Source Diff Processor");
        public FlowTemplateDesc CloudFile =
            new("CloudFile", "Cloud File");
        public FlowTemplateDesc COBOLSource =
            new("COBOLSource", "COBOL Source", "Extracts data from COBOL copybooks.", null);
        /// <summary>
        /// The field is Comment but the name and label are both Annotation, so a search for the
        /// string Comment will not reach this entry.
        /// </summary>
        public FlowTemplateDesc Comment =
            new("Annotation", "Annotation");
        public FlowTemplateDesc ConstantValue =
            new("ConstantValues", "Constant Values", "Returns a single, predefined value for all records.", "https://help.vendor.example/hc/en-us/articles/360021026613-Constant-Value-Transformation");
        public FlowTemplateDesc ContextInfo =
            new("ContextInfo", "Context Information");
        public FlowTemplateDesc ContingencyTable =
            new("ContingencyTable", "Contingency Table (Preview)");
        /// <summary>
        /// Unlike ContingencyTable above, this label carries no (Preview) marker, so the two
        /// entries differ in both name and label.
        /// </summary>
        public FlowTemplateDesc ContingencyTableView =
            new("ContingencyTableView", "Contingency Table View");
        public FlowTemplateDesc CorrelationAnalysis =
            new("CorrelationAnalysis", "Correlation Analysis (Preview)");
        /// <summary>
        /// This single-argument form gives only a name, and that name contains spaces, unlike the
        /// compact names of most entries. GetOrganizationFileServerDetails, GetPortalUserDetails,
        /// GetSubmissionDetails and the other submission entries with spaced single names follow
        /// the same pattern.
        /// </summary>
        public FlowTemplateDesc CreateSubmission =
            new("Create Submission");
        public FlowTemplateDesc DatabaseDest =
            new("DatabaseDest", "Database Table Destination", "Writes data to a database table.", "https://help.vendor.example/hc/en-us/articles/360020356854-Database-Table-Destination");
        public FlowTemplateDesc DatabaseSource =
            new("DatabaseSource", "Database Table Source", "Connects to and extracts data from a variety of database providers. You can perform incremental reads on the database using CDC functionality.", "https://help.vendor.example/hc/en-us/articles/360020560613-Database-Table-Source");
        public FlowTemplateDesc DataDriven =
            new("DataDriven", "Data Driven");
        public FlowTemplateDesc DataDump =
            new("DataDump", "Data Dump");
        /// <summary>
        /// The destination takes the single name DataModelDest, while its matching source below is
        /// named DataModelQuery, so the pair shares no common name stem.
        /// </summary>
        public FlowTemplateDesc DataModelDest =
            new("DataModelDest");
        public FlowTemplateDesc DataModelSource =
            new("DataModelQuery", "Data Model Query", "Retrieves data from a data model deployed as a database.", "https://help.vendor.example/hc/en-us/articles/360026212053-Multi-Table-Query-Source");
        /// <summary>
        /// From here through the date-dimension entries, the data-model templates pass the same
        /// spaced string as both name and label, for example Aggregate Fact twice. Changing a label
        /// therefore means editing the second argument without touching the first.
        /// </summary>
        public FlowTemplateDesc DataModelTemplateAggregate =
            new("Aggregate Fact", "Aggregate Fact");
        public FlowTemplateDesc DataModelTemplateDateDimension =
            new("Date Dimension", "Date Dimension");
        public FlowTemplateDesc DataModelTemplateDimension =
            new("Dimension", "Dimension");
        public FlowTemplateDesc InformationVaultTemplate =
            new("Information Vault", "Information Vault");
        public FlowTemplateDesc DataModelTemplateWeekDateDimension =
            new("Weekly Date Dimension", "Weekly Date Dimension");
        /// <summary>
        /// The weekly, monthly, quarterly and yearly date-dimension entries differ only in the
        /// leading word of their strings. Each is a separate descriptor, and nothing is shared
        /// between them in this class.
        /// </summary>
        public FlowTemplateDesc DataModelTemplateMonthDateDimension =
            new("Monthly Date Dimension", "Monthly Date Dimension");
        public FlowTemplateDesc DataModelTemplateQuarterDateDimension =
            new("Quarterly Date Dimension", "Quarterly Date Dimension");
        public FlowTemplateDesc DataModelTemplateYearDateDimension =
            new("Yearly Date Dimension", "Yearly Date Dimension");
        public FlowTemplateDesc DataModelTemplateFact =
            new("Fact", "Fact");
        public FlowTemplateDesc DataModelTemplateGeneral =
            new("General", "General");
        /// <summary>
        /// The field DataModelTemplateTable builds the entry named Entity, not Table. The separate
        /// Table field further down is named Table and labelled Html Table.
        /// </summary>
        public FlowTemplateDesc DataModelTemplateTable =
            new("Entity", "Entity");
        /// <summary>
        /// Aggregated Fact Entity and Aggregated Fact Wizard are distinct names from Aggregate Fact
        /// above, which differs from them by the missing d and by the final word.
        /// </summary>
        public FlowTemplateDesc AggregatedFactEntity =
            new("Aggregated Fact Entity", "Aggregated Fact Entity");
        public FlowTemplateDesc AggregatedFactWizard =
            new("Aggregated Fact Wizard", "Aggregated Fact Wizard");
        public FlowTemplateDesc DataModelTemplateTimeDimension =
            new("Time Dimension", "Time Dimension");
        /// <summary>
        /// Name and label are the same unspaced string, VmdlEntityCache, so this label is not a
        /// readable variant of the name.
        /// </summary>
        public FlowTemplateDesc DataModelTemplateVmdlEntityCache =
            new("VmdlEntityCache", "VmdlEntityCache");
        /// <summary>
        /// Dataprep keeps the field name as its name string and adds Source only in the label.
        /// </summary>
        public FlowTemplateDesc Dataprep =
            new("Dataprep", "Dataprep Source");
        public FlowTemplateDesc SmartDocumentSource =
            new("SmartDocumentSource", "Smart Document Source (Preview)");
        /// <summary>
        /// DbLoaderQuery and DbLoaderTable are single-argument entries, so each carries a name
        /// only, with no label, description or address.
        /// </summary>
        public FlowTemplateDesc DbLoaderQuery =
            new("DbLoaderQuery");
        public FlowTemplateDesc DbLoaderTable =
            new("DbLoaderTable");
        public FlowTemplateDesc DBLookup =
            new("DBLookup", "Database Lookup", "Searches a database table for a specific value and returns the output.", "https://help.vendor.example/hc/en-us/articles/115002480186-Creating-Database-Lookup-Maps");
        /// <summary>
        /// The field DbTableCdc builds a descriptor named DBTableCDC, which differs only in letter
        /// case. A case-sensitive comparison against the field name fails, while a case-insensitive
        /// one succeeds.
        /// </summary>
        public FlowTemplateDesc DbTableCdc =
            new("DBTableCDC");
        public FlowTemplateDesc Decision =
            new("Decision");
        public FlowTemplateDesc DecisionTree =
            new("DecisionTree", "Decision Tree (Preview)");
        public FlowTemplateDesc Dedup =
            new("Dedup");
        /// <summary>
        /// Builder fields map to Serializer names here: DelimitedBuilder gives DelimitedSerializer,
        /// as FixedLengthBuilder, XmlBuilder and JsonBuilder do below. EdiBuilder keeps EdiBuilder
        /// as its name instead.
        /// </summary>
        public FlowTemplateDesc DelimitedBuilder =
            new("DelimitedSerializer", "Delimited Serializer", "Converts a delimited file into a text string");
        public FlowTemplateDesc DelimitedDest =
            new("DelimitedDest", "Delimited File Destination", "Writes data to a delimited file.", "https://help.vendor.example/hc/en-us/articles/360020357034-Delimited-File-Destination ");
        /// <summary>
        /// Parser entries keep Parser in both the field and the name string, so DelimitedParser
        /// pairs with the DelimitedSerializer name above rather than with a DelimitedBuilder name.
        /// </summary>
        public FlowTemplateDesc DelimitedParser =
            new("DelimitedParser", "Delimited Parser", "Takes input from a delimited text string and parses records into different data types");
        public FlowTemplateDesc DelimitedSource =
            new("DelimitedSource", "Delimited File Source", "Reads and extracts data from a delimited file. Supports a wide range of encodings and character sets including double byte and multibyte sets.", "https://help.vendor.example/hc/en-us/articles/115000510343-Delimited-File-Source");
        public FlowTemplateDesc Denormalize =
            new("Denormalize", null, "Combines a number of records into a single record. Useful for reducing the number of tables in the schema.", "https://help.vendor.example/hc/en-us/articles/360020741614-Denormalize-Transformation");
        /// <summary>
        /// The Df entries keep the Df prefix in their name strings and pass a single argument,
        /// except DfFtpTask, whose label FTP is the only label among them.
        /// </summary>
        public FlowTemplateDesc DfFileSystemAction =
            new("DfFileSystemAction");
        /// <summary>
        /// This is a separate entry from FtpTask further down, which is named FtpTask and labelled
        /// File Transfer, so the two differ in both strings.
        /// </summary>
        public FlowTemplateDesc DfFtpTask =
            new("DfFtpTask", "FTP");
        public FlowTemplateDesc DfRunEdiAck =
            new("DfRunEdiAck");
        public FlowTemplateDesc DfRunProgram =
            new("DfRunProgram");
        public FlowTemplateDesc DfSendMail =
            new("DfSendMail");
        public FlowTemplateDesc DfSQLFile =
            new("DfSQLFile");
        /// <summary>
        /// Named Diff and labelled Database Diff Processor, this entry is distinct from the
        /// SourceDiff entry held by CdcHash.
        /// </summary>
        public FlowTemplateDesc Diff =
            new("Diff", "Database Diff Processor");
        /// <summary>
        /// Name and label are both DimModelTable, a string that does not appear as written inside
        /// the field name DimDataModelTemplateTable.
        /// </summary>
        public FlowTemplateDesc DimDataModelTemplateTable =
            new("DimModelTable", "DimModelTable");
        public FlowTemplateDesc DimLookup =
            new("DimLookup", "Dimension Lookup");
        public FlowTemplateDesc Distinct =
            new("Distinct", null, "Extracts unique records from the source.", "https://help.vendor.example/hc/en-us/articles/360020758273-Distinct-Transformation");
        public FlowTemplateDesc Histogram =
            new("Histogram", "Histogram (Preview)");
        /// <summary>
        /// The chart field names are plural, as in BarCharts and PieCharts, or cased Linecharts.
        /// Their name strings are singular and camel-cased: BarChart, PieChart, LineChart.
        /// </summary>
        public FlowTemplateDesc BarCharts =
            new("BarChart", "Bar Chart (Preview)");
        public FlowTemplateDesc PieCharts =
            new("PieChart", "Pie Chart (Preview)");
        public FlowTemplateDesc Linecharts =
            new("LineChart", "Line Chart (Preview)");
        public FlowTemplateDesc DocumentMetadata =
            new("DocumentMetadata", "Document Metadata");
        public FlowTemplateDesc DownloadPathGenerator =
            new("DownloadPathGenerator", "Download Path Generator");
        public FlowTemplateDesc DownloadSubmissionFile =
            new("Download Submission File");
        /// <summary>
        /// The field DvTableLoad builds the entry named DataVaultLoad, and its description repeats
        /// the label with a full stop added.
        /// </summary>
        public FlowTemplateDesc DvTableLoad =
            new("DataVaultLoad", "Data Vault Table Loader", "Data Vault Table Loader.");
        /// <summary>
        /// DynamicsGp, DynamicsGpDest, DynGpLookup and DynGpSource each pass only a name. Among
        /// these Dynamics entries, only DynGpDest has a label.
        /// </summary>
        public FlowTemplateDesc DynamicsGp =
            new("DynamicsGp");
        public FlowTemplateDesc DynamicsGpDest =
            new("DynamicsGpDest");
        /// <summary>
        /// DynGpDest and DynamicsGpDest above are two separate entries with different name strings,
        /// DynGpDest and DynamicsGpDest.
        /// </summary>
        public FlowTemplateDesc DynGpDest =
            new("DynGpDest", "Dynamics GP Destination");
        public FlowTemplateDesc DynGpLookup =
            new("DynGpLookup");
        public FlowTemplateDesc DynGpSource =
            new("DynGpSource");
        /// <summary>
        /// Unlike most of the Builder fields, this name string keeps Builder rather than switching
        /// to Serializer.
        /// </summary>
        public FlowTemplateDesc EdiBuilder =
            new("EdiBuilder", "EDI Message Builder", "Converts EDI transaction data into a byte string");
        /// <summary>
        /// EdiDest builds a one-argument entry named EDIDest. It is separate from
        /// EdiDestinationFile below, which has its own name, label, description and address.
        /// </summary>
        public FlowTemplateDesc EdiDest =
            new("EDIDest");
        public FlowTemplateDesc EdiDestinationFile =
            new("EdiDestinationFile", "EDI Destination File", "Writes data to a new or existing file in an EDI repository", "https://help.vendor.example/hc/en-us/articles/115002343883-EDI-Builder-and-EDI-destination-file-in-EDIConnect- ");
        public FlowTemplateDesc EdiParser =
            new("EDIParser", "EDI Message Parser", "Converts an EDI text string into different fields with varying data types", "https://help.vendor.example/hc/en-us/articles/115002374986-EDI-Source-Files-and-Parsing-in-EDIConnect-");
        /// <summary>
        /// EdiSource is likewise a one-argument entry, named EDISource, and is distinct from the
        /// EdiSourceFile entry that follows.
        /// </summary>
        public FlowTemplateDesc EdiSource =
            new("EDISource");
        public FlowTemplateDesc EdiSourceFile =
            new("EDISourceFile", "EDI Source File", "Reads and extracts data from an EDI file", "https://help.vendor.example/hc/en-us/articles/115002374986-EDI-Source-Files-and-Parsing-in-EDIConnect- ");
        /// <summary>
        /// Name and label are both Edit Request, with a space, while the field name adds Rest,
        /// which neither string contains.
        /// </summary>
        public FlowTemplateDesc EditRestRequest =
            new("Edit Request", "Edit Request");
        public FlowTemplateDesc Email =
            new("Email", "Email Source", "Reads data files from any email inbox", "https://help.vendor.example/hc/en-us/articles/360017571093-How-to-use-Email-Source-Object-in-a-Report-Model");
        public FlowTemplateDesc ExcelDest =
            new("ExcelDest", "Excel Workbook Destination", "Writes data to Microsoft Excel workbook.", "https://help.vendor.example/hc/en-us/articles/115002384183-Excel-File-Destination");
        /// <summary>
        /// The field ExcelDestReport builds the entry named ExcelReport and passes an explicit null
        /// address in the four-argument form.
        /// </summary>
        public FlowTemplateDesc ExcelDestReport =
            new("ExcelReport", "Excel Workbook Report", "Writes report to Microsoft Excel workbook.", null);
        public FlowTemplateDesc ExcelSource =
            new("ExcelSource", "Excel Workbook Source", "Reads and extracts data from .xls and .xlsx files.", "https://help.vendor.example/hc/en-us/articles/360020355594-Excel-File-Source");
        /// <summary>
        /// The field AiTemplateSource builds the name AiTemplate, and its label, Template Source,
        /// drops the Ai part.
        /// </summary>
        public FlowTemplateDesc AiTemplateSource =
            new("AiTemplate", "Template Source");
        /// <summary>
        /// The description uses a typographic right single quote in expression’s rather than an
        /// ASCII apostrophe, so an exact-text comparison with ASCII input will not match.
        /// </summary>
        public FlowTemplateDesc Expression =
            new("Expression", null, "Defines an expression that can be used to process the incoming values according to the expression’s logic.");
        public FlowTemplateDesc ExpressionList =
            new("ExpressionList");
        public FlowTemplateDesc FactTableLoad =
            new("FactTableLoad", "Fact Table Loader", "Fact table loader.");
        /// <summary>
        /// FieldProfile and Profile further down are separate entries: their descriptions are
        /// worded differently and their addresses differ.
        /// </summary>
        public FlowTemplateDesc FieldProfile =
            new("FieldProfile", "Field Profile", "Captures statistics for selected fields from one or more objects. It works as a transformation object and provides both input and output ports.", "https://help.vendor.example/hc/en-us/articles/360020421794-Creating-Field-Profiles ");
        public FlowTemplateDesc FileDrop =
            new("FileDrop", "File Drop Source");
        public FlowTemplateDesc FileLookup =
            new("FileLookup", "File Lookup", "Uses an Excel or Delimited file to look up values coming from a source.");
        public FlowTemplateDesc FileSystem =
            new("FileSystem", "File System Items Source", "Provides metadata information about files found in a particular folder.", "https://help.vendor.example/hc/en-us/articles/360020559953-File-System-Entries-Source");
        /// <summary>
        /// The field HTMLTableTransformation builds the entry named HTMLBuilder. It is separate
        /// from HtmlSerializer and from Table, whose label is Html Table.
        /// </summary>
        public FlowTemplateDesc HTMLTableTransformation =
            new("HTMLBuilder", "HTML Builder", "Creates an html table from incoming data");
        /// <summary>
        /// FileSystemAction is labelled File System, while the FileSystem field above is labelled
        /// File System Items Source. The short label therefore belongs to the action entry, not to
        /// the field named FileSystem.
        /// </summary>
        public FlowTemplateDesc FileSystemAction =
            new("FileSystemAction", "File System");
        public FlowTemplateDesc BackgroundTask =
            new("BackgroundTask", "Background Task");
        /// <summary>
        /// Filter passes null as the label, and RESTFilterMap further down carries the same
        /// description text under the name FilterMap.
        /// </summary>
        public FlowTemplateDesc Filter =
            new("Filter", null, "Filters the records based on some criteria applied to a specific data field.");
        public FlowTemplateDesc FixedDest =
            new("FixedDest", "Fixed Length File Destination", "Writes data to files containing fixed length records.", "https://help.vendor.example/hc/en-us/articles/360020562253-Fixed-Length-File-Destination");
        public FlowTemplateDesc FixedLengthBuilder =
            new("FixedLengthSerializer", "Fixed Length Serializer", "Converts a fixed-length file into a text string");
        /// <summary>
        /// FixedLengthParser and FixedParser below share the same description text but have
        /// different names, and only FixedLengthParser has a label.
        /// </summary>
        public FlowTemplateDesc FixedLengthParser =
            new("FixedLengthParser", "Fixed Length Parser", "Takes input from a fixed-length text string and parses records into different data types");
        public FlowTemplateDesc FixedLengthSource =
            new("FixedLengthSource", "Fixed Length File Source", "Reads and extracts data from a file containing fixed-length records (with delimiters and without delimiters).", "https://help.vendor.example/hc/en-us/articles/360020559733-Fixed-Length-File-Source");
        public FlowTemplateDesc FixedParser =
            new("FixedParser", null, "Takes input from a fixed-length text string and parses records into different data types");
        /// <summary>
        /// The field Flwor builds a one-argument entry whose name is the all-capital FLWOR.
        /// </summary>
        public FlowTemplateDesc Flwor =
            new("FLWOR");
        public FlowTemplateDesc ForEach =
            new("ForEach");
        public FlowTemplateDesc FtpTask =
            new("FtpTask", "File Transfer");
        public FlowTemplateDesc Function =
            new("Function", null, "Creates derived values by applying different functions to the input values.");
        public FlowTemplateDesc GeneralizedLinearModel =
            new("GeneralizedLinearModel", "Generalized Linear Model (Preview)");
        /// <summary>
        /// The field GetFtpList builds the entry named FtpList, so the Get prefix exists only in
        /// the field name.
        /// </summary>
        public FlowTemplateDesc GetFtpList =
            new("FtpList", "List FTP Directory Contents");
        public FlowTemplateDesc GetOrganizationFileServerDetails =
            new("Get Organization File Server Details");
        public FlowTemplateDesc GetPortalUserDetails =
            new("Get Portal User Details");
        public FlowTemplateDesc GetSubmissionDetails =
            new("Get Submission Details");
        public FlowTemplateDesc HtmlSerializer =
            new("HtmlSerializer", "Html Serializer");
        public FlowTemplateDesc JobManager =
            new("JobManager");
        public FlowTemplateDesc Join =
            new("Join", null, "Joins records from two record sets. Performs Inner, Left, Right and Full Outer joins.", "https://help.vendor.example/hc/en-us/articles/360020558633-Join-Transformation");
        public FlowTemplateDesc KeyMap =
            new("KeyMap");
        /// <summary>
        /// LLMGenerate keeps the all-capital LLM in field, name and label, while AiLlmCall and
        /// AiLlmAction further down use LlmCall and LlmAction casing.
        /// </summary>
        public FlowTemplateDesc LLMGenerate =
            new("LLMGenerate", "LLM Generate");
        public FlowTemplateDesc LinearRegression =
            new("LinearRegression", "Linear Regression (Preview)");
        public FlowTemplateDesc ListLookup =
            new("ListLookup", "List Lookup", "Searches the source dataset for some specified values and returns their corresponding destination values.", "https://help.vendor.example/hc/en-us/articles/360020947233-List-Lookup-Transformation");
        /// <summary>
        /// The field Log builds an entry labelled Record Level Log, while the name string stays
        /// Log.
        /// </summary>
        public FlowTemplateDesc Log =
            new("Log", "Record Level Log", "Captures the status (success, error, warning etc.) of each record in a log file.", "https://help.vendor.example/hc/en-us/articles/360020645013-Using-Record-Level-Log");
        public FlowTemplateDesc ManageSubmissionTransaction =
            new("Manage Submission Transaction");
        /// <summary>
        /// Match and Merge below share the same description text. Match adds a label where Merge
        /// passes null.
        /// </summary>
        public FlowTemplateDesc Match =
            new("Match", "Match and Merge", "Merges data from disparate sources based on some predefined logic and present it in a consolidated form.", "https://help.vendor.example/hc/en-us/articles/360020742833-Merge-Transformation ");
        public FlowTemplateDesc Merge =
            new("Merge", null, "Merges data from disparate sources based on some predefined logic and present it in a consolidated form.", "https://help.vendor.example/hc/en-us/articles/360020742833-Merge-Transformation");
        public FlowTemplateDesc ModelComparison =
            new("ModelComparison", "Model Comparison");
        public FlowTemplateDesc MongoDbDest =
            new("MongoDbDest", "MongoDb Destination");
        public FlowTemplateDesc MongoDbSource =
            new("MongoDbSource", "MongoDb Source");
        public FlowTemplateDesc DynamoDbSource =
            new("DynamoDBSource", "DynamoDB Source");
        /// <summary>
        /// MqDest is named MQDest and labelled Message Queue Destination. The MQDest field below
        /// passes that label text as its only argument, its name. Because field names are
        /// case-sensitive, MqDest and MQDest are two distinct fields holding different descriptors.
        /// </summary>
        public FlowTemplateDesc MqDest =
            new("MQDest", "Message Queue Destination");
        public FlowTemplateDesc MQDest =
            new("Message Queue Destination");
        public FlowTemplateDesc MqSource =
            new("MQSource", "Message Queue Source");
        /// <summary>
        /// The field NameValueParser builds an entry named NVParser and labelled Name/Value Parser,
        /// with the slash part of the label text.
        /// </summary>
        public FlowTemplateDesc NameValueParser =
            new("NVParser", "Name/Value Parser", "Parses a Name/Value string");
        public FlowTemplateDesc Normalize =
            new("Normalize", null, "Enables one-to-many mapping and creates multiple records from a single record.", "https://help.vendor.example/hc/en-us/articles/360021045413-Normalize-Transformation");
        /// <summary>
        /// The field OpenApiClient builds an entry with the generic name Client, while
        /// RestWebService further down holds LegacyAPIClient. A substring search for Client would
        /// match both names.
        /// </summary>
        public FlowTemplateDesc OpenApiClient =
            new("Client", "API Client", "A REST Client Service uses the RESTful API to access and/or modify data using HTTP methods. It can be used as a Source or a Destination on the dataflow. ", "https://help.vendor.example/hc/en-us/articles/115002510366-REST-Client");
        /// <summary>
        /// The name string Or is also used by AiAgentOr near the end, which adds the label Or where
        /// this entry has none. The two share a name but are separate entries.
        /// </summary>
        public FlowTemplateDesc Or =
            new("Or");
        /// <summary>
        /// The field Parameters builds the entry named Variables. The name Parameters itself
        /// belongs to AiParameters further down, so field names and name strings do not line up for
        /// this pair.
        /// </summary>
        public FlowTemplateDesc Parameters =
            new("Variables", "Variables");
        public FlowTemplateDesc ParquetDest =
            new("ParquetDest", "Parquet File Destination", "Writes data to a parquet file.", null);
        public FlowTemplateDesc ParquetSource =
            new("ParquetSource", "Parquet File Source", "Reads and extracts data from a parquet file.", null);
        /// <summary>
        /// Passthru builds TreeXform, labelled Tree Transform, while Passthru2 below builds the
        /// name Passthru with a null label. Both carry the same description and address, so only
        /// name and label set them apart.
        /// </summary>
        public FlowTemplateDesc Passthru =
            new("TreeXform", "Tree Transform", "Organizes datasets for better readability by creating a new dataset based on the elements that were passed to the transformation.", "https://help.vendor.example/hc/en-us/articles/360020828274-Passthru-Transformation");
        public FlowTemplateDesc Passthru2 =
            new("Passthru", null, "Organizes datasets for better readability by creating a new dataset based on the elements that were passed to the transformation.", "https://help.vendor.example/hc/en-us/articles/360020828274-Passthru-Transformation");
        public FlowTemplateDesc PdfFormDest =
            new("PdfFormDest", "Pdf Form Destination");
        public FlowTemplateDesc PdfFormSource =
            new("PdfFormSource", "Pdf Form Source", "Reads data from a PDF document.");
        public FlowTemplateDesc PowerBIDest =
            new("PowerBIDest", "Microsoft Power BI Destination");
        public FlowTemplateDesc PreAnalyticsTesting =
            new("PreAnalyticsTesting", "Pre-Analytics Testing (Preview)");
        public FlowTemplateDesc PredictiveAnalysis =
            new("PredictiveAnalysis", "Predictive Analysis (Preview)");
        /// <summary>
        /// The field Profile builds the entry labelled Data Profile, which is distinct from
        /// FieldProfile above.
        /// </summary>
        public FlowTemplateDesc Profile =
            new("Profile", "Data Profile", "Generates statistics for the values in the fields (from the linked object) selected.", "https://help.vendor.example/hc/en-us/articles/360020650493-Creating-Data-Profiles");
        public FlowTemplateDesc PyScript =
            new("PyScript", "Python Script");
        public FlowTemplateDesc QuickBooksDest =
            new("QBDest", "Quickbooks Destination");
        public FlowTemplateDesc QuickBooksSource =
            new("QBSource", "Quickbooks Source");
        public FlowTemplateDesc RDataflowInput =
            new("RDataflowInput", "Real Time Dataflow Input");
        public FlowTemplateDesc Reconcile =
            new("Reconcile", null, "Identifies and reconciles new, updated, or deleted information entries within the existing data source.", "https://help.vendor.example/hc/en-us/articles/360020352854-Reconcile-Transformation");
        public FlowTemplateDesc Regression =
            new("Regression");
        /// <summary>
        /// The field ReportMining builds the entry named ReportModel and labelled Report Source,
        /// three different strings for one descriptor.
        /// </summary>
        public FlowTemplateDesc ReportMining =
            new("ReportModel", "Report Source");
        /// <summary>
        /// RestErrorHandler and RestErrorOutput drop the Rest prefix in their names, ErrorHandler
        /// and ErrorResponse. Note that the field says Output where the name says Response.
        /// </summary>
        public FlowTemplateDesc RestErrorHandler =
            new("ErrorHandler", "Error Handler");
        public FlowTemplateDesc RestErrorOutput =
            new("ErrorResponse", "Error Response");
        public FlowTemplateDesc RESTFilterMap =
            new("FilterMap", null, "Filters the records based on some criteria applied to a specific data field.");
        /// <summary>
        /// RestInput and RestOutput build the entries named Request and Response, and each uses the
        /// same word for name and label.
        /// </summary>
        public FlowTemplateDesc RestInput =
            new("Request", "Request", "The Request object is used to define the request endpoint resource, input parameters, and message payloads expected from the API user which would then be used in the flow processing.", "https://docs.vendor.example/projects/data-services/en/latest/develop/designing-an-api-flow.html#configuring-the-rest-request-object");
        public FlowTemplateDesc RestOutput =
            new("Response", "Response", "The Response object is used to define the request's response it may include output parameters, and response payloads expected from the API which would is produced from the flow processing.\r\n\t\t  </LongDescription>", "https://docs.vendor.example/projects/data-services/en/latest/develop/designing-an-api-flow.html#configuring-the-rest-response-object");
        /// <summary>
        /// AiToolInput and AiToolOutput repeat the unspaced name as their label. Unlike most Ai
        /// entries further down, they keep the Ai prefix in the name string.
        /// </summary>
        public FlowTemplateDesc AiToolInput =
            new("AiToolInput", "AiToolInput", "The AiToolInput is used to pass parameters to the Ai Tool flow.");
        public FlowTemplateDesc AiToolOutput =
            new("AiToolOutput", "AiToolOutput", "The AiToolOutput is used to return the output from the Ai Tool flow.");
        /// <summary>
        /// RESTSortMap carries the same description text as Sort further down, including the U+202F
        /// narrow no-break spaces written as escapes. Text built with ordinary spaces in those
        /// places will not compare equal.
        /// </summary>
        public FlowTemplateDesc RESTSortMap =
            new("SortMap", null, "Sorts\u202Fthe\u202Fincoming data stream in ascending or descending order.");
        /// <summary>
        /// The field RestWebService builds the entry named LegacyAPIClient and labelled Legacy API
        /// Client, while OpenApiClient above is the entry named Client.
        /// </summary>
        public FlowTemplateDesc RestWebService =
            new("LegacyAPIClient", "Legacy API Client");
        public FlowTemplateDesc Route =
            new("Route", null, "Invokes one or more paths in the dataflow based on some pre-defined rule(s).", "https://help.vendor.example/hc/en-us/articles/360020834814-Route-Transformation");
        public FlowTemplateDesc RScript =
            new("RScript", "R Script (Preview)");
        public FlowTemplateDesc RunBatch =
            new("RunBatch");
        /// <summary>
        /// RunDataflow and RunDataflow2 pass the same name string, RunDataflow, and differ only in
        /// the label, where the first adds (Legacy). Matching by name alone gives both, so only the
        /// label separates them.
        /// </summary>
        public FlowTemplateDesc RunDataflow =
            new("RunDataflow", "Run Dataflow (Legacy)");
        public FlowTemplateDesc RunDataflow2 =
            new("RunDataflow", "Run Dataflow");
        /// <summary>
        /// The label and description are the same string, EDI Acknowledgement, as with SendMail and
        /// SQLFile below. DfRunEdiAck above is a separate entry with a name only.
        /// </summary>
        public FlowTemplateDesc RunEdiAck =
            new("RunEdiAck", "EDI Acknowledgement", "EDI Acknowledgement");
        public FlowTemplateDesc RunExe =
            new("RunExe");
        public FlowTemplateDesc RunTransfer =
            new("RunTransfer");
        /// <summary>
        /// This follows the RunDataflow pair: both fields use the name RunWorkflow, and only the
        /// (Legacy) suffix in the label differs.
        /// </summary>
        public FlowTemplateDesc RunWorkflow =
            new("RunWorkflow", "Run Workflow (Legacy)");
        public FlowTemplateDesc RunWorkflow2 =
            new("RunWorkflow", "Run Workflow");
        public FlowTemplateDesc SapBapiSource =
            new("SAPBapi", "SAP BAPI Source");
        /// <summary>
        /// The field SCD builds the entry named DimLoad and labelled Dimension Loader, and neither
        /// string contains SCD.
        /// </summary>
        public FlowTemplateDesc SCD =
            new("DimLoad", "Dimension Loader");
        public FlowTemplateDesc Schedule =
            new("Schedule");
        public FlowTemplateDesc ScopedTransformationPassthru =
            new("ScopedTransformationPassthru");
        /// <summary>
        /// Label and description are both Send Mail, and DfSendMail above is a separate
        /// single-argument entry.
        /// </summary>
        public FlowTemplateDesc SendMail =
            new("SendMail", "Send Mail", "Send Mail");
        public FlowTemplateDesc SeqGenerator =
            new("SeqGenerator", "Sequence Generator", "Adds sequences of integer values to your dataflow.", "https://help.vendor.example/hc/en-us/articles/360021044293-Sequence-Generator");
        /// <summary>
        /// The shared connection fields drop the Shared prefix in their name strings, so
        /// SharedConnection, for example, becomes DbConnection. SharedRestEndPointConnection is the
        /// exception and uses its full field name as the name string.
        /// </summary>
        public FlowTemplateDesc SharedCloudConnection =
            new("CloudConnection", "Cloud Storage Connection");
        public FlowTemplateDesc SharedEmailConnection =
            new("EmailConnection", "Email Connection");
        public FlowTemplateDesc SharedConnection =
            new("DbConnection", "Database Connection");
        public FlowTemplateDesc SharedVMConnection =
            new("VMConnection", "Cloud VM Connection");
        /// <summary>
        /// SharedRestApiConnection builds the name APIConnection, so the Rest part appears in
        /// neither string.
        /// </summary>
        public FlowTemplateDesc SharedRestApiConnection =
            new("APIConnection", "API Connection");
        public FlowTemplateDesc SharedRestEndPointConnection =
            new("SharedRestEndPointConnection", "REST Endpoint Connection");
        public FlowTemplateDesc SharedMcpConnection =
            new("MCPConnection", "MCP Connection");
        public FlowTemplateDesc SharedSapConnection =
            new("SAPBapiConnection", "SAP BAPI Connection");
        public FlowTemplateDesc SharedNoSqlConnection =
            new("NoSqlConnection", "NoSql Connection");
        /// <summary>
        /// The three SoapService fields pass the single names SOAPDest, SOAPLookup and
        /// SOAPTransformation. WebServiceDest, WebServiceMap and WebServiceTransformation further
        /// down pass those same names with labels, so each name appears in two descriptors, one
        /// labelled and one not.
        /// </summary>
        public FlowTemplateDesc SoapServiceDestination =
            new("SOAPDest");
        public FlowTemplateDesc SoapServiceLookup =
            new("SOAPLookup");
        public FlowTemplateDesc SoapServiceTransformation =
            new("SOAPTransformation");
        public FlowTemplateDesc Sort =
            new("Sort", null, "Sorts\u202Fthe\u202Fincoming data stream in ascending or descending order.", "https://help.vendor.example/hc/en-us/articles/360020849073-Sort-Transformation");
        /// <summary>
        /// Label and description repeat the same text, Run SQL File, and DfSQLFile above is the
        /// separate name-only entry.
        /// </summary>
        public FlowTemplateDesc SQLFile =
            new("SQLFile", "Run SQL File", "Run SQL File");
        public FlowTemplateDesc SQLLookup =
            new("SQLLookup", "SQL Statement Lookup", "Uses a SQL statement to match the incoming values to some columns in the lookup table.", "https://help.vendor.example/hc/en-us/articles/115002480086-Creating-SQL-Statement-Lookup-Maps");
        /// <summary>
        /// SQLLookup2 is a name-only entry with its own name string, not a second descriptor under
        /// the name SQLLookup.
        /// </summary>
        public FlowTemplateDesc SQLLookup2 =
            new("SQLLookup2");
        /// <summary>
        /// The field SQLQueryDestination builds the entry named SQLStatementDestination, while the
        /// source side, SQLQuerySource, keeps Query in its name.
        /// </summary>
        public FlowTemplateDesc SQLQueryDestination =
            new("SQLStatementDestination", "SQL Statement Destination", "Enables you to apply custom INSERT, UPDATE, or DELETE SQL code when writing data to a database destination.", "https://help.vendor.example/hc/en-us/articles/360020356914-SQL-Statement-Destination");
        public FlowTemplateDesc SQLQuerySource =
            new("SQLQuerySource", "SQL Query Source", "Retrieves data from a database using a SQL query or stored procedure.", "https://help.vendor.example/hc/en-us/articles/115002449803-SQL-Query-Source");
        /// <summary>
        /// SQLScript is labelled Run SQL Script, which is distinct from the Run SQL File label of
        /// SQLFile above.
        /// </summary>
        public FlowTemplateDesc SQLScript =
            new("SQLScript", "Run SQL Script");
        public FlowTemplateDesc StagingTable =
            new("StagingTable", "Staging Table", "Staging table.");
        public FlowTemplateDesc Subflow =
            new("Subflow", null, "Calls a\u202Fsubflow\u202Fto run as part of a dataflow.", "https://help.vendor.example/hc/en-us/articles/115002411066-Using-Subflows");
        public FlowTemplateDesc SubflowInput =
            new("SubflowInput", "Subflow Input");
        public FlowTemplateDesc SubflowOutput =
            new("SubflowOutput", "Subflow Output");
        public FlowTemplateDesc SubmissionDest =
            new("SubmissionDest", "Submission Destination");
        /// <summary>
        /// Switch passes Switch as both name and label, plus a description and an address.
        /// AiAgentSwitch near the end passes the same first two strings without description or
        /// address, so the two entries share name and label.
        /// </summary>
        public FlowTemplateDesc Switch =
            new("Switch", "Switch", "Matches source data for the criteria specified, and wherever the criteria is met, it switches the information with the specified output.", "https://help.vendor.example/hc/en-us/articles/360020750513-Switch-Transformation");
        /// <summary>
        /// Table is named Table and labelled Html Table, the same Html prefix as Card's label, Html
        /// Card, above.
        /// </summary>
        public FlowTemplateDesc Table =
            new("Table", "Html Table");
        public FlowTemplateDesc TimeSeriesDiagnostics =
            new("TimeSeriesDiagnostics", "Time Series Diagnostics (Preview)");
        public FlowTemplateDesc TimeSeriesPlots =
            new("TimeSeriesPlots", "Time Series Plots (Preview)");
        public FlowTemplateDesc TimeSeriesSmoothing =
            new("TimeSeriesSmoothing", "Time Series Smoothing (Preview)");
        public FlowTemplateDesc TimeSeriesTransformation =
            new("TimeSeriesTransformation", "Time Series Transformation (Preview)");
        public FlowTemplateDesc TreeJoin =
            new("TreeJoin", "Tree Join", "Enables the creation of complex tree (hierarchical) structures in\u202Fan\u202FXML/JSON format.", "https://help.vendor.example/hc/en-us/articles/360020849354-Tree-Join-Transformation");
        public FlowTemplateDesc Union =
            new("Union", null, "Combines incoming data from two or more incoming streams into a single output.", "https://help.vendor.example/hc/en-us/articles/360020843174-Union-Transformation");
        public FlowTemplateDesc UnivariateTimeSeriesModels =
            new("UnivariateTimeSeriesModels", "Univariate Time Series Models (Preview)");
        public FlowTemplateDesc Unknown =
            new("Unknown");
        /// <summary>
        /// UpdateSubmission has an unspaced name and a label, while UpdateSubmissionStatus below
        /// passes a single spaced name, Update Submission Status.
        /// </summary>
        public FlowTemplateDesc UpdateSubmission =
            new("UpdateSubmission", "Update Submission");
        public FlowTemplateDesc UpdateSubmissionStatus =
            new("Update Submission Status");
        public FlowTemplateDesc UploadFile =
            new("UploadFile");
        public FlowTemplateDesc UploadSubmissionResponse =
            new("Upload Submission Response");
        /// <summary>
        /// The field ValidationRules builds the entry named DataQualityRules and labelled Data
        /// Quality Rules.
        /// </summary>
        public FlowTemplateDesc ValidationRules =
            new("DataQualityRules", "Data Quality Rules", "Applies one or more conditions (data quality rules) to the incoming records. An error/warning status is attached with the records that do not meet the specified conditions.", "https://help.vendor.example/hc/en-us/articles/360020623873-Using-Data-Quality-Rules ");
        /// <summary>
        /// VirtualDatabaseSource passes the same address string as DataModelSource above, while its
        /// name, label and description differ.
        /// </summary>
        public FlowTemplateDesc VirtualDatabaseSource =
            new("VirtualTableQuery", "Virtual Table Query", "Retrieves data from a virtual database.", "https://help.vendor.example/hc/en-us/articles/360026212053-Multi-Table-Query-Source");
        public FlowTemplateDesc VectorDBDestination =
            new("VectorDBDestination", "VectorDB Destination", "Writes data into a Vector Database.");
        /// <summary>
        /// VectorDBDestination2 has its own name and label, each ending in 2, but the same
        /// description as VectorDBDestination.
        /// </summary>
        public FlowTemplateDesc VectorDBDestination2 =
            new("VectorDBDestination2", "VectorDB Destination2", "Writes data into a Vector Database.");
        public FlowTemplateDesc BuildEmbeddings =
            new("BuildEmbeddings", "Build Embeddings", "Builds embeddings for the input data using the specified model.");
        /// <summary>
        /// GenerateEmbeddings and BuildEmbeddings above share the same description word for word,
        /// so only their names and labels differ.
        /// </summary>
        public FlowTemplateDesc GenerateEmbeddings =
            new("GenerateEmbeddings", "Generate Embeddings", "Builds embeddings for the input data using the specified model.");
        public FlowTemplateDesc DocumentExtraction =
            new("DocumentExtraction", "DocumentExtraction", "Extract data from document text using AI models.");
        public FlowTemplateDesc VectorDBLookup =
            new("VectorDBLookup", "VectorDB Lookup", "Reads data from a Vector Database.");
        /// <summary>
        /// WebService, WebServiceInput and WsInput pass a name only, and the last two have
        /// different name strings, WebServiceInput and WSInput.
        /// </summary>
        public FlowTemplateDesc WebService =
            new("WebService");
        public FlowTemplateDesc WebServiceDest =
            new("SOAPDest", "SOAP Destination");
        public FlowTemplateDesc WebServiceInput =
            new("WebServiceInput");
        public FlowTemplateDesc WebServiceMap =
            new("SOAPLookup", "SOAP Lookup");
        /// <summary>
        /// WebServiceSource keeps WebServiceSource as its name and is labelled SOAP Source, while
        /// its Dest, Map and Transformation neighbours take the SOAP names shared with the
        /// SoapService fields.
        /// </summary>
        public FlowTemplateDesc WebServiceSource =
            new("WebServiceSource", "SOAP Source");
        public FlowTemplateDesc WebServiceTransformation =
            new("SOAPTransformation", "SOAP Transformation");
        public FlowTemplateDesc WsInput =
            new("WSInput");
        /// <summary>
        /// The Xml entries name both formats in their name strings, as in XmlJsonSerializer, and
        /// their labels read XML/JSON. Separate JSON-only entries follow near the end as
        /// JsonSource, JsonDestination, JsonParser and JsonSerializer.
        /// </summary>
        public FlowTemplateDesc XmlBuilder =
            new("XmlJsonSerializer", "XML/JSON Serializer", "Converts an XML/JSON dataset into a text string");
        public FlowTemplateDesc XmlDest =
            new("XmlJsonDest", "XML/JSON File Destination", "Writes data to XML/JSON file destinations.", "https://help.vendor.example/hc/en-us/articles/360020562613-XML-File-Destination");
        public FlowTemplateDesc XmlParser =
            new("XmlJsonParser", "XML/JSON Parser", "Takes input from an XML/JSON text string and parses records into different data types");
        public FlowTemplateDesc XmlSource =
            new("XmlJsonSource", "XML/JSON File Source", "Reads data from XML and JSON files. You will have to provide XML/JSON file and the schema file.", "https://help.vendor.example/hc/en-us/articles/360020355414-XML-JSON-File-Source");
        /// <summary>
        /// From here the template entries pass a name and a label with explicit nulls for
        /// description and address, using the four-argument form even though only two values are
        /// given.
        /// </summary>
        public FlowTemplateDesc DataModelOperationsTemplate =
            new("DataModelOperations", "Data Model Operations", null, null);
        public FlowTemplateDesc DatabaseCopyTemplate =
            new("DatabaseCopy", "Database Copy", null, null);
        public FlowTemplateDesc ImportFilesIntoDbTemplate =
            new("ImportFilesIntoDb", "Import Files into Database", null, null);
        public FlowTemplateDesc ExportDbIntoFilesTemplate =
            new("ExportDbIntoFiles", "Export Database to Files", null, null);
        public FlowTemplateDesc ForwardEngineerTemplate =
            new("ForwardEngineer", "Forward Engineer", null, null);
        /// <summary>
        /// The field FileCompression builds the entry named Compression.
        /// </summary>
        public FlowTemplateDesc FileCompression =
            new("Compression", "File Compression", null, null);
        /// <summary>
        /// The field ValidateReferentialIntegrity builds the entry named DataModelValidation and
        /// labelled Validate Data Model, and neither string mentions referential integrity.
        /// </summary>
        public FlowTemplateDesc ValidateReferentialIntegrity =
            new("DataModelValidation", "Validate Data Model", null, null);
        /// <summary>
        /// DatabaseDelete reverses its words in the name string, DeleteDatabase, while the label
        /// keeps the field's order, Database Delete.
        /// </summary>
        public FlowTemplateDesc DatabaseDelete =
            new("DeleteDatabase", "Database Delete", null, null);
        public FlowTemplateDesc DetectPrimaryKeysTemplate =
            new("DetectPrimaryKeys", "Detect Primary Keys", null, null);
        public FlowTemplateDesc DetectForeignKeysTemplate =
            new("DetectForeignKeys", "Detect Foreign Keys", null, null);
        /// <summary>
        /// QueryVectorDatabase shortens Database to Db in its name string, QueryVectorDb, and keeps
        /// the full word in the label.
        /// </summary>
        public FlowTemplateDesc QueryVectorDatabase =
            new("QueryVectorDb", "Query Vector Database", null, null);
        public FlowTemplateDesc AiRoute =
            new("AiRoute", "AI Route", null, null);
        public FlowTemplateDesc BuildString =
            new("BuildString", "Build String", null, null);
        /// <summary>
        /// The label capitalizes RAG while the name keeps Rag.
        /// </summary>
        public FlowTemplateDesc RagGeneration =
            new("RagGeneration", "RAG Generation", null, null);
        public FlowTemplateDesc JsonSource =
            new("JsonSource", "JSON File Source", "Reads data from JSON files. You will have to provide JSON file.", null);
        public FlowTemplateDesc JsonDestination =
            new("JsonDestination", "JSON File Destination", "Writes data to a JSON file. You will have to provide destination file path.", null);
        /// <summary>
        /// JsonParser passes an explicit null address, as the other Json entries do, and its name
        /// matches the field name, unlike JsonBuilder below.
        /// </summary>
        public FlowTemplateDesc JsonParser =
            new("JsonParser", "JSON Parser", "Takes input from an JSON text string and parses records into different data types", null);
        /// <summary>
        /// JsonBuilder builds JsonSerializer, following the Builder-to-Serializer pattern of
        /// DelimitedBuilder.
        /// </summary>
        public FlowTemplateDesc JsonBuilder =
            new("JsonSerializer", "JSON Serializer", "Converts JSON dataset into a text string", null);
        /// <summary>
        /// CapiToDatabaseCopy uses the field name as its name string, and the label spells the same
        /// words with spaces between them.
        /// </summary>
        public FlowTemplateDesc CapiToDatabaseCopy =
            new("CapiToDatabaseCopy", "Capi To Database Copy", "Migrates data from given APIs to the target Database", null);
        /// <summary>
        /// The agent entries from here on mostly use short generic names without the Ai prefix,
        /// such as Switch, And, Or, Start, End and Error. Switch and Or repeat names already used
        /// by the Switch and Or fields above.
        /// </summary>
        public FlowTemplateDesc AiAgentSwitch =
            new("Switch", "Switch");
        public FlowTemplateDesc AiAgentAnd =
            new("And", "And");
        public FlowTemplateDesc AiAgentOr =
            new("Or", "Or");
        /// <summary>
        /// The field AiMultiFieldUserInput builds the entry named StructuredInput and labelled
        /// Structured Input.
        /// </summary>
        public FlowTemplateDesc AiMultiFieldUserInput =
            new("StructuredInput", "Structured Input");
        public FlowTemplateDesc AiLlmCall =
            new("LlmCall", "LLM Call");
        /// <summary>
        /// AiStart and AiEnd are named Start and End, and each uses the same word as its label.
        /// </summary>
        public FlowTemplateDesc AiStart =
            new("Start", "Start");
        public FlowTemplateDesc AiEnd =
            new("End", "End");
        /// <summary>
        /// AiOutput builds AgentOutput, while AiUserOutput below builds OutputMessage, so the word
        /// Output sits at opposite ends of the two names.
        /// </summary>
        public FlowTemplateDesc AiOutput =
            new("AgentOutput", "Agent Output");
        /// <summary>
        /// AiEventTimer is named Timer but labelled Timer Event, so the label adds a word the name
        /// lacks.
        /// </summary>
        public FlowTemplateDesc AiEventTimer =
            new("Timer", "Timer Event");
        /// <summary>
        /// AiUserInputEvent builds the entry named InputMessage, the counterpart of OutputMessage
        /// from AiUserOutput.
        /// </summary>
        public FlowTemplateDesc AiUserInputEvent =
            new("InputMessage", "Input Message");
        public FlowTemplateDesc AiLoop =
            new("Loop", "Loop");
        public FlowTemplateDesc AiUserOutput =
            new("OutputMessage", "Output Message");
        public FlowTemplateDesc AiCondition =
            new("Condition", "Condition");
        public FlowTemplateDesc AiLlmAction =
            new("LlmAction", "LLM Action");
        /// <summary>
        /// AiPythonCode builds the entry named PythonCode, while the earlier PyScript entry is a
        /// separate name with its own label.
        /// </summary>
        public FlowTemplateDesc AiPythonCode =
            new("PythonCode", "Python Code");
        /// <summary>
        /// AiStartEventEmail, AiStartEventFileDrop and AiEventSchedule use the full field name as
        /// the name string, unlike the rest of this group. Their labels are Email Event, File Drop
        /// Event and Event Schedule.
        /// </summary>
        public FlowTemplateDesc AiStartEventEmail =
            new("AiStartEventEmail", "Email Event");
        public FlowTemplateDesc AiStartEventFileDrop =
            new("AiStartEventFileDrop", "File Drop Event");
        public FlowTemplateDesc AiEventSchedule =
            new("AiEventSchedule", "Event Schedule");
        public FlowTemplateDesc AiError =
            new("Error", "Error");
        /// <summary>
        /// AiAgentState builds the entry named Properties and labelled Agent Properties, so neither
        /// string contains State.
        /// </summary>
        public FlowTemplateDesc AiAgentState =
            new("Properties", "Agent Properties");
        /// <summary>
        /// AiContext builds EventContext, labelled Start Event Context.
        /// </summary>
        public FlowTemplateDesc AiContext =
            new("EventContext", "Start Event Context");
        /// <summary>
        /// AiParameters holds the name Parameters, while the Parameters field above holds
        /// Variables.
        /// </summary>
        public FlowTemplateDesc AiParameters =
            new("Parameters", "Parameters");
        /// <summary>
        /// AiAgentCall and AiAgentHandoff drop the Ai prefix to become AgentCall and AgentHandoff,
        /// while AiAgent between them uses AiAgent as both name and label.
        /// </summary>
        public FlowTemplateDesc AiAgentCall =
            new("AgentCall", "Agent Call");
        public FlowTemplateDesc AiAgent =
            new("AiAgent", "AiAgent");
        public FlowTemplateDesc AiAgentHandoff =
            new("AgentHandoff", "Agent Handoff");
        /// <summary>
        /// AiTestCases is the last field, and the class closes right after it with no methods of
        /// its own.
        /// </summary>
        public FlowTemplateDesc AiTestCases =
            new("TestCases", "Test Cases");
    }
}
