/*
 * Lists the products and operations this manager handles, with display names for the products.
 */
namespace Selmerel.AnalyticsInstallManager
{
    public enum ProductType
    {
        /// <summary>
        /// Members take implicit values from 0, so LorlaviaIntegrator is 0 and default(ProductType)
        /// is LorlaviaIntegrator, not None.
        /// </summary>
        LorlaviaIntegrator,
        LorlaviaFull,
        ReportMiner,
        ReportMinerExpress,
        DataWarehousing,
        IntegrationServer,
        DataServices,
        DataPrep,
        DataPrepExpress,
        DataPrepCloud_Production,
        DataPrepCloud_Testing,
        DataPrepCloud_Staging,
        ReportMinerCloud,
        None
    }

    /// <summary>
    /// Install is 0, so an unset Operation reads as Install.
    /// </summary>
    public enum Operation
    {
        Install,
        Update,
        Uninstall
    }

    public static class ProductNames
    {
        public const string LorlaviaIntegrator = "Lorlavia";
        public const string LorlaviaFull = "Lorlavia Full";
        public const string ReportMiner = "ReportMiner";
        public const string ReportMinerExpress = "ReportMiner Express";
        public const string DataWarehousing = "Data Warehousing";
        public const string IntegrationServer = "Integration Server";
        public const string DataServices = "Data Services Server";
        public const string DataPrep = "DataPrep";
        /// <summary>
        /// The cloud names equal their enum member names, so ToString() on those ProductType
        /// members yields the same text.
        /// </summary>
        public const string DataPrepCloudProduction = "DataPrepCloud_Production";
        public const string DataPrepCloudTesting = "DataPrepCloud_Testing";
        public const string DataPrepCloudStaging = "DataPrepCloud_Staging";
        public const string ReportMinerCloud = "ReportMinerCloud";
        public const string DataPrepExpress = "DataPrep Express";
    }
}
