/*
 * Gathers the license-related string and integer constants in one static class: edition names and
 * their shorter display texts, tier names, package prefixes and names, module and connector names,
 * feature and flag keys, and a case-insensitive map from agent names to module keys. Several
 * constants share the same text and some pairs differ only in letter case, so the comparison a
 * caller uses decides whether they count as equal.
 */
using System;
using System.Collections.Generic;

namespace Selmerel.Core
{
	public static class LicConstants
	{
		/// <summary>
		/// Unlicensed and Trial are single words, unlike the full edition titles that follow.
		/// </summary>
		public const string Unlicensed = "Unlicensed";
		public const string Trial = "Trial";
		/// <summary>
		/// Most full edition titles start with Data Pipeline Builder and a dash; ReadOnly,
		/// ReportMinerPersonal, LorlaviaTrialEdition, DataPrepPersonal and Docspire do not.
		/// </summary>
		public const string LorlaviaReportMiner = "Data Pipeline Builder - ReportMiner Edition";
		public const string LorlaviaEdi = "Data Pipeline Builder - EDIConnect Edition";
		public const string LorlaviaAnalytics = "Data Pipeline Builder - Data Analytics Edition";
		public const string LorlaviaDataIntegrator = "Data Pipeline Builder - Data Integrator";
		public const string LorlaviaDataWarehousing = "Data Pipeline Builder - Data Warehousing Edition";
		public const string LorlaviaDataServices = "Data Pipeline Builder - Data Services Edition";
		public const string ReadOnly = "Server Management Edition";
		public const string ReportMinerPersonal = "ReportMiner Personal Use";
		public const string LorlaviaStudentEdition = "Data Pipeline Builder - Student Edition";
		/// <summary>
		/// Trial Edition differs from the Trial value above, so the two never match in a string
		/// comparison.
		/// </summary>
		public const string LorlaviaTrialEdition = "Trial Edition";
		public const string LorlaviaBaseEdition = "Data Pipeline Builder - Base Edition";
		public const string DPBDataPrep = "Data Pipeline Builder - Dataprep Edition";
		public const string DataPrepPersonal = "Dataprep Personal Use";
		public const string Docspire = "Docspire";

		/// <summary>
		/// Display texts mostly share a stem with an edition constant above, such as LorlaviaEdi
		/// and LorlaviaEdiDisplay, but are shorter, and Docspire has none.
		/// </summary>
		public const string LorlaviaReportMinerDisplay = "ReportMiner Edition";
		public const string LorlaviaEdiDisplay = "EDI Enterprise";
		public const string LorlaviaDataIntegratorDisplay = "Data Integrator";
		public const string LorlaviaDataAnalyticsDisplay = "Data Analytics";
		public const string LorlaviaDataWarehousingDisplay = "Data Warehouse";
		public const string LorlaviaDataServicesDisplay = "Data Services";
		public const string ReadOnlyDisplay = "Server Management";
		/// <summary>
		/// This text equals DataPrepPersonalDisplay, so a display string alone cannot tell
		/// ReportMinerPersonal from DataPrepPersonal.
		/// </summary>
		public const string ReportMinerPersonalDisplay = "Personal Use";
		public const string StudentEditionDisplay = "Learner Edition";
		public const string TrialEditionDisplay = "Evaluation Edition";
		public const string LorlaviaBaseEditionDisplay = "Custom Edition";
		public const string DPBDataPrepDisplay = "Dataprep Edition";
		public const string DataPrepPersonalDisplay = "Personal Use";

		/// <summary>
		/// UnactivatedClient is a key with no spaces, while UnactivatedClientName holds readable
		/// text.
		/// </summary>
		public const string UnactivatedClient = "UnactivatedClient";
		public const string UnactivatedClientName = "Not Activated";

		public const string Student = "Student";

		/// <summary>
		/// Standard and Enterprise here match StandardPackageName and EnterprisePackageName
		/// exactly.
		/// </summary>
		public const string Starter = "Starter";
		public const string Standard = "Standard";
		public const string Premium = "Premium";
		public const string Enterprise = "Enterprise";

		/// <summary>
		/// Distinct integers from 6 down to 2; nothing in this class links them to the string tier
		/// names above.
		/// </summary>
		public const int CStudent = 6;
		public const int CStarter = 5;
		public const int CStandard = 4;
		public const int CPremium = 3;
		public const int LorlaVia = 2;

