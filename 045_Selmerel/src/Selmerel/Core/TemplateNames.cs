/*
 * Defines one static holder of public string constants, where each constant gives a fixed
 * identifier string that other code can reference instead of repeating the literal. There is no
 * state, no method and no required call order: every member is a compile-time `const`, so the C#
 * compiler copies each value into every place that uses it. Changing a value therefore takes
 * effect in another assembly only after that assembly is rebuilt. The constant name and its string
 * value often differ in spelling, casing or wording, and any comparison sees only the value.
 */
namespace Selmerel.Core
{
    /// <summary>
    /// Being `static`, the class cannot be instantiated or inherited, so the constants are reached
    /// only as `TemplateNames.X`. Because they are `const`, they can also appear in `switch` case
    /// labels and attribute arguments, where a `static readonly` field would not compile.
    /// </summary>
    public static class TemplateNames
    {
        /// <summary>
        /// The value is longer than the constant name, so `TemplateNames.HTML` equals the string
        /// "HTMLBuilder" and not "HTML". A match against a plain "HTML" literal would fail.
        /// </summary>
        public const string HTML = "HTMLBuilder";

        public const string ADO = "ADO";

        public const string AS2Task = "AS2Task";

        public const string AddUpdateSubmissionTransaction = "AddUpdateSubmissionTransaction";

        public const string Aggregate = "Aggregate";

        /// <summary>
        /// The value adds a prefix that the name leaves out, so this value never equals the value
        /// of `Aggregate` or `DmAggregate`.
        /// </summary>
        public const string FactAggregate = "DataModelFactAggregate";

        public const string ApplyToAll = "ApplyToAll";

        public const string AvroDest = "AvroDest";

        public const string AvroSource = "AvroSource";

        public const string COBOLSource = "COBOLSource";

        public const string CdcHash = "CdcHash";

        public const string CloudFile = "CloudFile";

        public const string Comment = "Comment";

        public const string ConstantValue = "ConstantValue";

        public const string CassandraSource = "CassandraSource";

        public const string ContextInfo = "ContextInfo";

        public const string InformationVault = "InformationVault";

        public const string CreateSubmission = "CreateSubmission";

        public const string BackgroundTask = "BackgroundTask";

        public const string DBLookup = "DBLookup";

        public const string DataDriven = "DataDriven";

        public const string DataDump = "DataDump";

        public const string DataModelDest = "DataModelDest";

        public const string DataModelSource = "DataModelSource";

        public const string DatabaseDest = "DatabaseDest";
        
        public const string DatabaseSource = "DatabaseSource";

        public const string DbLoaderQuery = "DbLoaderQuery";

        public const string DbLoaderTable = "DbLoaderTable";

        /// <summary>
        /// The value uses different letter casing from the name. An ordinal comparison against
        /// "DbTableCdc" does not match; only a case-insensitive comparison would.
        /// </summary>
        public const string DbTableCdc = "DBTableCDC";

        public const string DbVerify = "DbVerify";

        public const string Decision = "Decision";

        public const string Dedup = "Dedup";

        public const string DelimitedBuilder = "DelimitedBuilder";

        public const string DelimitedDest = "DelimitedDest";

        public const string DelimitedParser = "DelimitedParser";

        public const string DelimitedSource = "DelimitedSource";

        public const string ParquetSource = "ParquetSource";

        public const string ParquetDest = "ParquetDest";

        public const string Denormalize = "Denormalize";

        public const string DfFileSystemAction = "DfFileSystemAction";

        public const string DfFtpTask = "DfFtpTask";

        public const string DfRunEdiAck = "DfRunEdiAck";

        public const string DfRunProgram = "DfRunProgram";

        public const string DfSQLFile = "DfSQLFile";

        public const string DfSendMail = "DfSendMail";

        public const string Diff = "Diff";

        /// <summary>
        /// The value is the numbered form of the `DBLookup` value, so the two constants stay
        /// distinct even though the names `DBLookup` and `DimLookup` do not show that link.
        /// </summary>
        public const string DimLookup = "DBLookup2";

        public const string Distinct = "Distinct";

        public const string DmAggregate = "DmAggregate";

        /// <summary>
        /// The names of this constant and the four that follow use a "Dm" prefix, but their values
        /// use "Dim". For example, `DmDateWeek` yields "DimDateWeek".
        /// </summary>
        public const string DmDate = "DimDate";

