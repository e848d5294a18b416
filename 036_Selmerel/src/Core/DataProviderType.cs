using Selmerel.Core;

namespace Selmerel.Core{public enum DataProviderType
{

    /// <summary>
    /// Members take implicit sequential values, so new providers belong at the end; inserting or
    /// reordering shifts the number of every later member.
    /// </summary>
    [EnumDescription("SQL Server")] SqlServer,
    [EnumDescription("Oracle - Legacy")] Oracle,
    [EnumDescription("Oracle ODP .Net")] OracleODPNet,
    [EnumDescription("Oracle ODP .Net Managed")] OracleODPNetManaged,
    [EnumDescription("DB2")] DB2IBM,
    [EnumDescription("DB2 - Legacy")] DB2,
    [EnumDescription("Microsoft Access")] MSAccess,
    [EnumDescription("Sybase - Legacy")] Sybase,
    [EnumDescription("MySQL")] MySql,
    /// <summary>
    /// ODBC has no EnumDescription, so any text produced from the attribute has to fall back for
    /// this member.
    /// </summary>
    ODBC,
    [EnumDescription("SQL Server Compact Edition")] SqlServerCe,
    [EnumDescription("SQL Server Compact Edition 4")] SqlServerCe4,
    [EnumDescription("Salesforce REST V2")] Salesforce,
    [EnumDescription("NullProvider")] NullProvider,
    [EnumDescription("Netezza")] Netezza,
    [EnumDescription("Teradata")] Teradata,
    [EnumDescription("Microsoft Dynamics CRM")] DynamicsCrm,
    [EnumDescription("ADO .NET <Beta>")] Ado,
    [EnumDescription("OLE DB <Beta>")] Oledb,
    [EnumDescription("SQLite")] Sqlite,
    [EnumDescription("PostgreSQL")] PostgreSql,
    [EnumDescription("Selmerel Data Model")] Adm,
    [EnumDescription("SAP")] SAP,
    [EnumDescription("Tableau")] Tableau,
    [EnumDescription("Amazon Redshift")] Redshift,
    [EnumDescription("OData")] OData,
    [EnumDescription("SAP HANA")] SapHana,
    [EnumDescription("MariaDB")] MariaDb,
    [EnumDescription("Snowflake")] Snowflake,
    [EnumDescription("Vertica")] Vertica,
    [EnumDescription("Salesforce")] SalesforceLegacy,
    [EnumDescription("Amazon Aurora MySql")] AmazonAuroraMySql,
    [EnumDescription("Amazon Aurora PostgreSql")] AmazonAuroraPostgreSql,
    [EnumDescription("Azure SQL Server")] AzureSql,
    [EnumDescription("Google BigQuery")] GoogleBigQuery,
    [EnumDescription("Salesforce REST V1")] SalesforceRestV1,
    [EnumDescription("SAP SQL Anywhere")] SapSqlAnywhere,

    /// <summary>
    /// Appended last so the implicit values of the earlier members stay the same.
    /// </summary>
    [EnumDescription("Azure Synapse")] AzureSynapse,
    [EnumDescription("Hive ODBC")] HiveOdbc,
    [EnumDescription("Databricks ODBC")] DatabricksOdbc,
    [EnumDescription("Pinecone")] Pinecone,
    [EnumDescription("Oracle OCI")] OracleOci,
    /// <summary>
    /// No provider is set.
    /// </summary>
    None,
    /// <summary>
    /// A provider that translates AQL into the queries of its data source.
    /// </summary>
    [EnumDescription("AQL")] Aql,
    [EnumDescription("Excel")] Excel,
    [EnumDescription("FoxPro")] FoxPro,
    PgSqlPartitioning = PostgreSql,


}}