		/// <summary>
		/// EXP is the start of ExpressPackageNamePrefix, so a starts-with test for
		/// ExperimentalPrefix also accepts every key beginning EXP11 unless EXP11 is checked first.
		/// </summary>
		public const string ExperimentalPrefix = "EXP";
		public const string QAPrefix = "QA";
		/// <summary>
		/// Most prefixes below are five characters ending in 11, but BetaPrefix has six, so taking
		/// the first five characters of a BETA11 key yields BETA1, and DocspirePrefix ends in 01
		/// instead.
		/// </summary>
		public const string BetaPrefix = "BETA11";
		public const string LorlaviaReportMinerPrefix = "CRM11";
		public const string LorlaviaEdiPrefix = "CED11";
		public const string LorlaviaDataIntegratorPrefix = "CDI11";
		public const string LorlaviaDataWarehousingPrefix = "CDW11";
		public const string LorlaviaDataServicesPrefix = "CDS11";
		public const string PremiumPackageNamePrefix = "PRE11";
		public const string StandardPackageNamePrefix = "STD11";
		public const string ExpressPackageNamePrefix = "EXP11";
		public const string FreemiumPackageNamePrefix = "COM11";
		public const string ProfessionalPackageNamePrefix = "PRO11";
		public const string NonProductionPackageNamePrefix = "NON11";
		public const string EnterprisePackageNamePrefix = "ENT11";
		public const string ReportMinerPackageNamePrefix = "RMS11";
		public const string ReportMinerPersonalPackageNamePrefix = "RMP11";
		public const string LorlaviaStudentPackageNamePrefix = "CSE11";
		public const string TrialPackageNamePrefix = "TRY11";
		public const string LorlaviaDataAnalyticsPrefix = "CDA11";
		public const string LorlaviaBasePackageNamePrefix = "CBE11";
		public const string DPBDataPrepPrefix = "CDP11";
		public const string DataPrepPersonalPrefix = "DPP11";
		/// <summary>
		/// Every prefix value in this group is distinct, so none is ambiguous under exact
		/// comparison.
		/// </summary>
		public const string DocspirePrefix = "DOC01";