        public const string DmDateWeek = "DimDateWeek";

        public const string DmDateMonth = "DimDateMonth";

        public const string DmDateQuarter = "DimDateQuarter";

        public const string DmDateYear = "DimDateYear";

        public const string DmDimension = "DmDimension";

        public const string DmGeneral = "DmGeneral";

        public const string DmTable = "DmTable";

        public const string DmTime = "DmTime";

        public const string DocumentMetadata = "DocumentMetadata";

        public const string DownloadSubmissionFile = "DownloadSubmissionFile";

        public const string DynGpDest = "DynGpDest";

        public const string DynGpLookup = "DynGpLookup";

        public const string DynGpSource = "DynGpSource";

        public const string DynamicsGp = "DynamicsGp";

        public const string RestWebService = "RestWebService";

        public const string RestErrorHandler = "RestErrorHandler";

        public const string RestErrorOutput = "RestErrorOutput";

        public const string RestInput = "RestInput";

        public const string RestOutput = "RestOutput";

        public const string AiToolInput = "AiToolInput";

        public const string AiToolOutput = "AiToolOutput";

        public const string DynamicsGpDest = "DynamicsGpDest";
        
        public const string EdiBuilder = "EdiBuilder";

        /// <summary>
        /// The value is upper-case "EDI" while the name is "Edi". The same holds for `EdiParser`,
        /// `EdiSource` and `EdiSourceFile`, but not for `EdiBuilder` or `EdiDestinationFile`, whose
        /// values keep "Edi".
        /// </summary>
        public const string EdiDest = "EDIDest";

        public const string EdiDestinationFile = "EdiDestinationFile";

        public const string EdiParser = "EDIParser";

        public const string EdiSource = "EDISource";

        public const string EdiSourceFile = "EDISourceFile";

        public const string Email = "Email";

        /// <summary>
        /// A numeric suffix gives this value its own identity. "Email2" and "Email" are different
        /// strings, and so are the other pairs with a "2" suffix below, such as `Merge2`,
        /// `Passthru2` and `SQLLookup2`.
        /// </summary>
        public const string Email2 = "Email2";

        public const string ExcelDest = "ExcelDest";
      
        public const string ExcelSource = "ExcelSource";

        public const string AiTemplateSource = "AiTemplateSource";

        public const string ExcelDestinationReport = "ExcelReport";

        public const string ExcelSourceDataBulk = "ExcelSourceDataBulk";

        public const string ExcelSourceDataModel = "ExcelSourceDataModel";

        public const string DelimitedSourceDataModel = "DelimitedSourceDataModel";

        public const string FixedSourceDataModel = "FixedSourceDataModel";

        public const string Expression = "Expression";

        public const string FactLoad = "FactLoad";

        public const string DvLoad = "DvLoad";

        public const string FieldProfile = "FieldProfile";

        public const string FileDrop = "FileDrop";

        public const string FileLookup = "FileLookup";

        public const string FileSystem = "FileSystem";

        public const string FileSystemAction = "FileSystemAction";

        public const string Filter = "Filter";

        public const string FixedDest = "FixedDest";

        public const string FixedLengthBuilder = "FixedLengthBuilder";

        public const string FixedLengthParser = "FixedLengthParser";

        public const string FixedLengthSource = "FixedLengthSource";

        public const string FixedParser = "FixedParser";

        public const string ForEach = "ForEach";

        public const string FtpTask = "FtpTask";

        public const string Function = "Function";

        /// <summary>
        /// The value drops the "Get" that the name carries, so the string that code compares is
        /// "FtpList".
        /// </summary>
        public const string GetFtpList = "FtpList";

        public const string GetOrganizationFileServerDetails = "GetOrganizationFileServerDetails";

        public const string GetPortalUserDetails = "GetPortalUserDetails";

        public const string GetSubmissionDetails = "GetSubmissionDetails";

        public const string JobManager = "JobManager";

        public const string Join = "Join";

        public const string KeyMap = "KeyMap";

        public const string ListLookup = "ListLookup";

        public const string Log = "Log";

        public const string MQDest = "MQDest";

        public const string Match = "Match";

        public const string Merge = "Merge";

        public const string Merge2 = "Merge2";

