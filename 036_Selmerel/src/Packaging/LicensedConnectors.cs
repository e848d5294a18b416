/*
 * Builds a fixed list of names in a StringCollection and shares one copy through the lazily
 * created Instance property. Its first 25 entries are the same names as
 * LicensedConnectorsNetCore.FeaturesGroups, with "QA" moved from first to last. Further names
 * follow them.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Selmerel.Packaging
{
    public class LicensedConnectors
    {
        /// <summary>
        /// Null until Instance is first read.
        /// </summary>
        private static LicensedConnectors _Instance;

        /// <summary>
        /// The reference is get-only, but any caller can still add or remove strings.
        /// </summary>
        public StringCollection List { get; } = new StringCollection();

        public LicensedConnectors()
        {
            List.Add("Basic Source Connectors Module");
            List.Add("File Source Connectors");
            List.Add("Destination Connectors Module");
            List.Add("Database Connectors");
            List.Add("Report Mining");
            List.Add("DataflowModule");
            List.Add("EDIConnect");
            List.Add("Standard Transformations");
            List.Add("Advanced Transformations");
            List.Add("Data Quality and Profiling");
            List.Add("Workflow Orchestration");
            List.Add("Scheduler");
            List.Add("Team functionality");
            List.Add("Web Services");
            List.Add("CRM");
            List.Add(".Net APIs");
            List.Add("Command Line Interface");
            List.Add("CDC");
            List.Add("ELT");
            List.Add("Selmerel Cloud");
            List.Add("Data Model");
            List.Add("Cloud Connectors");
            List.Add("BIConnectors");
            List.Add("OData");
            // After this entry the list goes on past the shared group names, for 49 adds in all.
            List.Add("QA");
            List.Add("Sqlite");
            List.Add("SqlServer");
            List.Add("CobolLayout");
            List.Add("EdiLayout");
            List.Add("Oracle");
            List.Add("SAP");
            List.Add("DB2");
            List.Add("Sybase");
            List.Add("MySql");
            List.Add("PostgreSql");
            List.Add("RedShift");
            List.Add("Netezza");
            List.Add("SCD");
            List.Add("Salesforce");
            List.Add("SalesforceLegacy");
            // StringCollection keeps duplicates, so "Sqlite" here and "OData" below each appear
            // twice. Contains works the same, but Count is 49 with 47 distinct names.
            List.Add("Sqlite");
            List.Add("Tableau");
            List.Add("OData");
            List.Add("SapHana");
            List.Add("MariaDb");
            List.Add("Snowflake");
            List.Add("Vertica");
            List.Add("AmazonAuroraMySql");
            List.Add("AmazonAuroraPostgreSql");
        }

        /// <summary>
        /// Returns the same object on every read after the first, while callers of the constructor
        /// get their own list.
        /// </summary>
        public static LicensedConnectors Instance => _Instance ?? (_Instance = new LicensedConnectors());
    }
}