		/// <summary>
		/// Module names are readable texts, many with spaces and mixed case.
		/// </summary>
		public const string BasicSourceConnectorsModuleName = "Basic Source Connectors Module";
		public const string BasicFileConnectorsModuleName = "Basic File Source Connectors";
		public const string BasicFileDestinationConnectorsModuleName = "Basic File Destination Connectors";
		public const string AdvancedFileConnectorsModuleName = "Advanced File Source Connectors";
		public const string UnlicensedModuleName = "Unlicensed Module";
		public const string BasicDatabaseConnectorsModuleName = "Basic Database Connectors";
		public const string AdvancedDatabaseConnectorsModuleName = "Advanced Database Connectors";
		public const string ReportMiningModuleName = "Report Mining";
		/// <summary>
		/// DataScience lacks the ModuleName suffix yet sits with the module names, and the five
		/// Data Science texts below extend its value with a dash and a topic; Data Science -
		/// Regression is itself the start of Data Science - Regression and Prediction, so only
		/// exact comparison keeps them apart.
		/// </summary>
		public const string DataScience = "Data Science";
		public const string AnalyticsWorkbenchModule = "Analytics Workbench";
		public const string DataScienceVisualizationModuleName = "Data Science - Visualization";
		public const string DataScienceRegressionModuleName = "Data Science - Regression";
		public const string DataScienceRegressionAndPredictionModuleName = "Data Science - Regression and Prediction";
		public const string DataScienceTimeSeriesAnalysisModuleName = "Data Science - Time Series Analysis";
		public const string DataScienceTransformationsModuleName = "Data Science - Transformations";
		public const string DataflowModuleName = "Dataflow";
		public const string EdiModuleName = "EDIConnect";
		public const string StandardTransformationsModuleName = "Standard Transformations";
		public const string AdvancedTransformationsModuleName = "Advanced Transformations";
		public const string DBReadWriteStrategyModuleName = "Database Read/Write Strategy";
		public const string DataQualityAndProfilingModuleName = "Data Quality and Profiling";
		public const string WorkflowOrchestrationModuleName = "Workflow Orchestration";
		public const string SchedulerModuleName = "Scheduler";
		public const string TeamFunctionalityModuleName = "Team functionality";
		public const string GitFunctionalityModuleName = "Git functionality";
		public const string WebServicesModuleName = "Web Services";
		public const string CRMModuleName = "CRM";
		public const string DotNetApisModuleName = ".Net APIs";
		public const string CommandLineModuleName = "Command Line Interface";
		public const string CDCModuleName = "CDC";
		public const string ELTModuleName = "ELT";
		/// <summary>
		/// Same text as QAPrefix.
		/// </summary>
		public const string QAModuleName = "QA";
		/// <summary>
		/// Licensed and Disabled sit among the module names but are single words without the
		/// ModuleName suffix.
		/// </summary>
		public const string Licensed = "Licensed";
		public const string Disabled = "Disabled";
		/// <summary>
		/// OCRModuleName and AGLModuleName hold the same text as OCR and AGL further down.
		/// </summary>
		public const string OCRModuleName = "OCR";
		public const string AGLModuleName = "AGL";
		public const string InProcServerModuleName = "In Proc Server";
		public const string PortalModuleName = "Selmerel Cloud";
		public const string DataModelModuleName = "Data Model";
		public const string DatabaseOperationsModuleName = "Database Operations";
		public const string CloudConnectorsModuleName = "Cloud Connectors";
		/// <summary>
		/// BIConnectors has no space, unlike the Cloud Connectors text just above.
		/// </summary>
		public const string BIConnectorsModuleName = "BIConnectors";
		public const string ODataModuleName = "OData";
		public const string DatabaseSourceModuleName = "Database Source";
		public const string AzureSQLModuleName = "AzureSQL";
		public const string SQLAnywhereModuleName = "SQL Anywhere";
		public const string MongoDBModuleName = "MongoDB";
		public const string SharePointModuleName = "SharePoint";
		public const string GoogleCloudStorageModuleName = "Google Cloud Storage";
		public const string ParquetModuleName = "Parquet";
		public const string ExcelModuleName = "Excel Connector";
		/// <summary>
		/// SQLServer differs only in case from SqlServerConnectorName's SqlServer, so the two match
		/// only under a case-insensitive comparison.
		/// </summary>
		public const string SqlServerConnectorModuleName = "SQLServer";
		public const string SnowflakeModuleName = "Snowflake";
		/// <summary>
		/// The Oracle, Snowflake, MySql, PostgreSql, Vertica, SAP, Netezza and DB2 module texts are
		/// identical to the matching connector names below, so a set holding both kinds sees each
		/// pair as one value.
		/// </summary>
		public const string OracleModuleName = "Oracle";
		public const string PostgresModuleName = "PostgreSql";
		public const string MySqlMariaDBModuleName = "MySql";
		public const string VerticaModuleName = "Vertica";
		/// <summary>
		/// Redshift, SQLite and AzureSQL differ only in letter case from RedshiftConnectorName,
		/// SqliteConnectorName and AzureSqlServer.
		/// </summary>
		public const string RedshiftModuleName = "Redshift";
		public const string SAPModuleName = "SAP";
		public const string NetezzaModuleName = "Netezza";
		public const string SqliteModuleName = "SQLite";
		public const string DB2ModuleName = "DB2";
		/// <summary>
		/// AccessConnectorName is MSAccess, so it never matches this value, even ignoring case.
		/// </summary>
		public const string AccessModuleName = "Access";
		/// <summary>
		/// Same text as DataGovernanceModule further down.
		/// </summary>
		public const string DGModuleName = "Data Governance";

		/// <summary>
		/// ReportMiner is the start of ReportMinerEnterprise, so only exact comparison separates
		/// these two package names.
		/// </summary>
		public const string ReportMinerPackageName = "ReportMiner";
		public const string ReportMinerEnterprisePackageName = "ReportMinerEnterprise";
		public const string StandardPackageName = "Standard";
		public const string ExpressPackageName = "Express";
		public const string NonProductionPackageName = "NonProduction";
		public const string EnterprisePackageName = "Enterprise";
		public const string CustomPackageName = "Custom";

