/*
 * Defines a flat set of fixed text and character values that other code shares as keys and labels:
 * parameter and node names, input and output channel names, file and script names, report
 * captions, statistic names and option words. Almost every member is a compile-time const, so its
 * text is copied into each calling assembly when that assembly is built, and a change here reaches
 * callers only after they are rebuilt. Two members are static readonly and take their text from
 * the localized string resources instead. The class has no methods and holds no state beyond these
 * values, so no call order applies.
 */
namespace Selmerel.Transfer
{
    /// <summary>
    /// Several values here are reachable under more than one name, for example "Parameters" through
    /// ParameterNodeName and Parameters, "Dataset" through Analysis and Set, and "R-Squared"
    /// through RSquared, R_Squared and RSquared1. A string-keyed lookup finds the same entry
    /// through either name. A switch can list each text only once as a case label, because
    /// duplicate constant case labels do not compile.
    /// </summary>
    public class ParameterConstants
    {
        /// <summary>
        /// Unlike most keys further down, this value and a few neighbours (Api Url, Client ID, File
        /// Passphrase) contain spaces. Any exact-text match against them must include the spaces
        /// and the capitals as written.
        /// </summary>
        public const string AuthenticationFilePath = "Authentication File Path";
        /// <summary>
        /// Both this and ReplaceParamChar hold '$', which is also the first character of keys such
        /// as Counters, InputCount, Session, WhereClause and Config. A check on the leading
        /// character alone therefore cannot tell one of those keys from text that merely starts
        /// with the marker.
        /// </summary>
        public const char DocumentFunctionPrefix = '$';
        /// <summary>
        /// Holds the same character as DocumentFunctionPrefix. Changing only one of the two makes
        /// the markers differ, and any code that uses one to build text and the other to find that
        /// text would then stop matching.
        /// </summary>
        public const char ReplaceParamChar = '$';
        public const string AccessToken = "AccessToken";
        public const string ActualPositive = "Actual Positive";
        public const string ActualNegative = "Actual Negative";
        public const string AdmServer = "AdmServer";
        public const string ApiUrl = "Api Url";


