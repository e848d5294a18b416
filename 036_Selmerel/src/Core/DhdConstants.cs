/*
 * Holds fixed names, endpoint paths and colour settings for a dashboard of request-statistics
 * plots; each plot's endpoint path is "/api/plots/" followed by its resource name, and
 * GetPlotNames collects the seven resource names.
 */
namespace Selmerel.Core
{
    public class DhdConstants
    {
        public const string DefaultDashboardName = "API Monitoring";
        //Plot and Widget Names
        public static string[] GetPlotNames()
        {
            // Builds a new array on each call, so callers may change it; the order is line, pie,
            // bar, table, then total requests, average response and requests per second.
            return new string[]
            {
                LineResource,
                PieResource,
                BarResource,
                TableResource,
                TotalReqResource,
                AvgRespResource,
                ReqPerSecResource
            };
        }
        /// <summary>
        /// Renaming a resource here calls for the matching endpoint change, since each path ends
        /// with its resource name.
        /// </summary>
        public const string TotalReqEndpoint = "/api/plots/TotalRequest";
        public const string TotalReqResource = "TotalRequest";
        public const string TotalRequstplotName = "Card";
        public const string Shape = "ViewStats";
        /// <summary>
        /// Holds the same text as DefaultDashboardName.
        /// </summary>
        public const string DefaultDashbod = "API Monitoring";

        public const string AvgResponseEndpoint = "/api/plots/AvgResponse";
        public const string AvgRespResource = "AvgResponse";

        public const string ReqPerSecEndpoint = "/api/plots/ReqPerSecond";
        public const string ReqPerSecResource = "ReqPerSecond";

        public const string BackColor = "#01449e"; //Blue

        public const string TableEndpoint = "/api/plots/PublishingLogsGrid";
        public const string TableResource = "PublishingLogsGrid";

        public const string PieEndpoint = "/api/plots/PieChart";
        public const string PieResource = "PieChart";

        public const string LineEndpoint = "/api/plots/LineChart";
        public const string LineResource = "LineChart";

        public const string BarEndpoint = "/api/plots/BarChart";
        public const string BarResource = "BarChart";

        public const string Dashboards = "Dashboards";
    }
}