		/// <summary>
		/// BetaPackageName alone contains a space, and QAPackageName spells out QualityAssurance
		/// rather than reusing the QA text.
		/// </summary>
		public const string ExperimentalPackageName = "Experimental";
		public const string QAPackageName = "QualityAssurance";
		public const string BetaPackageName = "Enterprise Beta";

		/// <summary>
		/// Connector names are identifier-like tokens without spaces; many file and query kinds end
		/// in Layout.
		/// </summary>
		public const string ColbolConnectorName = "CobolLayout";
		public const string EdiConnectorName = "EdiLayout";
		public const string OracleConnectorName = "Oracle";
		public const string SqliteConnectorName = "Sqlite";
		/// <summary>
		/// Oracle begins both ODP names and OracleODPNet begins OracleODPNetManaged, so a
		/// starts-with check on Oracle matches all three.
		/// </summary>
		public const string OracleODPConnectorName = "OracleODPNet";
		public const string OracleODPManagedConnectorName = "OracleODPNetManaged";
		public const string Db2ConnectorName = "DB2";
		public const string IBMDb2ConnectorName = "DB2IBM";
		public const string SybaseConnectorName = "Sybase";
		public const string MySqlConnectorName = "MySql";
		public const string MariaDbConnectorName = "MariaDb";
		public const string AmazonAuroraMySqlConnectorName = "AmazonAuroraMySql";
		public const string SapHanaConnectorName = "SapHana";
		public const string SnowflakeConnectorName = "Snowflake";
		public const string VerticaConnectorName = "Vertica";
		public const string NetezzaConnectorName = "Netezza";
		public const string TeradataConnectorName = "Teradata";
		public const string ScdConnectorName = "SCD";
		/// <summary>
		/// Salesforce is the start of SalesforceRestV1 and SalesforceLegacy, the same prefix
		/// overlap as the Oracle names.
		/// </summary>
		public const string SalesforceConnectorName = "Salesforce";
		public const string SalesforceRestV1ConnectorName = "SalesforceRestV1";
		public const string SalesforceConnectorLegacyName = "SalesforceLegacy";
		public const string SAPConnectorName = "SAP";
		public const string TableauConnector = "Tableau";
		public const string DynamicsCrmConnectorName = "DynamicsCrm";
		public const string AdmConnectionName = "Adm";
		public const string AccessConnectorName = "MSAccess";
		public const string BigQueryConnectorName = "GoogleBigQuery";
		public const string XmlConnectorName = "XmlLayout";
		public const string DataModelDestinationConnectorName = "DataModelLayoutDestination";
		public const string FixedConnectorName = "FixedLayout";
		public const string DelimitedConnectorName = "DelimitedLayout";
		public const string QueryConnectorName = "QueryLayout";
		public const string ExcelConnectorName = "ExcelLayout";
		public const string SqlQueryConnectorName = "SqlQueryLayout";
		public const string SqlServerConnectorName = "SqlServer";
		/// <summary>
		/// SqlServer begins both SqlServerCE values, and SqlServerCE begins SqlServerCE4.
		/// </summary>
		public const string SqlServerCEConnectorName = "SqlServerCE";
		public const string SqlServerCE4ConnectorName = "SqlServerCE4";
		public const string AzureSqlServer = "AzureSql";
		public const string AzureSynapse = "AzureSynapse";
		public const string PostgreSqlConnectorName = "PostgreSql";
		public const string AmazonAuroraPostgreSqlConnectorName = "AmazonAuroraPostgreSql";
		public const string RedshiftConnectorName = "RedShift";
		public const string ODataConnectorName = "OData";
		public const string ODBCConnectorName = "ODBC";
		public const string AdoNetConnectorName = "ADONET";
		public const string OleDbConnectorName = "OLEDB";
		public const string WebServiceConnectorName = "WebServiceLayout";
		public const string QuickBooksConnectorName = "QuickBooksLayout";
		public const string SapSqlAnywhereConnectorName = "SapSqlAnywhere";

		/// <summary>
		/// BulkInsertSupported and the three keys after it have the same text as their constant
		/// names.
		/// </summary>
		public const string BulkInsertSupported = "BulkInsertSupported";