        /// <summary>
        /// This constant has the same value as `MQDest` above, so the two are interchangeable: any
        /// comparison matches or misses both at once.
        /// </summary>
        public const string MqDest = "MQDest";

        public const string MqSource = "MQSource";

        /// <summary>
        /// The value is a short form, "NVParser". Code that builds or parses these identifiers must
        /// use the value, not the spelled-out constant name.
        /// </summary>
        public const string NameValueParser = "NVParser";

        public const string Normalize = "Normalize";

        public const string OpenApiClient = "OpenApiClient";

        public const string Or = "Or";

        public const string Parameters = "Parameters";

        public const string Passthru = "Passthru";

        public const string Passthru2 = "Passthru2";

        /// <summary>
        /// The value has a double "t" that the constant name lacks. Only the value takes part in
        /// comparisons.
        /// </summary>
        public const string TextSpliter = "TextSplitter";

        public const string FileReader = "FileReader";

        public const string PdfFormDest = "PdfFormDestination";

        public const string PdfFormSource = "PdfFormSource";

        public const string PowerBIDest = "PowerBIDest";

        public const string Profile = "Profile";

        public const string QuickBooksDest = "QuickBooksDest";

        public const string QuickBooksSource = "QuickBooksSource";

        public const string RDataflowInput = "RDataflowInput";

        public const string Reconcile = "Reconcile";

        public const string Regression = "Regression";

        public const string ReportMining = "ReportMining";

        /// <summary>
        /// This value differs from the `DataPrep` value only in the case of one letter. An ordinal
        /// comparison keeps the two apart, but an ordinal-ignore-case comparison or a
        /// case-insensitive dictionary would treat them as one key.
        /// </summary>
        public const string Dataprep = "Dataprep";

        public const string Analytics = "Analytics";

        public const string WebServiceSource = "WebServiceSource";

        public const string WebServiceInput = "WebServiceInput";

        public const string StagingTable = "StagingTable";

        public const string VirtualDatabaseSource = "VirtualDatabaseSource";

        public const string SQLQuerySource = "SQLQuerySource";

        public const string LinearRegression = "LinearRegression";

        public const string ModelComparison = "ModelComparison";

        public const string DecisionTree = "DecisionTree";

        public const string AutoML = "AutoML";

        public const string GeneralizedLinearModel = "GeneralizedLinearModel";

        public const string LLMFinetune = "LLMFinetune";

        public const string LLMFinetuneOpenAi = "LLMFinetuneOpenAi";

        public const string LLMGenerate = "LLMGenerate";

        public const string PredictiveAnalysis = "PredictiveAnalysis";

        public const string PreAnalyticsTesting = "PreAnalyticsTesting";

        public const string ScatterPlot = "ScatterPlot";

        /// <summary>
        /// This value and the next two contain spaces, unlike most values here. Splitting on
        /// whitespace or using them where spaces are not allowed would break them into pieces, and
        /// `TimeSeriesTransformation` below has no spaces.
        /// </summary>
        public const string TimeSeriesSmoothing = "Time Series Smoothing";

        public const string TimeSeriesDiagnostics = "Time Series Diagnostics";

        public const string UnivariateTimeSeriesModels = "Univariate Time Series Models";

        public const string TimeSeriesTransformation = "TimeSeriesTransformation";

        public const string RScript = "RScript";

        public const string PyScript = "PyScript";

        public const string BasicPlots = "BasicPlots";

        public const string DistributionPlots = "DistributionPlots";

        public const string Histogram = "Histogram";

        /// <summary>
        /// The constant names here are plural, but the values are singular. For example,
        /// `PieCharts` yields "PieChart".
        /// </summary>
        public const string BarCharts = "BarChart";

        public const string LineCharts = "LineChart";

        public const string PieCharts = "PieChart";

        public const string TimeSeriesPlots = "TimeSeriesPlots";

        public const string CorrelationAnalysis = "CorrelationAnalysis";

        public const string ContingencyTable = "ContingencyTable";

        public const string ContingencyTableView = "ContingencyTableView";

        /// <summary>
        /// The name says "Query" and the value says "Statement", so "SQLQueryDestination" never
        /// matches this constant.
        /// </summary>
        public const string SQLQueryDestination = "SQLStatementDestination";

        public const string SCD = "SCD";

        public const string RunTransfer = "RunTransfer";

