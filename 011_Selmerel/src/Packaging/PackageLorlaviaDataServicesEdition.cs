/*
 * Defines the Data Services edition package and the feature groups that it and other packages in
 * this folder pass to AddModule. Each group's constructor fills LicensedItems.Features,
 * LicensedItems.Modules or both with fixed strings and overrides ModuleName with a display label.
 * A package constructor creates a fresh instance of every group it wants. Many strings recur
 * across groups, so one entry can reach a package through several groups, and removing it from one
 * group does not take it from a package that adds another group carrying it.
 */
using Selmerel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Selmerel.Packaging
{
    //The class names are mapped in production environment. Please do not modify the existing name.
    internal class PackageLorlaviaDataServicesEdition : PriceMatrixPackage
    {
        /// <summary>
        /// Builds the edition from 17 groups. Against the Dataprep edition it drops the workflow
        /// orchestration, scheduler, CDC, DataPrep, report mining, cloud connector and web services
        /// groups, and it adds ELTFeatureGroup, ODataFeatureGroup and DataServicesFeatureGroup. The
        /// last of these brings task entries such as "RunWorkflow" and "SQLScript", so they reach
        /// this edition even though WorkflowOrchestrationFeatureGroup is not added.
        /// </summary>
        public PackageLorlaviaDataServicesEdition()
        {
            AddModule(new DataflowFeatureGroup());
            AddModule(new BasicSourceConnectorsFeatureGroup());
            AddModule(new BasicFileConnectorsFeatureGroup());
            AddModule(new BasicFileDestinationsFeatureGroup());
            AddModule(new AdvancedFileConnectorsFeatureGroup());
            AddModule(new BasicDatabaseConnectorsFeatureGroup());
            AddModule(new StandardTransformationsFeatureGroup());
            AddModule(new AdvancedTransformationsFeatureGroup());
            AddModule(new DBReadWriteStrategyFeatureGroup());
            AddModule(new DataQualityAndProfilingFeatureGroup());
            AddModule(new TeamFunctionalityFeatureGroup());
            AddModule(new GitFunctionalityFeatureGroup());
            AddModule(new ELTFeatureGroup());
            AddModule(new ODataFeatureGroup());
            AddModule(new DataServicesFeatureGroup());
            AddModule(new CatalogFeatureGroup());
            AddModule(new PreviewFeatureGroup());
        }

        /// <summary>
        /// PackageName is the full title and PackageNameDisplay the short label; the prefix "CDS11"
        /// differs from every other prefix in the shown packages.
        /// </summary>
        public override string PackageName => "Data Pipeline Builder - Data Services Edition";

        public override string PackageNameDisplay => "Data Services";

        public override string PackagePrefix => "CDS11";
    }

    /// <summary>
    /// Besides the delimited, Excel and fixed-length entries, it lists "SQLQuerySource",
    /// "DatabaseSource", "ADO" and two builder entries. "SQLQuerySource" and "DatabaseSource" also
    /// make up DatabaseSourceFeatureGroup, and "ExcelSource" recurs in ExcelFeatureGroup, so a
    /// package with this group already holds those entries.
    /// </summary>
    internal class BasicFileConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public BasicFileConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("DelimitedSource");
            LicensedItems.Features.Add("ExcelSource");
            LicensedItems.Features.Add("FixedLengthSource");
            LicensedItems.Features.Add("SQLQuerySource");
            LicensedItems.Features.Add("DatabaseSource");
            LicensedItems.Features.Add("ADO");
            LicensedItems.Features.Add("DelimitedBuilder");
            LicensedItems.Features.Add("FixedLengthBuilder");

        }
        /// <summary>
        /// The label says "Source" although the class name does not; ModuleName is a free literal,
        /// not derived from the class name.
        /// </summary>
        public override string ModuleName => "Basic File Source Connectors";
    }

    /// <summary>
    /// Six destination entries, including "SQLStatementDestination", "DatabaseDest" and
    /// "ExcelReport"; "ExcelDest" recurs in ExcelFeatureGroup.
    /// </summary>
    internal class BasicFileDestinationsFeatureGroup : PackageFeatureGroupBase
    {
        public BasicFileDestinationsFeatureGroup()
        {
            LicensedItems.Features.Add("DelimitedDest");
            LicensedItems.Features.Add("ExcelDest");
            LicensedItems.Features.Add("ExcelReport");
            LicensedItems.Features.Add("FixedDest");
            LicensedItems.Features.Add("SQLStatementDestination");
            LicensedItems.Features.Add("DatabaseDest");

        }
        public override string ModuleName => "Basic File Destination Connectors";
    }

    /// <summary>
    /// Every entry here is an XML, COBOL or JSON entry; ParquetFeatureGroup, AvroFeatureGroup and
    /// MongoDBFeatureGroup keep their source and destination entries in groups of their own.
    /// </summary>
    internal class AdvancedFileConnectorsFeatureGroup : PackageFeatureGroupBase
    {
        public AdvancedFileConnectorsFeatureGroup()
        {
            LicensedItems.Features.Add("XmlSource");
            LicensedItems.Features.Add("XmlDest");
            LicensedItems.Features.Add("XmlBuilder");
            LicensedItems.Features.Add("COBOLSource");
            LicensedItems.Features.Add("JsonSource");
            LicensedItems.Features.Add("JsonDestination");
        }

        public override string ModuleName => "Advanced File Source Connectors";
    }

    /// <summary>
    /// Seven entries: the "Data Science" marker, the same five chart entries as
    /// DataScienceVisualizationFeatureGroup, and "RScript", which is the sole entry of
    /// DataScienceTransformationsFeatureGroup. The marker contains a space, so entries are not
    /// limited to identifier-style names. It carries none of the regression or time-series entries,
    /// and the Data Analytics package adds only this group on top of its base package.
    /// </summary>
    internal class DataScienceFeatureGroup : PackageFeatureGroupBase
    {
        public DataScienceFeatureGroup()
        {
            LicensedItems.Features.Add("Data Science");
            LicensedItems.Features.Add("ScatterPlot");
            LicensedItems.Features.Add("LineChart");
            LicensedItems.Features.Add("PieChart");
            LicensedItems.Features.Add("BarChart");
            LicensedItems.Features.Add("Histogram");
            LicensedItems.Features.Add("RScript");
        }


        public override string ModuleName => "Data Science";
    }

    /// <summary>
    /// Six model-building entries. DataScienceRegressionAndPredictionFeatureGroup below repeats all
    /// six, so choosing between the two groups decides only whether "PredictiveAnalysis" comes
    /// along.
    /// </summary>
    internal class DataScienceRegressionFeatureGroup : PackageFeatureGroupBase
    {
        public DataScienceRegressionFeatureGroup()
        {
            LicensedItems.Features.Add("CorrelationAnalysis");
            LicensedItems.Features.Add("ContingencyTable");
            LicensedItems.Features.Add("PreAnalyticsTesting");
            LicensedItems.Features.Add("LinearRegression");
            LicensedItems.Features.Add("GeneralizedLinearModel");
            LicensedItems.Features.Add("DecisionTree");
        }


        public override string ModuleName => "Data Science - Regression";
    }

    /// <summary>
    /// Worked count: the six entries of DataScienceRegressionFeatureGroup plus "PredictiveAnalysis"
    /// give seven. DataScienceTimeSeriesAnalysisFeatureGroup also adds "PredictiveAnalysis", so
    /// either group grants it.
    /// </summary>
    internal class DataScienceRegressionAndPredictionFeatureGroup : PackageFeatureGroupBase
    {
        public DataScienceRegressionAndPredictionFeatureGroup()
        {
            LicensedItems.Features.Add("CorrelationAnalysis");
            LicensedItems.Features.Add("ContingencyTable");
            LicensedItems.Features.Add("PreAnalyticsTesting");
            LicensedItems.Features.Add("LinearRegression");
            LicensedItems.Features.Add("GeneralizedLinearModel");
            LicensedItems.Features.Add("DecisionTree");
            LicensedItems.Features.Add("PredictiveAnalysis");
        }


        public override string ModuleName => "Data Science - Regression and Prediction";
    }

    /// <summary>
    /// Two entries; like "Data Science", the first one is a spaced phrase rather than an
    /// identifier-style name.
    /// </summary>
    internal class DataScienceTimeSeriesAnalysisFeatureGroup : PackageFeatureGroupBase
    {
        public DataScienceTimeSeriesAnalysisFeatureGroup()
        {
            LicensedItems.Features.Add("Time Series Smoothing");
            LicensedItems.Features.Add("PredictiveAnalysis");
        }


        public override string ModuleName => "Data Science - Time Series Analysis";
    }

    internal class DataScienceTransformationsFeatureGroup : PackageFeatureGroupBase
    {
        public DataScienceTransformationsFeatureGroup()
        {
            LicensedItems.Features.Add("RScript");
        }


        public override string ModuleName => "Data Science - Transformations";
    }

    /// <summary>
    /// The same five chart entries as DataScienceFeatureGroup, in a different order and without the
    /// marker or "RScript".
    /// </summary>
    internal class DataScienceVisualizationFeatureGroup : PackageFeatureGroupBase
    {
        public DataScienceVisualizationFeatureGroup()
        {
            LicensedItems.Features.Add("LineChart");
            LicensedItems.Features.Add("PieChart");
            LicensedItems.Features.Add("ScatterPlot");
            LicensedItems.Features.Add("BarChart");
            LicensedItems.Features.Add("Histogram");
        }


        public override string ModuleName => "Data Science - Visualization";
    }

    /// <summary>
    /// The Dataprep, Docspire, Data Services and Trial packages add this group; the personal-use
    /// package does not.
    /// </summary>
    internal class DBReadWriteStrategyFeatureGroup : PackageFeatureGroupBase
    {
        public DBReadWriteStrategyFeatureGroup()
        {
            LicensedItems.Features.Add("SCD");
            LicensedItems.Features.Add("Diff");
            LicensedItems.Features.Add("CdcHash");
        }
        public override string ModuleName => "Database Read/Write Strategy";
    }

    /// <summary>
    /// Unlike most groups, this one writes to LicensedItems.Modules instead of Features. The two
    /// collections are filled independently, so an entry in one is not implied in the other.
    /// </summary>
    internal class GitFunctionalityFeatureGroup : PackageFeatureGroupBase
    {
        public GitFunctionalityFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleGit");
        }
        public override string ModuleName => "Git functionality";
    }

    /// <summary>
    /// The largest group: four Modules entries ("Data Services", "ClientCertificates",
    /// "ModuleServerManager", "Crud Flow Generation") and twenty Features entries, eight of them
    /// REST-related and twelve task entries. "SharedRestApiConnection" also comes with
    /// AIFeatureGroup.
    /// </summary>
    internal class DataServicesFeatureGroup : PackageFeatureGroupBase
    {
        public DataServicesFeatureGroup()
        {
            LicensedItems.Modules.Add("Data Services");
            LicensedItems.Modules.Add("ClientCertificates");
            // Added with no product-type check, unlike the base edition, which withholds this
            // module for ProductType.ClientFull; any package adding this group gets it whatever
            // the product type.
            LicensedItems.Modules.Add("ModuleServerManager");

            LicensedItems.Features.Add("RestInput");
            LicensedItems.Features.Add("RestOutput");
            LicensedItems.Features.Add("RestErrorHandler");
            LicensedItems.Features.Add("ApplyQueryParams");
            LicensedItems.Features.Add("DownloadPathGenerator");
            LicensedItems.Features.Add("OpenApiClient");
            LicensedItems.Features.Add("SharedRestApiConnection");
            LicensedItems.Features.Add("EditRestClient");

            LicensedItems.Modules.Add("Crud Flow Generation");

            LicensedItems.Features.Add("FileSystemAction");
            LicensedItems.Features.Add("BackgroundTask");
            LicensedItems.Features.Add("FtpTask");
            LicensedItems.Features.Add("RunDataflow");
            LicensedItems.Features.Add("RunDataflow2");
            LicensedItems.Features.Add("RunWorkflow");
            LicensedItems.Features.Add("RunWorkflow2");
            LicensedItems.Features.Add("RunExe");
            LicensedItems.Features.Add("SQLScript");
            LicensedItems.Features.Add("SQLFile");
            LicensedItems.Features.Add("SendMail");
            LicensedItems.Features.Add("UploadFile");

        }


        public override string ModuleName => "Data Services";
    }

    internal class DatabaseOperationsFeatureGroup : PackageFeatureGroupBase
    {
        public DatabaseOperationsFeatureGroup()
        {
            LicensedItems.Features.Add("DatabaseCopy");
            LicensedItems.Features.Add("DatabaseDelete");
            LicensedItems.Features.Add("ImportFilesIntoDb");
            LicensedItems.Features.Add("ExportDbIntoFiles");
            LicensedItems.Features.Add("ForwardEngineer");
            LicensedItems.Features.Add("DataModelValidation");
            LicensedItems.Features.Add("DataModelOperations");
            LicensedItems.Features.Add("DetectPrimaryKeys");
            LicensedItems.Features.Add("DetectForeignKeys");

        }
        public override string ModuleName => "Database Operations";
    }

    /// <summary>
    /// Several groups from here on each cover one database family. The Trial package adds nine of
    /// them, and the base edition adds only SqlServerConnectorFeatureGroup.
    /// </summary>
    internal class SnowflakeFeatureGroup : PackageFeatureGroupBase
    {
        public SnowflakeFeatureGroup()
        {
            LicensedItems.Features.Add("Snowflake");
        }
        public override string ModuleName => "Snowflake";
    }

    /// <summary>
    /// Three entries for the same database under different access methods, so adding the group
    /// brings in all three at once.
    /// </summary>
    internal class OracleFeatureGroup : PackageFeatureGroupBase
    {
        public OracleFeatureGroup()
        {
            LicensedItems.Features.Add("Oracle");
            LicensedItems.Features.Add("OracleODPNet");
            LicensedItems.Features.Add("OracleODPNetManaged");
        }
        public override string ModuleName => "Oracle";
    }

    internal class MySqlMariaDBFeatureGroup : PackageFeatureGroupBase
    {
        public MySqlMariaDBFeatureGroup()
        {
            LicensedItems.Features.Add("MySql");
            LicensedItems.Features.Add("MariaDb");
        }
        /// <summary>
        /// The label names only the first entry, although the group also carries "MariaDb".
        /// </summary>
        public override string ModuleName => "MySql";
    }

    internal class VerticaFeatureGroup : PackageFeatureGroupBase
    {
        public VerticaFeatureGroup()
        {
            LicensedItems.Features.Add("Vertica");
        }
        public override string ModuleName => "Vertica";
    }

    /// <summary>
    /// Besides its namesake entry it carries two further entries that appear in no other group
    /// shown.
    /// </summary>
    internal class RedshiftFeatureGroup : PackageFeatureGroupBase
    {
        public RedshiftFeatureGroup()
        {
            LicensedItems.Features.Add("RedShift");
            LicensedItems.Features.Add("AmazonAuroraMySql");
            LicensedItems.Features.Add("AmazonAuroraPostgreSql");
        }
        public override string ModuleName => "Redshift";
    }

    /// <summary>
    /// Four entries; "SapSqlAnywhere" is also the whole of SQLAnywhereFeatureGroup, so a package
    /// holding this group gets that entry without the smaller group.
    /// </summary>
    internal class SAPFeatureGroup : PackageFeatureGroupBase
    {
        public SAPFeatureGroup()
        {
            LicensedItems.Features.Add("SAP");
            LicensedItems.Features.Add("SapHana");
            LicensedItems.Features.Add("Sybase");
            LicensedItems.Features.Add("SapSqlAnywhere");
        }

        public override string ModuleName => "SAP";
    }

    internal class NetezzaFeatureGroup : PackageFeatureGroupBase
    {
        public NetezzaFeatureGroup()
        {
            LicensedItems.Features.Add("Netezza");
        }

        public override string ModuleName => "Netezza";
    }

    /// <summary>
    /// This is the only group the base edition adds.
    /// </summary>
    internal class SqlServerConnectorFeatureGroup : PackageFeatureGroupBase
    {
        public SqlServerConnectorFeatureGroup()
        {
            LicensedItems.Features.Add("SqlServer");
            LicensedItems.Features.Add("SqlServerCE");
            LicensedItems.Features.Add("SqlServerCE4");
        }
        public override string ModuleName => "SQLServer";
    }

    internal class PostgresFeatureGroup : PackageFeatureGroupBase
    {
        public PostgresFeatureGroup()
        {
            LicensedItems.Features.Add("PostgreSql");
        }
        public override string ModuleName => "PostgreSql";
    }

    internal class SqliteFeatureGroup : PackageFeatureGroupBase
    {
        public SqliteFeatureGroup()
        {
            LicensedItems.Features.Add("Sqlite");
        }
        public override string ModuleName => "SQLite";
    }

    internal class DB2FeatureGroup : PackageFeatureGroupBase
    {
        public DB2FeatureGroup()
        {
            LicensedItems.Features.Add("DB2");
            LicensedItems.Features.Add("DB2IBM");
        }

        public override string ModuleName => "DB2";
    }

    /// <summary>
    /// Apart from its namesake entry it carries "ODBC" and "OLEDB", which appear in no other group
    /// shown, so packages without this group lack them.
    /// </summary>
    internal class AccessFeatureGroup : PackageFeatureGroupBase
    {
        public AccessFeatureGroup()
        {
            LicensedItems.Features.Add("MSAccess");
            LicensedItems.Features.Add("ODBC");
            LicensedItems.Features.Add("OLEDB");
        }

        public override string ModuleName => "Access";
    }

    /// <summary>
    /// Both entries are already in BasicFileConnectorsFeatureGroup; this group grants them on their
    /// own, without the file entries.
    /// </summary>
    internal class DatabaseSourceFeatureGroup : PackageFeatureGroupBase
    {
        public DatabaseSourceFeatureGroup()
        {
            LicensedItems.Features.Add("SQLQuerySource");
            LicensedItems.Features.Add("DatabaseSource");
        }
        public override string ModuleName => "Database Source";
    }

    /// <summary>
    /// Adds "AzureSql" to Features, while PreviewFeatureGroup adds "AzureSQL", spelled with
    /// different letter case, to Modules.
    /// </summary>
    internal class AzureSQLFeatureGroup : PackageFeatureGroupBase
    {
        public AzureSQLFeatureGroup()
        {
            LicensedItems.Features.Add("AzureSql");
        }

        public override string ModuleName => "AzureSQL";
    }

    internal class SQLAnywhereFeatureGroup : PackageFeatureGroupBase
    {
        public SQLAnywhereFeatureGroup()
        {
            LicensedItems.Features.Add("SapSqlAnywhere");
        }
        public override string ModuleName => "SQL Anywhere";
    }

    /// <summary>
    /// Adds "GoogleBigQuery" to Features, while PreviewFeatureGroup adds the same string to
    /// Modules; the Trial package adds both groups, so it receives the string through both.
    /// </summary>
    internal class BigQueryFeatureGroup : PackageFeatureGroupBase
    {
        public BigQueryFeatureGroup()
        {
            LicensedItems.Features.Add("GoogleBigQuery");
        }

        public override string ModuleName => "GoogleBigQuery";
    }

    internal class MongoDBFeatureGroup : PackageFeatureGroupBase
    {
        public MongoDBFeatureGroup()
        {
            LicensedItems.Features.Add("MongoDbSource");
            LicensedItems.Features.Add("MongoDbDest");
        }

        public override string ModuleName => "MongoDB";
    }

    internal class ParquetFeatureGroup : PackageFeatureGroupBase
    {
        public ParquetFeatureGroup()
        {
            LicensedItems.Features.Add("ParquetSource");
            LicensedItems.Features.Add("ParquetDest");
        }
        public override string ModuleName => "Parquet";
    }

    /// <summary>
    /// Of its three entries, "ExcelSource" and "ExcelDest" also come with the basic file source and
    /// destination groups; only "ExcelLayout" is unique to this group.
    /// </summary>
    internal class ExcelFeatureGroup : PackageFeatureGroupBase
    {
        public ExcelFeatureGroup()
        {
            LicensedItems.Features.Add("ExcelLayout");
            LicensedItems.Features.Add("ExcelSource");
            LicensedItems.Features.Add("ExcelDest");
        }
        public override string ModuleName => "Excel Connector";
    }

    /// <summary>
    /// Puts "DataPrep" into Modules and "Dataprep", which differs only in letter case, into
    /// Features, so the two collections hold distinct strings. "SmartDocumentSource" also comes
    /// with AIFeatureGroup.
    /// </summary>
    internal class DataPrepFeatureGroup : PackageFeatureGroupBase
    {
        public DataPrepFeatureGroup()
        {
            LicensedItems.Modules.Add("DataPrep");
            LicensedItems.Features.Add("Dataprep");
            LicensedItems.Features.Add("SmartDocumentSource");
        }
        public override string ModuleName => "DataPrep";
    }

    /// <summary>
    /// "Catalog" reaches Modules only through this group; PreviewFeatureGroup and
    /// DataGovernanceFeatureGroup put a "Catalog" entry into Features instead.
    /// </summary>
    internal class CatalogFeatureGroup : PackageFeatureGroupBase
    {
        public CatalogFeatureGroup()
        {
            LicensedItems.Modules.Add("Catalog");
        }
        public override string ModuleName => "Catalog";
    }

    /// <summary>
    /// Eight entries. Two go into Modules and match the BigQuery connector string exactly and the
    /// Azure SQL one up to letter case. Three are AI extraction, embedding and vector entries, and
    /// three are the governance entries "Data Governance", "ModuleProject" and "Catalog". The
    /// Dataprep, Docspire, Data Services and Trial packages all add this group, so each gets the
    /// governance entries without DataGovernanceFeatureGroup.
    /// </summary>
    internal class PreviewFeatureGroup : PackageFeatureGroupBase
    {
        public PreviewFeatureGroup()
        {
            LicensedItems.Modules.Add("GoogleBigQuery");
            LicensedItems.Modules.Add("AzureSQL");

            LicensedItems.Features.Add("AIPoweredDataExtraction");
            LicensedItems.Features.Add("BuildEmbeddings");
            LicensedItems.Features.Add("QueryVectorDb");

            LicensedItems.Features.Add("Data Governance");
            LicensedItems.Features.Add("ModuleProject");
            LicensedItems.Features.Add("Catalog");
        }


        public override string ModuleName => "Preview";
    }

    /// <summary>
    /// Its two entries are a subset of PreviewFeatureGroup's; it does not include the "Data
    /// Governance" entry.
    /// </summary>
    internal class DataGovernanceFeatureGroup : PackageFeatureGroupBase
    {
        public DataGovernanceFeatureGroup()
        {
            LicensedItems.Features.Add("ModuleProject");
            LicensedItems.Features.Add("Catalog");
        }


        public override string ModuleName => "Data Governance";
    }
    /// <summary>
    /// A single Modules entry, separate from the DataScienceRegression groups above, which use
    /// Features entries only.
    /// </summary>
    internal class RegressionFeatureGroup : PackageFeatureGroupBase
    {
        public RegressionFeatureGroup()
        {
            LicensedItems.Modules.Add("Regression");

        }
        public override string ModuleName => "Regression";
    }

    internal class AvroFeatureGroup : PackageFeatureGroupBase
    {
        public AvroFeatureGroup()
        {
            LicensedItems.Features.Add("AvroSource");
            LicensedItems.Features.Add("AvroDest");
        }

        public override string ModuleName => "Avro";
    }

    /// <summary>
    /// Only a source entry, whereas AvroFeatureGroup, ParquetFeatureGroup and MongoDBFeatureGroup
    /// each carry both a source and a destination entry.
    /// </summary>
    internal class CassandraFeatureGroup : PackageFeatureGroupBase
    {
        public CassandraFeatureGroup()
        {
            LicensedItems.Features.Add("CassandraSource");
        }
        public override string ModuleName => "Cassandra";
    }

    /// <summary>
    /// Six entries, three of them shared with other groups: "SmartDocumentSource" with
    /// DataPrepFeatureGroup, "SharedMcpConnection" with AIAgentBuilderFeatureGroup and
    /// "SharedRestApiConnection" with DataServicesFeatureGroup. The Docspire and Trial packages add
    /// this group.
    /// </summary>
    internal class AIFeatureGroup : PackageFeatureGroupBase
    {
        public AIFeatureGroup()
        {
            LicensedItems.Features.Add("LLMGenerate");
            LicensedItems.Features.Add("TextConverter");
            LicensedItems.Features.Add("TextSplitter");
            LicensedItems.Features.Add("SmartDocumentSource");
            LicensedItems.Features.Add("SharedMcpConnection");
            LicensedItems.Features.Add("SharedRestApiConnection");
        }
     
        public override string ModuleName => "AIFeatures";
    }

    /// <summary>
    /// Three Modules entries followed by the Ai-prefixed Features entries, plus
    /// "SharedMcpConnection", which AIFeatureGroup also carries, and "TestCases".
    /// </summary>
    internal class AIAgentBuilderFeatureGroup : PackageFeatureGroupBase
    {
        public AIAgentBuilderFeatureGroup()
        {
            LicensedItems.Modules.Add("ModuleAiFlow");
            LicensedItems.Modules.Add("ModuleAiTemplate");
            LicensedItems.Modules.Add("ModuleAiPromptAgent");

            LicensedItems.Features.Add("AiStart");
            LicensedItems.Features.Add("AiEnd");
            LicensedItems.Features.Add("AiError");
            LicensedItems.Features.Add("AiCondition");
            LicensedItems.Features.Add("AiMultiFieldInput");
            LicensedItems.Features.Add("AiOutput");
            LicensedItems.Features.Add("AiParameters");
            LicensedItems.Features.Add("AiRunDataflow");
            LicensedItems.Features.Add("AiRunWorkflow");
            LicensedItems.Features.Add("AiAgentCall");
            LicensedItems.Features.Add("AiRunWorkflow");
            LicensedItems.Features.Add("AiAgentAnd");
            LicensedItems.Features.Add("AiAgentOr");
            LicensedItems.Features.Add("AiAgentHandoff");
            LicensedItems.Features.Add("AiAgentSwitch");
            LicensedItems.Features.Add("AiAgentState");
            LicensedItems.Features.Add("AiContext");
            LicensedItems.Features.Add("AiTimerEvent");
            LicensedItems.Features.Add("AiUserInput");
            LicensedItems.Features.Add("AiUserOutput");
            LicensedItems.Features.Add("AiPythonCode");
            LicensedItems.Features.Add("AiLlmCall");
            LicensedItems.Features.Add("SharedMcpConnection");
            LicensedItems.Features.Add("AiLoop");
            LicensedItems.Features.Add("TestCases");
            LicensedItems.Features.Add("AiToolOutput");
            LicensedItems.Features.Add("AiToolInput");
        }
        public override string ModuleName => "AI Agent Builder";
    }
}