		public const string CommandDataQualityMode = "CommandDataQualityMode";
		public const string CommandTestServer = "CommandTestServer";
		public const string ChangeLicense = "ChangeLicense";

		/// <summary>
		/// Most module keys are the word Module followed by a name and equal their constant names;
		/// ModuleDataModel2, ModuleSession and ModuleDataScraper do not, and DataServices, with its
		/// space, breaks the pattern.
		/// </summary>
		public const string ModuleDataflow = "ModuleDataflow";
		public const string ModuleAiFlow = "ModuleAiFlow";
		public const string ModuleAiTemplate = "ModuleAiTemplate";
		public const string ModuleAiPromptAgent = "ModuleAiPromptAgent";
		public const string ModuleReportMiner = "ModuleReportMiner";
		/// <summary>
		/// Shares its text with DataServiceModuleName further down.
		/// </summary>
		public const string DataServices = "Data Services";
		public const string ModuleWorkflow = "ModuleWorkflow";
		public const string ModuleWorkflow2 = "ModuleWorkflow2";
		/// <summary>
		/// ModuleDatamodel differs from ModuleDataModel only in the case of one letter, so the two
		/// keys are distinct under ordinal comparison but collide under a case-insensitive one.
		/// </summary>
		public const string ModuleDataModel2 = "ModuleDatamodel";
		public const string ModuleRDataflow = "ModuleRDataflow";
		public const string ModuleLoadSettings = "ModuleLoadSettings";
		public const string ModuleVirtualDataModel = "ModuleVirtualDataModel";
		public const string ModuleADM = "ModuleADM";
		public const string ModuleSubflow = "ModuleSubflow";
		public const string ModuleSharedAction = "ModuleSharedAction";
		/// <summary>
		/// Session and DataScraper drop the Module word that their constant names carry.
		/// </summary>
		public const string ModuleSession = "Session";
		public const string ModuleDataScraper = "DataScraper";
		public const string ModuleRealTimeDataflow = "ModuleRealTimeDataflow";
		public const string ModuleDataModel = "ModuleDataModel";
		public const string ModuleServerManager = "ModuleServerManager";
		public const string ModuleProject = "ModuleProject";
		public const string ModuleGit = "ModuleGit";
		public const string ModuleScheduler = "ModuleScheduler";
		public const string ModuleEdi = "ModuleEdi";
		public const string ModuleApiBrowser = "ModuleApiBrowser";

		/// <summary>
		/// Flag keys mostly equal their constant names, but TryBetaFeatures, DisablePackagePicker,
		/// InProlorlaViaServer and DisableLanguagePicker hold different text, so typing the
		/// constant name as a literal would not match.
		/// </summary>
		public const string Pushdown = "Pushdown";
		public const string WonkyServer = "WonkyServer";
		public const string Submission = "Submission";
		/// <summary>
		/// Same text as ShowClientServerFlag further down.
		/// </summary>
		public const string ShowClientServer = "ShowClientServer";
		public const string LocalServerOnly = "LocalServerOnly";
		public const string TrySF = "TrySF";
		public const string TryDynCrm = "TryDynCrm";
		public const string TryEnt = "TryEnt";
		public const string TryPro = "TryPro";
		public const string TryRM = "TryRM";
		public const string TryBetaFeatures = "TryBeta";
		public const string RemoveRestriction = "RemoveRestriction";
		public const string PartialRestriction = "PartialRestriction";
		public const string CustomAssemblies = "CustomAssemblies";
		public const string DisablePackagePicker = "PackagePickeDisabled";
		public const string InProlorlaViaServer = "InProcEntServer";
		public const string OCR = "OCR";
		public const string AGL = "AGL";
		public const string AIPoweredDataExtraction = "AIPoweredDataExtraction";
		public const string AutoCreateTable = "AutoCreateTable";
		public const string TryOCR = "TryOCR";
		public const string DisableLanguagePicker = "LanguagePickerDisabled";
		public const string CurrentLanguage = "CurrentLanguage";

		public const string PackagePickerData = "PackagePickerData";