        public const string Route = "Route";

        public const string RunBatch = "RunBatch";

        public const string RunDataflow = "RunDataflow";

        public const string RunDataflow2 = "RunDataflow2";

        public const string AiRunDataflow = "AiRunDataflow";

        public const string AiRunWorkflow = "AiRunWorkflow";

        public const string RunEdiAck = "RunEdiAck";

        public const string RunExe = "RunExe";

        public const string RunSSISPackage = "RunSSISPackage";

        public const string RunWorkflow = "RunWorkflow";

        public const string RunWorkflow2 = "RunWorkflow2";

        public const string SQLFile = "SQLFile";

        public const string SQLLookup = "SQLLookup";

        public const string SQLLookup2 = "SQLLookup2";

        public const string SQLScript = "SQLScript";

        /// <summary>
        /// The name ends in "Source" while the value ends in "Read", giving "SapBapiRead".
        /// </summary>
        public const string SapBapiSource = "SapBapiRead";

        public const string Schedule = "Schedule";

        public const string ScopedTransformationPassthru = "ScopedTransformationPassthru";

        public const string SendMail = "SendMail";

        public const string UploadFile = "UploadFile";

        public const string UpdateSubmission = "UpdateSubmission";

        public const string UploadSubmissionResponse = "UploadSubmissionResponse";

        /// <summary>
        /// This value contains a space and an upper-case prefix, "ATL Command", and so does not
        /// match the PascalCase form of the name.
        /// </summary>
        public const string AtlCommand = "ATL Command";

        /// <summary>
        /// This value differs only in case from the `Dataprep` value declared earlier. Each
        /// constant still returns its own exact string.
        /// </summary>
        public const string DataPrep = "DataPrep";

        public const string SubmissionDest = "SubmissionDest";

        public const string WebServiceMap = "WebServiceMap";

        public const string WebServiceTransformation = "WebServiceTransformation";

        public const string ApiWorkflowActionWrapper = "ApiWorkflowActionWrapper";

        public const string SeqGenerator = "SeqGenerator";

        public const string SharedConnection = "SharedConnection";

        public const string SharedRestApiConnection = "SharedRestApiConnection";

        public const string SharedMcpConnection = "SharedMcpConnection";

        public const string SharedEmailConnection = "SharedEmailConnection";

        /// <summary>
        /// In the value, "Shared" comes first, giving "SharedErpConnection". The next constant
        /// follows the same pattern with "SharedNoSqlConnection", while the other shared-connection
        /// constants already start with "Shared" in both name and value.
        /// </summary>
        public const string ErpSharedConnection = "SharedErpConnection";

        public const string NoSqlSharedConnection = "SharedNoSqlConnection";

        public const string SharedRestEndPointConnection = "SharedRestEndPointConnection";

        public const string SharedWebConnection = "SharedWebConnection";

        public const string SharedVMConnection = "SharedVMConnection";

        public const string Sort = "Sort";

        public const string Subflow = "Subflow";

        public const string SubflowInput = "SubflowInput";

        public const string SubflowOutput = "SubflowOutput";

        public const string Switch = "Switch";
   
        public const string TreeJoin = "TreeJoin";

        public const string TreeNodeQuery = "TreeNodeQuery";

        public const string Union = "Union";

        /// <summary>
        /// This is an ordinary value like the others. Nothing in this class gives it special
        /// meaning or maps other strings onto it.
        /// </summary>
        public const string Unknown = "Unknown";

        public const string BuildEmbeddings = "BuildEmbeddings";

        public const string VectorDBLookup = "VectorDBLookup";

        /// <summary>
        /// The value "DataQualityRule" has no wording in common with the constant name.
        /// </summary>
        public const string ValidationRules = "DataQualityRule";

        public const string VmdlEntityCache = "VmdlEntityCache";

        public const string WebService = "WebService";

        public const string WebServiceDest = "WebServiceDest";

        public const string WsInput = "WSInput";

        public const string XmlBuilder = "XmlBuilder";

        public const string XmlDest = "XmlDest";

        public const string XmlParser = "XmlParser";

        public const string XmlSource = "XmlSource";

        public const string JsonSource = "JsonSource";

        public const string JsonDestination = "JsonDestination";

        public const string JsonParser = "JsonParser";

        public const string JsonBuilder = "JsonBuilder";

