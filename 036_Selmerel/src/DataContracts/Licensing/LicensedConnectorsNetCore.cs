/*
 * Holds a fixed list of 25 group names in a StringCollection. The constructor fills the list, and
 * one copy is shared through the lazily created Instance.
 */
using System.Collections.Specialized;

namespace Selmerel.DataContracts.Licensing
{
    public class LicensedConnectorsNetCore
    {
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static LicensedConnectorsNetCore _Instance;
        /// <summary>
        /// Builds the shared object on first access and returns that same object afterwards, while
        /// the public constructor still allows separate copies.
        /// </summary>
        public static LicensedConnectorsNetCore Instance => _Instance ?? (_Instance = new LicensedConnectorsNetCore());
        /// <summary>
        /// The property is get-only, but the contents can still be changed, and later readers of
        /// Instance see those changes.
        /// </summary>
        public StringCollection FeaturesGroups { get; } = new StringCollection();

        public LicensedConnectorsNetCore()
        {
            // Insertion order is kept, so index 0 is "QA" and index 24 is "OData".
            FeaturesGroups.Add("QA");
            FeaturesGroups.Add("Basic Source Connectors Module");
            FeaturesGroups.Add("File Source Connectors");
            FeaturesGroups.Add("Destination Connectors Module");
            FeaturesGroups.Add("Database Connectors");
            FeaturesGroups.Add("Report Mining");
            FeaturesGroups.Add("DataflowModule");
            FeaturesGroups.Add("EDIConnect");
            FeaturesGroups.Add("Standard Transformations");
            FeaturesGroups.Add("Advanced Transformations");
            FeaturesGroups.Add("Data Quality and Profiling");
            FeaturesGroups.Add("Workflow Orchestration");
            FeaturesGroups.Add("Scheduler");
            FeaturesGroups.Add("Team functionality");
            FeaturesGroups.Add("Web Services");
            FeaturesGroups.Add("CRM");
            FeaturesGroups.Add(".Net APIs");
            FeaturesGroups.Add("Command Line Interface");
            FeaturesGroups.Add("CDC");
            FeaturesGroups.Add("ELT");
            FeaturesGroups.Add("Selmerel Cloud");
            FeaturesGroups.Add("Data Model");
            FeaturesGroups.Add("Cloud Connectors");
            FeaturesGroups.Add("BIConnectors");
            FeaturesGroups.Add("OData");
        }
    }
}