		/// <summary>
		/// Edition names used for versions. CustLicName has the same value as
		/// LorlaviaBaseEditionDisplay.
		/// </summary>
		public const string POCVersionName = "POC Edition";
		public const string ProVersionName = "Professional Edition";
		public const string StandarVersionName = "Standard Edition";
		public const string PremiumVersionName = "Premium Edition";
		public const string EnterpriseVersionName = "Enterprise Edition";
		public const string SalesforceVersionName = "Salesforce Edition";
		public const string SmallBusinessName = "SmallBusiness Edition";
		public const string BetaEdition = "Beta Edition";
		/// <summary>
		/// StubName is bracketed and is the only value in this group without the Edition ending.
		/// </summary>
		public const string StubName = "[Unlock By Serial Stub]";
		public const string DevName = "Nonproduction Edition";
		public const string CustLicName = "Custom Edition";

		/// <summary>
		/// All lower case, unlike the other keys, so a case-sensitive lookup needs exactly
		/// packagename.
		/// </summary>
		public const string PackageNameVariableName = "packagename";
		/// <summary>
		/// Same text as ShowClientServer above.
		/// </summary>
		public const string ShowClientServerFlag = "ShowClientServer";
		public const string ShowLegacyFeatures = "ShowLegacyFeatures";
		public const string ShowBetaFeatures = "ShowBetaFeatures";

		public const string ShowLicensePicker = "ShowLicensePicker";

		/// <summary>
		/// Holds JobManagerOnly rather than its own constant name.
		/// </summary>
		public const string ForceLimitedServer = "JobManagerOnly";

		/// <summary>
		/// Follows the same Edition ending as the version names above.
		/// </summary>
		public const string PersonalVersionName = "Personal Edition";

		/// <summary>
		/// UsageId is the start of UsageId2, so the two need exact matching.
		/// </summary>
		public const string UsageIdMetaValueName = "UsageId";
		public const string UsageId2MetaValueName = "UsageId2";
		public const string RestAPIDeployments = "RestAPIDeployments";
		public const string DataModelDeployments = "DataModelDeployments";
		public const string PlotsExplorer = "PlotsExplorer";
		public const string DataServiceModuleName = "Data Services";
		public const string ClientCertificates = "ClientCertificates";
		/// <summary>
		/// Data Services is the start of Data Services AddOns, the same prefix overlap as
		/// elsewhere.
		/// </summary>
		public const string DataServiceAddOnsModule = "Data Services AddOns";
		public const string CrudFlowGeneration = "Crud Flow Generation";
		/// <summary>
		/// DataPrep, Catalog and Regression each appear twice in this group with identical text,
		/// once with a Module suffix on the constant name.
		/// </summary>
		public const string DataPrep = "DataPrep";
		public const string DataPrepModule = "DataPrep";
		public const string Catalog = "Catalog";
		public const string CatalogModule = "Catalog";
		public const string PreviewModule = "Preview";
		public const string DataGovernanceModule = "Data Governance";
		public const string ProjectModule = "Project";
		public const string Regression = "Regression";
		public const string RegressionModule = "Regression";
		public const string AvroModule = "Avro";
		public const string CassandraModule = "Cassandra";
		public const string LLMModule = "LLM";
		/// <summary>
		/// STRClient and AIModule hold Client and AIFeatures, texts that differ from their names.
		/// </summary>
		public const string STRClient = "Client";
		public const string AIModule = "AIFeatures";
		public const string AiAgentBuilder = "AiAgentBuilder";

		/// <summary>
		/// Looks up agent names without regard to case, so dataflow agent and Dataflow Agent both
		/// return ModuleDataflow; the indexer throws KeyNotFoundException for an unknown name,
		/// while TryGetValue returns false. Two agents map to ModuleDataModel2 and two to
		/// ModuleAiFlow, and Dataprep Agent maps to DataPrep rather than a Module key. The field is
		/// readonly, but the dictionary itself can still be changed.
		/// </summary>
		public static readonly Dictionary<string, string> DefaultAgentToLicensedModule =
			new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
			{
				{ "ReportMiner Agent", ModuleReportMiner },
				{ "Dataflow Agent", ModuleDataflow },
				{ "Workflow Agent", ModuleWorkflow },
				{ "DataModel Agent", ModuleDataModel2 },
				{ "DM Mapping Agent", ModuleDataModel2 },
				{ "Agent Builder", ModuleAiFlow },
				{ "AITool Agent", ModuleAiFlow },
				{ "Dataprep Agent", DataPrep }
			};
	}
}