        public const string Card = "Card";

        public const string Table = "Table";

        /// <summary>
        /// The extra spaces before `=` do not affect the value. The name carries a "Command" prefix
        /// that the value "EditRestClient" leaves out.
        /// </summary>
        public const string CommandEditRestClient        = "EditRestClient";

        public const string ApplyQueryParams = "ApplyQueryParams";

        public const string DownloadPathGenerator = "DownloadPathGenerator";

        public const string DynamoDbSource = "DynamoDbSource";

        public const string MongoDbSource = "MongoDbSource";

        public const string MongoDbDest = "MongoDbDest";

        public const string Placeholder = "Placeholder";

        public const string AiLookup = "AiLookup";

        public const string TextConverter = "TextConverter";

        public const string WebCrawler = "WebCrawler";

        public const string DatabaseCopy = "DatabaseCopy";

        public const string ImportFilesIntoDb = "ImportFilesIntoDb";

        public const string ExportDbIntoFiles = "ExportDbIntoFiles";

        public const string ForwardEngineer = "ForwardEngineer";

        public const string DataModelOperations = "DataModelOperations";

        /// <summary>
        /// The name is used as it stands. Its value is "DataModelValidation", which shares no
        /// spelling with the name beyond the idea of validation.
        /// </summary>
        public const string ReferentialIntrgrityValidation = "DataModelValidation";

        public const string DatabaseDelete = "DatabaseDelete";

        public const string DetectPrimaryKeys = "DetectPrimaryKeys";

        public const string DetectForeignKeys = "DetectForeignKeys";

        /// <summary>
        /// The value is just "Compression", without the "File" prefix of the name.
        /// </summary>
        public const string FileCompression = "Compression";

        public const string RetrieveVectors = "RetrieveVectors";

        public const string AiRoute = "AiRoute";

        public const string AiAgent = "AiAgent";

        public const string AiAgentCall = "AiAgentCall";

        public const string AiAgentHandoff = "AiAgentHandoff";

        public const string AiAgentSwitch = "AiAgentSwitch";

        public const string AiAgentAnd = "AiAgentAnd";

        public const string AiAgentOr = "AiAgentOr";

        public const string AiPythonCode = "AiPythonCode";

        public const string AiCondition = "AiCondition";

        public const string AiStart = "AiStart";

        public const string AiEnd = "AiEnd";

        public const string AiTimerEvent = "AiTimerEvent";

        public const string AiLlmCall = "AiLlmCall";

        public const string AiOutput = "AiOutput";
        
        /// <summary>
        /// The value drops the "Event" suffix that the name has, unlike `AiTimerEvent`,
        /// `AiEmailEvent` and the other event constants, whose values keep it.
        /// </summary>
        public const string AiUserInputEvent = "AiUserInput";

        public const string AiMultiFieldInput = "AiMultiFieldInput";

        public const string AiLoop = "AiLoop";

        public const string AiUserOutput = "AiUserOutput";

        public const string AiContext = "AiContext";

        public const string AiParameters = "AiParameters";

        public const string AiAgentState = "AiAgentState";

        public const string AiEmailEvent = "AiEmailEvent";

        public const string AiFileDropEvent = "AiFileDropEvent";

        public const string AiScheduleEvent = "AiScheduleEvent";

        /// <summary>
        /// This value is the same string as `AiTestCases` on the next constant, so these two
        /// constants cannot be told apart by value. Code that branches on the value treats both
        /// alike.
        /// </summary>
        public const string AiTestUserInputEvent = "TestCases";

        public const string AiTestCases = "TestCases";

        public const string AiError = "AiError";

        public const string BuildString = "BuildString";

        /// <summary>
        /// The value is the short string "LLM" and does not include "Settings".
        /// </summary>
        public const string LLMSettings = "LLM";

        public const string QueryVectorDb = "QueryVectorDb";

        public const string SharedLLMConnection = "SharedLLMConnection";

        public const string SmartDocumentSource = "SmartDocumentSource";

        /// <summary>
        /// Like every member here, this is a compile-time constant. Assemblies that use it keep the
        /// copied string until they are recompiled, so renaming the value in place changes nothing
        /// in already-built callers.
        /// </summary>
        public const string CapiToDatabaseCopy = "CapiToDatabaseCopy";
    }
}