        public const string AttachmentsFolderPath = "AttachmentsFolderPath";
        public const string AuthenticationMethod = "AuthenticationMethod";
        public const string BaseUrl = "BaseUrl";
        public const string CDCAuditFieldFile = "CDCAuditFieldFile";
        public const string CDCHashFile = "CDCHashFile";
        public const string CdcAuditFieldDirectory = "CdcAuditFieldDirectory";
        /// <summary>
        /// A file name with its extension, not a key. The underscore in the member name stands for
        /// the dot in the value.
        /// </summary>
        public const string LorlaviaServer_lic = "LorlaviaServer.lic";
        public const string ClientID = "Client ID";
        public const string CobolCopybook = "CobolCopybook";
        public const string CommandLineProcessor = "CommandLineProcessor";
        public const string Connection = "Connection";
        public const string ConsumerKey = "ConsumerKey";
        public const string CollectionName = "CollectionName";
        public const string ConsumerSecret = "ConsumerSecret";
        /// <summary>
        /// Starts with '#' rather than '$', so logic that keys off a leading ReplaceParamChar does
        /// not treat this value as one of the '$' keys.
        /// </summary>
        public const string CopyToClipboard = "#UI_CopyToClipboard";
        /// <summary>
        /// Like DollarErrorCount, InnerXml, InputCount, ModifiedElements, ProcessedCount,
        /// ReconcileResult, Session, WarningCount, WhereClause and Config, this value starts with
        /// the same '$' that ReplaceParamChar holds.
        /// </summary>
        public const string Counters = "$Counters";
        public const string CurVal = "CurVal";
        public const string Data = "Data";
        public const string DataModel = "DataModel";
        public const string DataModelFile = "DataModelFile";
        public const string DataPathsNode = "DataPaths";
        public const string Database = "Database";
        public const string DatabaseInfo = "DatabaseInfo";
        public const string DbConnectInfo = "DbConnectInfo";
        public const string DefaultSubjectArea = "Main";
        /// <summary>
        /// Has the same text as DbConnectInfo, so a string-keyed read or write through either
        /// member reaches one shared entry rather than two separate ones.
        /// </summary>
        public const string DestDbConnectInfo = "DbConnectInfo";
        public const string Destination = "Destination";
        public const string DestinationDirectory = "DestinationDirectory";
        public const string DestinationFile = "DestinationFile";
        public const string DetachedActions = "Detached Actions";
        public const string Document = "Document";
        /// <summary>
        /// Built from the same word as ErrorCount with the '$' marker in front. For example,
        /// ReplaceParamChar + ErrorCount gives "$ErrorCount", which equals this value.
        /// </summary>
        public const string DollarErrorCount = "$ErrorCount";
        public const string DownloadAttachments = "DownloadAttachments";
        public const string DroppedFilePath = "DroppedFilePath";
        public const string EmailFolder = "EmailFolder";
        public const string ErrorCount = "ErrorCount";
        public const string Errors = "Errors";
        public const string EventListener = "EventListener";
        public const string EventSubscriber = "EventSubscriber";
        public const string Expression = "Expression";
        public const string File = "File";
        public const string FilePath = "FilePath";
        public const string FileServerAllowedOperation = "AllowedOperation";
        /// <summary>
        /// The member name and the value differ: the text is "FileServerId", and that text is what
        /// any comparison sees. Likewise FileServerAllowedOperation holds "AllowedOperation" and
        /// FileServerType holds "ServerType".
        /// </summary>
        public const string FileServerDetailId = "FileServerId";
        public const string FileServerType = "ServerType";
        public const string FilePassphrase = "File Passphrase";
        public const string Filter = "Filter";
        public const string FromFilter = "FromFilter";
        public const string FtpConnectInfo = "FtpConnectInfo";
        public const string CloudConnectInfo = "CloudConnectInfo";
        public const string FunctionMru = "FunctionMru";
        public const string Headers = "Headers";
        public const string BodyType = "BodyType";
        public const string SequenceNum = "SequenceNum";
        public const string SentOn = "SentOn";
        public const string MessageId = "MessageId";
        public const string UniqueId = "UniqueId";
        public const string From = "From";
        public const string To = "To";
        public const string Cc = "Cc";
        public const string Subject = "Subject";
        public const string Body = "Body";
        public const string RequestInfo = "RequestInfo";
        public const string Header = "Header";
        /// <summary>
        /// The inbound channel names join InboundName, an underscore and an operation word. For
        /// example, "Input" + "_" + "Delete" gives "Input_Delete", and the same scheme gives
        /// Input_Error, Input_Insert, Input_Skip, Input_Update and Input_Upsert. The Output_ names
        /// further down follow the same pattern with "Output".
        /// </summary>
        public const string InboundDelete = "Input_Delete";
        public const string InboundError = "Input_Error";
        public const string InboundInsert = "Input_Insert";
        public const string InboundName = "Input";
        public const string Training = "Training";
        public const string Validation = "Validation";
        public const string InboundSkip = "Input_Skip";
        public const string InboundUpdate = "Input_Update";
        public const string InboundUpsert = "Input_Upsert";
        public const string IncludeItemsInSubdirectories = "IncludeItemsInSubdirectories";
        public const string InnerXml = "$InnerXml";
        public const string InputCount = "$InputCount";
        /// <summary>
        /// Holds the same text as Output further down, just as InboundName holds the same text as
        /// Input.
        /// </summary>
        public const string OutboundName = "Output";
        public const string ModelMetrics = "Model_Metrics";
        public const string CorrelationOutput = "Correlation";
        public const string Pvalues = "P-Values";
        public const string T_stats = "T-Stats";
        public const string SumSq = "Sum Squared";
        public const string Statistics = "Statistics";
        public const string StandardErrors = "Standard Errors";
        public const string StandardDeviationCVScore = "Standard Deviation CV Score";
        /// <summary>
        /// Holds "Value", the same text as the Value member further down.
        /// </summary>
        public const string OutputValue = "Value";
        public const string InputValue = "InputValue";
        public const string IsJson = "IsJson";
        public const string Item = "Item";
        public const string JobFilePath = "JobFilePath";
        public const string JobId = "JobId";
        public const string JoinType = "JoinType";
        public const string Key = "Key";
        /// <summary>
        /// Uses the inbound prefix with a number instead of an operation word: Left is "Input_1"
        /// and Right is "Input_2".
        /// </summary>
        public const string Left = "Input_1";
        public const string LocalFile = "LocalFile";
        public const string LookupFile = "LookupFile";
        public const string LoopIndex = "LoopIndex";
        public const string Map = "Map";
        public const string MarkEmailAsRead = "MarkEmailAsRead";
        public const string Master = "Master";
        public const string Messages = "Messages";
        public const string ModifiedElements = "$ModifiedElements";
        public const string MultipleRecordsMatchedOption = "MultipleRecordsMatchedOption";
        public const string Name = "Name";
        public const string Negative = "Negative";
        public const string NewValue = "NewValue";
        public const string NextVal = "NextVal";
        public const string NotRunning = "NotRunning";
        public const string NoSqlConnectInfo = "NoSqlConnectInfo";
        public const string OldValue = "OldValue";
        public const string OrganizationId = "OrganizationId";
        public const string OutboundDelete = "Output_Delete";
        public const string OutboundError = "Output_Error";
        public const string OutboundHttpDelete = "Http_Delete";
        public const string OutboundHttpGet = "Http_Get";
        /// <summary>
        /// This value ends in a lowercase "post", while the Delete, Get and Put values capitalise
        /// their verb. A case-sensitive comparison has to use exactly this spelling, and building
        /// the name from "Http_" plus a capitalised verb would not produce it.
        /// </summary>
        public const string OutboundHttpPost = "Http_post";
        public const string OutboundHttpPut = "Http_Put";
        public const string OutboundInsert = "Output_Insert";
        public const string OutboundSkip = "Output_Skip";
        public const string OutboundUpdate = "Output_Update";
        public const string OutboundUpsert = "Output_Upsert";
        public const string OutputDistinct = "Output_Distinct";
        public const string OutputDuplicate = "Output_Duplicate";
        /// <summary>
        /// Holds the same text as Parameters on the next line.
        /// </summary>
        public const string ParameterNodeName = "Parameters";
        public const string Parameters = "Parameters";
        public const string Parsed = "Parsed";
        public const string Password = "Password";
        public const string PerformFullLoad = "PerformFullLoad";
        public const string PerformCDC = "PerformCDC";
        public const string PivotValue = "PivotValue";
        public const string Port = "Port";
        public const string Positive = "Positive";
        public const string PredictedPositive = "Predicted Positive";
        public const string PredictedNegative = "Predicted Negative";
        public const string ProcessedCount = "$ProcessedCount";
        public const string ProjectMru = "ProjectMru";
        public const string PushdownType = "PushdownType";
        public const string QueryParameters = "QueryParameters";
        public const string RagQuery = "RagQuery";
        public const string RagQueryComponent = "RagQueryComponent";
        public const string ReadUnreadOnly = "ReadUnreadOnly";
        public const string RebuildPersistedCache = "RebuildPersistedCache";
        public const string ReconcileResult = "$ReconcileResult";
        public const string Record = "Record";
        public const string RemoteFile = "RemoteFile";
        public const string ReportExportSetting = "ReportExportSetting";
        /// <summary>
        /// The member name drops the suffix that the value keeps: the text is
        /// "ReportModelFilePath".
        /// </summary>
        public const string ReportModel = "ReportModelFilePath";
        public const string RequireSSL = "RequireSSL";
        public const string Request_Headers = "Request_Headers";
        public const string RestApiConnectInfo = "RestApiConnectInfo";
        public const string RestTestCase = "RestTestCase";
        public const string ResultName = "Result";
        public const string RetryCount = "RetryCount";
        public const string Right = "Input_2";
        public const string SubflowFilePath = "SubflowFilePath";
        public const string Source = "Source";
        public const string Target = "Target";
        public const string PersistedCacheName = "PersistedCacheName";
        public const string STR_Success = "Success";
        public const string STR_ErrorMessage = "ErrorMessage";
        public const string RootNode = "RootNode";
        public const string RunPushdown = "RunPushdown";
        public const string SaveCommand = "DocumentWindowContextCommandSave";
        public const string SaveAndCloseCommand = "DocumentWindowContextCommandSaveAndClose";
        public const string SavedConnections = "DbBrowserSavedConnections";
        public const string ScheduledJobId = "ScheduledJobId";
        public const string SelectColumn = "Select Column";
        /// <summary>
        /// A dotted value rather than a single word, like the Dataflow value after it and the
        /// DataModel value further down. The dots are part of the text compared.
        /// </summary>
        public const string Selmerel_Workflow = "Selmerel.Workflow";
        public const string Selmerel_Dataflow = "Selmerel.Dataflow";
        public const string Schema = "Schema";
        public const string SchemaFile = "SchemaFile";
        public const string SequenceName = "Sequence Name";
        public const string Server = "Server";
        public const string ServerHealthInfo = "ServerHealthInfo";
        public const string ServerName = "ServerName";
        public const string Session = "$Session";
        public const string SheetName = "SheetName";
        public const string SourceDirectory = "SourceDirectory";
        public const string SourceFile = "SourceFile";
        public const string SourceFileIterator = "SourceFileIterator";
        public const string StartupDirectory = "StartupDirectory";
        public const string Stream = "Stream";
        public const string SubjectFilter = "SubjectFilter";
        public const string SubmissionId = "SubmissionId";
        public const string TableInfo = "TableInfo";
        public const string TableName = "TableName";
        public const string Text = "Text";
        public const string Label = "Label";
        public const string TextToParse = "TextToParse";
        public const string Timeout = "Timeout";
        public const string TraceLevel = "TraceLevel";
        public const string TradePartnerProfile = "TradePartnerProfile";
        public const string Transaction = "Transaction";
        public const string TruncateTable = "TruncateTable";
        public const string TruncateCollection = "TruncateCollection";
        public const string Url = "Url";
        public const string UrlParameters = "UrlParameters";
        public const string UseTrustedAuthentication = "UseTrustedAuthentication";
        public const string User = "User";
        public const string System = "System";
        public const string Assistant = "Assistant";
        public const string UserId = "UserId";
        public const string UserName = "UserName";
        public const string WarningCount = "$WarningCount";
        /// <summary>
        /// The member name and the value differ: the text is "EmailConnectInfo", and no member in
        /// this class holds "WebConnectInfo".
        /// </summary>
        public const string WebConnectInfo = "EmailConnectInfo";
        public const string AS2ConnectInfo = "AS2ConnectInfo";
        public const string Workflow = "Workflow";
        public const string Worksheet = "Worksheet";
        public const string XsdFilePath = "XsdFilePath";
        public const string localhost = "localhost";
        public const string PrimaryServerName = "PrimaryServerName";
        public const string ReplicaServer = "ReplicaServer";
        /// <summary>
        /// The value is "UseTls", without the r that appears in the member name.
        /// </summary>
        public const string UserTls = "UseTls";
        public const string IsReplicaEnabled = "IsReplicaEnabled";
        public const string Selmerel_DataModel = "Selmerel.DataModel";
        public const string QueryParams = "QueryParams";
        public const string WhereClause = "$WhereClause";
        public const string PivotandKeys = "PivotAndKeys";
        /// <summary>
        /// These script names carry their .py extension, so code that joins one to a folder
        /// supplies only the directory part.
        /// </summary>
        public const string PythonTableFile = "PdfTableExtraction.py";
        public const string PythonNameEntityFile = "PdfEntityPairExtraction.py";
        public const string PythonTesseractFile = "TesseractOCR.py";
        public const string PythonTesseractMacFile = "TesseractOCR_Mac.py";
        public const string PythonAiExtractorFile= "AutoExtract.py";
        public const string SpeechToTextConverterFile = "SpeechToTextConverter.py";
        public const string DefaultOutboundName = "Default";
        public const string Api = "Api";
        public const string Dep = "Dep";
        /// <summary>
        /// Despite the FilePath suffix in some member names, these values are bare names with no
        /// folder and no extension. The Test variants append "Test" to the base text, for example
        /// "ScatterPlotPoints" + "Test" gives "ScatterPlotPointsTest".
        /// </summary>
        public const string ScatterFilePath = "ScatterPlotPoints";
        public const string BestFitFilePath = "BestFitPoints";
        public const string ScatterFilePathTest = "ScatterPlotPointsTest";
        public const string BestFitFilePathTest = "BestFitPointsTest";
        public const string ANOVAResidualFilePath = "ANOVAResidualFilePath";
        public const string ANOVAResidualErrorFilePath = "ANOVAResidualErrorFilePath"; 
        /// <summary>
        /// This is static readonly rather than const because its text comes from the localized
        /// resources, which is not a compile-time constant. The resource value is read once, when
        /// the class's static fields are initialized, and is not re-read later. Unlike the const
        /// members, it cannot appear in a switch case label, an attribute argument or a default
        /// parameter value.
        /// </summary>
        public static readonly string DefaultClusterName = Selmerel.Localization.Localizable.Strings.Unknown;
        public const string Coefficients = "Coefficients";
        public const string TrainMetrics = "TrainMetrics";
        public const string Metrics = "Metrics";
        public const string TrainData = "Train Data";
        public const string TestData = "Test Data";
        public const string LR_XLabel = "Actual Values";
        public const string GLM_YLabel_Binomial = "Predicted Labels";  // Defines the name of the y-axis in case of binomial family
        public const string GLM_XLabel_Binomial = "Actual Labels"; // Defines the name of the x-axis in case of binomial family
        public const string LR_YLabel = "Fitted Values";
        public const string LR_Title = "Linear Regression";
        public const string PA_Testing_Title = "Pre-Analytics Testing";
        public const string FittedValues = "Fitted Values";
        public const string ResidualValues = "Residual Values";
        public const string GLM_Title = "Generalized Linear Model";
        public const string DT_Title = "Decision Tree";
        public const string ResidualAnalysis = "Residual Analysis";
        public const string ANOVA = "ANOVA";
        public const string RestFilter = "RestFilter";
        public const string Group = "Group";
        public const string RestResponseActionPrefix = "RESP";
        public const string MC_Title = "Model Comparison";
        public const string Plot = "Plot";
        public const string Table = "Table";
        public const string NameValue = "NameValue";
        /// <summary>
        /// Ends with an underscore, so text appended to it forms a longer key. For example,
        /// "DownloadPath_" + "1" gives "DownloadPath_1".
        /// </summary>
        public const string DownloadPath = "DownloadPath_";
        public const string CpFileInfo = "CpFileInfo";
        public const string Client = "Client";
        public const string SystemNumber = "SystemNumber";
        public const string SystemID = "SystemID";
        public const string DestinationName = "DestinationName";
        public const string ID = "ID";
        public const string Frequency = "Frequency";
        public const string Embeddings = "Embeddings";
        public const string SimilarityScore = "SimilarityScore";
        public const string SearchBasedOn = "SearchBasedOn";
        public const string Ranking = "Ranking";
        /// <summary>
        /// These are strings, not numbers, so comparing them with an int or double needs a
        /// conversion first. Zero holds the same text as _0 further down, and One holds the same
        /// text as Row_Wise.
        /// </summary>
        public const string Zero = "0";
        public const string One = "1";
        public const string LorlaviaOutput = "LorlaviaOutput";
        public const string NumberOfCoefficients = "Number_Of_Coefficients";
        /// <summary>
        /// Shares its text with R_Squared and RSquared1 further down, while R2 on the next line
        /// holds the caret form "R^2" as separate text.
        /// </summary>
        public const string RSquared = "R-Squared";
        public const string R2 = "R^2";
        /// <summary>
        /// Holds "Dataset", the same text as Set further down.
        /// </summary>
        public const string Analysis = "Dataset";
        public const string Observations = "Observations";
        public const string AdjRSquared = "Adj_R_Squared";
        public const string AdjustedR2 = "Adjusted R^2";
        public const string F_Statistic = "F-Statistic";
        public const string Numdf = "Num_df";
        public const string Dendf = "Den_df";
        public const string Df = "Df"; //  Degree of freedom
        public const string P_Value = "P-Value";
        public const string Nobs = "Nobs";
        public const string Model = "Model";
        public const string NoOfModel = "Models";
        public const string ModelPipeline = "Model Pipeline";
        public const string PipelineName = "Pipeline Name";
        public const string SearchOption = "Search Option";
        public const string Model_Estimates = "Model_Estimates";
        /// <summary>
        /// Holds the same text as RDS_Model_Path further down, so both names address one key.
        /// </summary>
        public const string Model_Path = "Model_Path";
        public const string Estimator = "Estimators";
        public const string Std_Error = "Std_Error";
        public const string T_Statistic = "T_Statistic";
        public const string MinLambda = "Minimum_Lambda";
        public const string df = "df";
        /// <summary>
        /// Holds the same text as Mean_Squared_Error further down. MSE1 on the next line holds the
        /// short form as different text.
        /// </summary>
        public const string MSE = "Mean_Squared_Error"; //(Mean squared error)
        public const string MSE1 = "MSE"; //(Mean squared error)
        public const string MAE = "Mean_Absolute_Error";
        public const string MAE1 = "MAE";
        public const string Step = "Step";
        public const string DevRatio = "Dev_Ratio"; //(Percent deviation explained)
        public const string Sno = "S.no";
        public const string Set = "Dataset";
        public const string TreeImageFile = "TreeImageFile";
        public const string Normality = "Normality_Test";
        public const string ADNormality = "Anderson_Darling_Normality_Test";
        public const string NormalDistributed = "OND";
        public const string Column = "Column";
        public const string X = "X";
        public const string Skew = "Skewness";
        public const string Kurt = "Kurtosis";
        public const string Anderson = "Anderson-Darling Normality Test";
        public const string ADStatistic = "Anderson-Darling Statistic";
        /// <summary>
        /// These members hold whole sentences rather than keys. Their wording is the value itself,
        /// so an exact-text comparison against one stops matching if even a word or a space
        /// changes.
        /// </summary>
        public const string AndersonTestNullHypothesis = "Null Hypothesis: Data is not different from normal distribution";
        public const string A = "AD Statistic"; 
        public const string P = "P Value";
        public const string FollowsNormalDistribution = "Follows Normal Distribution";
        public const string BP = "Studentized Breusch Pagan Test for Heteroscedasticity";
        public const string BPTestNullHypothesis = "Null Hypothesis: The variance is constant";
        public const string BP_value = "Breusch Pagan Value";
        public const string Freedom = "Degrees of Freedom";
        public const string BP_Test = "Breusch Pagan Test";
        public const string Heteroscedasticity = "Heteroscedasticity";
        public const string MulticollinearityDetection = "Multicollinearity Detection";
        public const string OutliersDetection = "Outlier Detection";
        public const string NormalityDetection = "Normality Detection";
        public const string VIF_test = "Variance Inflation Factor Test"; // Defines the type of test
        public const string VIF = "Variance Inflation Factor";
        /// <summary>
        /// By the rule this text states, a VIF of 12 is above 10 and is read as significant
        /// multicollinearity, while a VIF of 8 is not.
        /// </summary>
        public const string VIFTestInfo = "VIF > 10 concludes significant multicollinearity among the independent variables";
        public const string VIF_value = "VIF";
        public const string Outlier = "Outlier Detection by Random Forest";
        public const string Outlier_Test = "Outlier Detection"; // defines the type of test
        /// <summary>
        /// By the formula this text states, an observed value of 15 with a predicted value of 10
        /// and an rmse of 2 scores (15 - 10) / 2 = 2.5. That counts as an outlier at a threshold of
        /// 2, but not at a threshold of 3.
        /// </summary>
        public const string OutlierTestInfo = "Outlier score defined as (observed - predicted)/rmse > threshold count as outlier";
        public const string Row = "Row";
        public const string Col = "Col";
        public const string Observed = "Observed";
        public const string Predicted = "Predicted";
        /// <summary>
        /// Holds the same text as RootMeanSquaredError further down.
        /// </summary>
        public const string RMSE = "RMSE";
        public const string Score = "Score";
        public const string Threshold = "Threshold";
        public const string Replacement = "Replacement";
        public const string Column_Names = "Column Names";
        public const string Coefficient_values = "Coefficient Values";
        public const string fit = "fit";
        public const string lwr = "Lower_Bound";
        public const string upr = "Upper_Bound";
        public const string Predicted_Probabilities = "Predicted_Probability";
        public const string PredictedProbabilities = "Predicted Probabilities";
        public const string Predicted_Y = "Predicted_Y";
        public const string TimeSeriesSmoothingRScript = "TimeSeriesSmoothing.R";
        public const string TimeSeriesSmoothingRArguments = "TimeSeriesRArguments";
        public const string TimeSeriesSmoothingGraphFilePath = "GraphOutput";
        public const string TimeSeriesSmoothingGraphLabel = "Time Series Smoothing";
        public const string Time = "Time";
        public const string TimeSpan = "Time Period";
        public const string Index = "Index";
        public const string RDS_Model_Path = "Model_Path"; // Defines the output path of the rds predict files ( forecast, backcast (ETS) etc)
        /// <summary>
        /// Text joined after a base name. For example, "Sales" + "_Time" gives "Sales_Time".
        /// </summary>
        public const string _Time = "_Time"; // Defines the suffix of time child nodes
        public const string Point_Forecast = "Point_Forecast";
        public const string Lower_bound_Lo = "Lower_Bound_Lo";
        public const string Lower_bound_Hi = "Lower_Bound_Hi";
        public const string Upper_bound_Lo = "Upper_Bound_Lo";
        public const string Upper_bound_Hi = "Upper_Bound_Hi";
        public const string Moving_Average = "Moving_Average";
        /// <summary>
        /// Several terms appear twice, once in an underscore form and once in a spaced form.
        /// Examples are Fitted_and_Residuals and "Fitted and Residuals", Residual_Df and "Residual
        /// Df", and Cross_Validation and "Cross Validation". The two forms are different strings,
        /// so a lookup must use the form that was stored.
        /// </summary>
        public const string Fitted_and_Residuals = "Fitted_and_Residuals";
        public const string Fitted_and_Residuals2 = "Fitted and Residuals";
        public const string TestTrainAnalysis = "Test/Train Analysis";
        public const string TestTrainAnalysisFile = "TestTrainAnalysis";
        public const string NoOfCoefficients = "NoOfCoefficients";
        public const string y_values = "Y_Value";
        public const string Fitted = "Fitted";
        public const string Actual = "Actual";
        public const string Residuals = "Residuals";
        public const string Fitted_and_Forecast = "Fitted_and_Forecast";
        public const string Diagnostics = "Diagnostics";
        public const string Values = "Values";
        public const string Probabilities = "Probability";
        public const string Loglikelihood = "Loglikelihood";
        public const string Loglikelihood_Value = "LogLik";
        public const string AIC = "AIC";
        public const string BIC = "BIC";
        public const string Sigma = "Sigma";
        public const string Corrected_AIC = "Corrected_AIC";
        public const string Mean_Squared_Error = "Mean_Squared_Error";
        public const string Average_Mean_Squared_Error = "Average_Mean_Squared_Error";
        public const string Value = "Value";
        public const string Field = "Field";
        public const string Field1 = "Field1";
        public const string Field_Names = "Field_Names";
        public const string FieldName = "FieldName";
        public const string Smoothing_Method = "Smoothing_Method";
        public const string Level_Smoothing_Method = "Level_Smoothing_Method";
        public const string Trend_Smoothing_Method = "Trend_Smoothing_Method";
        public const string Damping_Parameter = "Damping_Parameter";
        public const string Seasonal_Smoothing_Method = "Seasonal_Smoothing_Method";
        public const string Initial_Value_Level = "Initial_Value_Level";
        public const string Initial_Value_Trend = "Initial_Value_Trend";
        public const string Advance_Diagnostics = "Advance_Diagnostics";
        public const string CrossValidationFilePath = "Cross_Validation";
        public const string CrossValidation = "Cross Validation";
        public const string ValidationScore = "Validation Score";
        public const string Test_Diagnostics = "Test_Diagnostics";
        /// <summary>
        /// These are short upper-case codes. RootMeanSquaredError and MeanAbsoluteError hold the
        /// same text as RMSE and MAE1 elsewhere in the class.
        /// </summary>
        public const string MeanError = "ME";
        public const string RootMeanSquaredError = "RMSE";
        public const string MeanAbsoluteError = "MAE";
        public const string MeanPercentageError = "MPE";
        public const string MeanAbsolutePercentageError = "MAPE";
        public const string MeanAbsoluteScaledError = "MASE";
        public const string AutocorrelationOfErrors = "ACF1";
        public const string XAxis = "XAxis";
        public const string YAxis = "YAxis";
        public const string X_Axis = "X-Axis";
        public const string Y_Axis = "Y-Axis";
        public const string SizeofCircle = "SizeofCircle";
        public const string Categories = "Categories";
        public const string Size = "Size";
        public const string Category = "Category";
        public const string Subcategories = "Subcategories";
        public const string InnerGraphValues = "Inner_Graph_Values";
        public const string OuterGraphValues = "Outer_Graph_Values";
        public const string Indicators = "Indicators";
        public const string Residual_Standard_Error = "Residual_Standard_Error";
        public const string Dispersion_parameter = "Dispersion_Parameter";
        public const string Residual_Deviance = "Residual_Deviance";
        public const string ResidualDeviance = "Residual Deviance";
        public const string Null_deviance = "Null_Deviance";
        public const string Deviance = "Deviance";
        public const string DevianceAnalysis = "Deviance Analysis";
        public const string Variance = "Variance";
        public const string HighVarianceCV = "High Variance CV";
        public const string Akaike_Information_Criterion = "Akaike_Information_Criterion";
        public const string Number_of_Fisher_Scoring_Iterations = "Number_of_Fisher_Scoring_Iterations";
        public const string PseudoRSq = "Pseudo_R_Squared";
        public const string Test_Name = "Test_Name";
        public const string TestName = "Test Name";
        public const string X_Squared = "X_Squared";
        public const string XSquared = "X-Squared";
        public const string Term = "Term"; // defines the name of columns names of certain report
        public const string Estimates = "Estimates"; // defines the name of columns names of certain report
        public const string Steps = "Steps";
        public const string Z_Statistic = "Z_Statistic";
        public const string Zstats = "Z-Stats";
        public const string Odds_Ratio = "Odds_Ratio";
        public const string OddsRatio = "Odds Ratio";
        public const string Marginal = "Marginal";
        public const string MarginalProbability = "Marginal Probability";
        /// <summary>
        /// File extensions are stored without their leading dot, so a file name needs the dot
        /// added. For example, "model" + "." + Rds gives "model.rds".
        /// </summary>
        public const string Png = "png";
        public const string Csv = "csv";
        public const string Rds = "rds";
        public const string Pkl = "pkl";
        public const string Pipe = "|";
        public const string R = "R";
        public const string Temp = "Temp";
        public const string Html = "html";
        public const string Json = "json";
        public const string Jsonl = "jsonl";
        /// <summary>
        /// R_Null holds the same text as Null further down. NA and NaN are separate strings.
        /// </summary>
        public const string NA = "NA";
        public const string NaN = "NaN";
        public const string R_Null = "NULL";
        public const string R_Auto = "AUTO";
        /// <summary>
        /// The Windows values start with an escaped backslash, so the stored text is \RScript.exe
        /// or \Python.exe. Appended to a folder without a trailing separator, such as C:\R\bin, it
        /// gives C:\R\bin\RScript.exe. The Linux values are bare names with no separator and no
        /// extension.
        /// </summary>
        public const string RDirectoryLinux = "RScript"; // Lin folder location
        public const string RDirectoryWindows = "\\RScript.exe"; // Windows folder location solely for the launch of RScript.exe file if there is none
        public const string PyDirectoryLinux    = "Python"; // Lin folder location
        public const string PyDirectoryWindows  = "\\Python.exe"; // Windows folder location solely for the launch of Python.exe file if there is none
        /// <summary>
        /// Ends with a backslash. Appending a file name such as "model.rds" gives
        /// "RScriptModels\model.rds", with the Windows separator built into the text.
        /// </summary>
        public const string RModelsDir = "RScriptModels\\";
        public const string ExtractHeadersRScript = "ExtractModelHeaders.R";
        public const string OrdinaryLeastSquareRScript = "OrdinaryLeastSquare.R";
        public const string WeightedLeastSquareRScript = "WeightedLinearRegression.R";
        public const string DecisionTreeClassificationPyScript = "DecisionTreeClassifier.py";
        public const string AutoMLPyScript = "AutoML.py";
        public const string DecisionTreeOrdinalTransformerPyScript = "OrdinalTransformer.py";
        public const string Graph = "Graph";
        public const string GraphNode = "Model_Graph";
        public const string Report = "Report";
        public const string AdvanceDiagnostics = "AdvanceDiagnostics";
        public const string AdvanceDiagnostics2 = "Advanced Diagnostics";
        public const string GeneralizedLinearModelRScript = "GeneralizedLinearModel.R";
        public const string GeneralizedLeastSquaresRScript = "GeneralizedLeastSquares.R";
        public const string PenalizedLeastSquaresRScript = "PenalizedRegression.R";
        public const string CorrelationAnalysisRScript = "CorrelationAnalysis.R";
        public const string DataTestingRScript = "PreAnalyticsTesting.R";
        public const string PredictWithCoefficientsRScript = "PredictWithCoefficients.R";
        public const string PredictWithModelRScript = "PredictWithModel.R";
        public const string PredictWithModelPyScript = "PredictDecisionTree.py";
        public const string UnivariateTSFRScript = "UnivariateTSF.R";
        public const string WeightedGLMRScript = "WeightedGLM.R";
        public const string ContingencyTableRScript = "ContingencyTable.R";
        public const string PackageRScript = "Packages.R";
        public const string PackagePyScript   = "Packages.py";
        /// <summary>
        /// These match the text that .NET's bool.ToString() returns ("True" and "False"), so a
        /// converted bool compares equal to them under an ordinal comparison.
        /// </summary>
        public const string True = "True";
        public const string False = "False";
        public const string Auto = "auto";
        public const string Simple = "simple";
        public const string Optimal = "optimal";
        public const string Additive = "additive";
        public const string Multiplicative = "multiplicative";
        public const string SimpleMovingAverage = "SimpleMovingAverage";
        public const string NaiveForecast = "NaiveForecast";
        public const string SingleExponentialSmoothing = "SingleExponentialSmoothing";
        public const string DoubleExponentialSmoothing = "DoubleExponentialSmoothing";
        public const string HoltsWinterSmoothing = "HoltsWinterSmoothing";
        public const string InputQualitativeOutcome = "IQO";
        public const string OutputQualitativeOutcome = "OQO";
        public const string SummQualitativeOutcome = "SQO";
        public const string TestQualitativeOutcome = "TQO";
        /// <summary>
        /// The numbered variants are the base code with a digit appended. For example, "TQO" + "1"
        /// gives "TQO1".
        /// </summary>
        public const string TestQualitativeOutcome1 = "TQO1";
        public const string TestQualitativeOutcome2 = "TQO2";
        public const string TestQualitativeOutcome3 = "TQO3";
        public const string visualizationFilePath = "VIS";
        public const string visualizationFilePath1 = "VISTEST";
        /// <summary>
        /// The member name and the value differ: the text is "Linear".
        /// </summary>
        public const string Tslm = "Linear";
        public const string Arima = "ARIMA";
        public const string AutoArima = "Auto-ARIMA";
        public const string Trend = "Trend";
        public const string Seasonality = "Seasonality";
        public const string TrendAndSeasonality = "TrendAndSeasonality";
        public const string McFadden = "McFadden";
        public const string CoxAndSnell = "CoxAndSnell";
        public const string Nagelkerke = "Nagelkerke";
        /// <summary>
        /// These lowercase link names are spelled as R's glm links are named. That includes the
        /// inverse-square link, whose R name is the literal text "1/mu^2", so it must not be
        /// reworded.
        /// </summary>
        public const string Logit = "logit";
        public const string Probit = "probit";
        public const string Identity = "identity";
        public const string Log = "log";
        public const string Inverse = "inverse";
        public const string InverseSquare = "1/mu^2";
        public const string SquareRoot = "sqrt";
        public const string CLogLog = "cloglog";
        /// <summary>
        /// Holds the same text as InboundName, and Output on the next line holds the same text as
        /// OutboundName.
        /// </summary>
        public const string Input = "Input";
        public const string Output = "Output";
        public const string Summary = "Summary";
        public const string MoreDetails = "More Details";
        public const string TempRDSModelPath = "TempRDSModelPath";
        public const string FittedValuesFilePath = "ValuesFilePath";
        public const string TestStatisticsFilePath = "TestFilePath";
        public const string ConfusionMatrix = "ConfusionMatrix";
        public const string ClassificationReport = "ClassificationReport";
        public const string Classification_Report = "Classification Report";
        public const string DTModelInfoNote = "Note: Precision, Recall and F1 scores are calculated based on weighted averages.";
        public const string PredicationComparisn = "PredicationComparisn";
        public const string inputPredict = "IP"; //FilePath
        public const string InstallationProgress = "InsP";
        public const string outputPredict = "OP"; // FilePath
        public const string CoefficientPredict = "CP";
        public const string CoefficientNames = "CoefficientNames";
        public const string CoefficientValues = "CoefficientValues";
        public const string InputDataTesting = "IDT";
        public const string OutputNormality = "ON";
        public const string AndersonNormalityTest = "ONT";
        public const string OutputBptest = "OBPT";
        public const string OutputVIF = "OVIF";
        public const string OutputOutlier = "OO";
        public const string ResidualsFitted = "RF";
        public const string Transposed = "TI";
        public const string Variables = "Variables";
        /// <summary>
        /// Holds "R", the same text as the R member further up. PyScript further down holds "Py".
        /// </summary>
        public const string Rscript = "R";
        public const string InputCorrelationAnalysis = "ICA";
        public const string InputContingencyTable = "ICT";
        public const string OutputCorrelationAnalysis = "OCA";
        public const string OutputContingencyTable = "OCT";
        public const string OutputContingencyTableForGraph = "OCTFG";
        public const string PValueCorrelationAnalysis = "PVCA";
        public const string StatisticsCorrelationAnalysis = "SCA";
        public const string StdErrorsCorrelationAnalysis = "SECA";
        public const string CorrelationAnalysis = "CorrelationAnalysis";
        public const string Binomial = "binomial";
        public const string Gaussian = "gaussian";
        public const string Poisson = "poisson";
        public const string Gamma = "gamma";
        public const string InverseGaussian = "inverseGaussian";
        public const string Correlation = "Correlation";
        public const string Covariance = "Covariance";
        public const string CorrelationSigValues = "CorrelationSigValues";
        public const string HeterogenousCorrelation = "HeterogenousCorrelation";
        public const string PartialCorrelation = "PartialCorrelation";
        public const string Quasi = "quasi";
        /// <summary>
        /// pearson, spearman and kendall are lowercase, matching the method names that R's cor()
        /// accepts. Changing their case changes the text passed on.
        /// </summary>
        public const string Pearson = "pearson";
        public const string Spearman = "spearman";
        public const string Kendall = "kendall";
        public const string Polychoric = "polychoric";
        public const string Polyserial = "polyserial";
        /// <summary>
        /// These dotted forms are the exact option spellings that R's cor() takes for its use
        /// argument, so they must not be reworded.
        /// </summary>
        public const string All = "all.obs";     //For dealing with NA values
        public const string Listwise = "complete.obs";    //For dealing with NA values
        public const string Pairwise = "pairwise.complete.obs";    //For dealing with NA values
        public const string Mean = "Mean";
        public const string MeanCVScore = "Mean CV Score";
        public const string Median = "Median";
        public const string Interpolate = "Interpolate";
        /// <summary>
        /// Contingency and Contingency0 differ only in the case of the first letter. Under a
        /// case-insensitive comparison they are the same key.
        /// </summary>
        public const string Contingency = "contingency";
        public const string Contingency0 = "Contingency";
        public const string ContingencyFrequency = "contingencyFreq";
        public const string ContingencyPercentage = "contingencyPercent";
        public const string Default = "default";
        public const string Flat = "flat";
        /// <summary>
        /// Holds the same text as R_Null further up.
        /// </summary>
        public const string Null = "NULL";
        public const string ModelInfo = "ModelInfo";
        public const string None = "None";
        /// <summary>
        /// These hold the digits as strings, not numbers. Row_Wise holds the same text as One
        /// further up.
        /// </summary>
        public const string Row_Wise = "1";
        public const string Column_Wise = "2";
        /// <summary>
        /// The value is an English message sentence. Matching a message against it works only when
        /// the message is produced in exactly this wording and language.
        /// </summary>
        public const string Systemfile = "The system cannot find the file specified";
        public const string _100 = "100";
        /// <summary>
        /// Holds the same text as Zero further up.
        /// </summary>
        public const string _0 = "0";
        public const string ScatterR = "ScatterR";
        public const string LineR = "LineR";
        public const string TimeSeriesDiagnosticsRScript = "TimeSeriesDiagnostics.R";
        public const string ShapiroWilk = "Shapiro_Wilk";
        public const string AugmentedDickeyFuller = "Augmented_Dickey_Fuller";
        public const string PhillipsPerron = "Phillips_Perron";
        public const string Portmanteau = "Portmanteau";
        public const string LagrangeMultiplier = "Lagrange_Multiplier";
        public const string DurbinWatson = "Durbin_Watson";
        public const string Chow = "Chow";
        public const string GrangerCausality = "Granger_Causality";
        public const string BreuschGodfrey = "Breusch_Godfrey";
        public const string LagSelection = "Lag_Selection";
        public const string Method = "Method";
        public const string W_Statistic = "W_Statistic";
        public const string ADF_Statistic = "ADF_Statistic";
        public const string LagOrder = "Lag_Order";
        public const string PP_Statistic = "PP_Statistic";
        public const string LagParameter = "Lag_Parameter";
        public const string Q_Statistic = "Q_Statistic";
        public const string LM_Statistic = "LM_Statistic";
        public const string DW_Statistic = "DW_Statistic";
        public const string IsHeteroscedastic = "Is_Heteroscedastic";
        public const string Autocorrelation = "Autocorrelation";
        public const string Alternative = "Alternative";
        public const string Residual_Df = "Residual_Df";
        public const string ResidualDf = "Residual Df";
        public const string Diff_Df = "Diff_Df";
        public const string Wald_Statistic = "Wald_Statistic";
        public const string OptimalLag = "Optimal_Lag";
        public const string Criterion = "Criterion";
        public const string CriterionValue = "Criterion_Value";
        public const string Theil_U_Statistic = "Theil_U_Statistic";
        public const string OutputType = "OutputType";
        public const string PyScript = "Py";
        public const string TimeSeriesPlotsRScript = "TimeSeriesPlots.R";
        public const string MaxError = "MaxError";
        public const string Max_Error = "Max Error";
        public const string ExpVariance = "Exp Variance";
        public const string ExplainedVariance = "ExplainedVariance";
        public const string  MeanAbsoluteErrorDT = "MeanAbsoluteError";
        public const string  RootMeanSquaredErrorDT = "RootMeanSquaredError";
        public const string MeanSquaredError = "MeanSquaredError";
        public const string DependentVariable = "DependentVariable";
        /// <summary>
        /// Holds the same text as RSquared1 on the next line and RSquared further up.
        /// </summary>
        public const string R_Squared = "R-Squared";
        public const string RSquared1 = "R-Squared";
        public const string MeanSq = "Mean Squared";
        public const string Fvalue = "F-Value";
        public const string Accuracy = "Accuracy";
        public const string ModelName = "Model Name";
        public const string Overview = "Overview";
        public const string HammingLoss = "HammingLoss";
        public const string JaccardScore = "JaccardScore";
        public const string MathewsCorrecoef = "MathewsCorrecoef";
        public const string Recall = "Recall";
        public const string Precision = "Precision";
        public const string ErrorRate = "Error Rate";
        public const string ErrorRate2 = "Error-Rate";
        /// <summary>
        /// f1 and F1 differ only in case. A case-insensitive dictionary or comparison treats them
        /// as one key, so storing both would make one overwrite or collide with the other.
        /// </summary>
        public const string f1 = "f1";
        public const string F1 = "F1";
        public const string Support = "Support";
        public const string Labels = "Labels";
        public const string ActualAndPredicted = "Actual and Predicted";
        public const string HtmlText = "HtmlText";
        public const string AutoML = "AutoML";
        public const string ProblemType = "Problem Type";
        public const string NumberOfIndependentVariable = "Number Of Independent Variable";
        public const string NumberOfModelSelected = "Number Of Model Selected";
        public const string NumberOfObservation = "Number Of Observation";
        public const string MedianAE = "MedianAE";
        public const string TruePositiveRate = "True Positive Rate";
        public const string FalsePositiveRate = "False Positive Rate";
        public const string Kappa = "Kappa";
        public const string AUC = "AUC";
        public const string LogLoss = "Log Loss";
        public const string MCC = "MCC";
        public const string TrainingTime = "Training Time";
        public const string SearchingTime = "Searching Time";
        public const string FeatureImportanceFile = "Feature_Importance";
        public const string ROC = "ROC";
		/// <summary>
		/// Another '$'-prefixed key; its first character matches ReplaceParamChar.
		/// </summary>
		public const string Config = "$Config";
		public const string Response = "Response";
        public const string COALESCE = "COALESCE";
        public const string RestRequestContext = "RestRequestContext";
        public const string Match = "Match";
        public const string instruction = "instruction";
        /// <summary>
        /// Differs from Response further up only in case, so the two keys stay distinct only under
        /// a case-sensitive comparison.
        /// </summary>
        public const string response = "response";
        public const string context = "context";
        public const string ChatId = "ChatId";
        public const string Role = "Role";
        public const string Content = "Content";
        /// <summary>
        /// Like DefaultClusterName, this is read from the localized resources during static field
        /// initialization. The class has no static constructor, so that step may run at any point
        /// before the first access to a static field. Reading a const member never triggers it,
        /// because const values are copied into the caller.
        /// </summary>
        public static readonly string SurroundedNew = Selmerel.Localization.Localizable.Strings.NewMember;
    }
}
