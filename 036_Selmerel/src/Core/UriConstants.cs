/*
 * String constants for URI-related features: parameter and setting keys, chart identifiers, and
 * the titles and axis captions for request charts. Most values match their constant names, but
 * some are display text with spaces. Because these are const strings, the compiler copies each
 * value into the code that uses it, so any edit needs that code rebuilt.
 */
namespace Selmerel.Core
{
    public static class UriConstants
    {
        /// <summary>
        /// From here to RootPath, changing a value changes the key every user matches, while
        /// renaming a constant leaves the key the same.
        /// </summary>
        public const string TargetFilePath       = "TargetFilePath";
        public const string TargetFileName       = "TargetFileName";
        public const string FileTypes            = "FileTypes";
        public const string RequestId            = "RequestId";
        public const string Method               = "Method";
        public const string Resource             = "Resource";
        public const string WhereClause          = "WhereClause";
        /// <summary>
        /// LineChart, PieChart and BarChart pair with the TitleLineChart, TitlePieChart and
        /// TitleBarChart captions further down.
        /// </summary>
        public const string LineChart            = "LineChart";
        public const string PieChart             = "PieChart";
        public const string BarChart             = "BarChart";
        public const string ApiDashboardDep      = "ApiDashboardDep";
        public const string Deploy               = "Deploy";
        public const string DeploymentId         = "DeploymentId";
        public const string ProjectCatalogId     = "ProjectCatalogId";
        public const string PublishingLogsGrid   = "PublishingLogsGrid";
        public const string TotalRequest         = "TotalRequest";
        public const string ReqPerSecond         = "ReqPerSecond";
        public const string AvgResponse          = "AvgResponse";
        public const string URL                  = "URL";
        public const string Server               = "Server";
        public const string LoggedAt             = "LoggedAt";
        /// <summary>
        /// The value contains a space and parentheses, so it reads as a caption rather than an
        /// identifier like its neighbours.
        /// </summary>
        public const string DurationMs           = "Duration (ms)";
        public const string CreateDtTm           = "CreateDtTm";
        /// <summary>
        /// The three Title values and the axis captions below are English display text.
        /// </summary>
        public const string TitleLineChart       = "Average Response Duration over time";
        public const string TitlePieChart        = "Requests by Response Status";
        public const string TitleBarChart        = "Requests over time";
        public const string YAxisBarChart        = "Number of Requests";
        /// <summary>
        /// This is a single non-breaking space, so the caption is not an empty string but shows no
        /// visible text; XAxisLineChart uses the same value.
        /// </summary>
        public const string XAxisBarChart        = "\u00a0";
        public const string YAxisLineChart       = "Average Response Time (ms)";
        public const string XAxisLineChart       = "\u00a0";
        public const string AccessPermission     = "AccessPermission";
        public const string TimeToLive           = "TimeToLive";
        public const string EncryptFile          = "EncryptFile";
        public const string IsTempDirectory      = "IsTempDirectory";
        public const string TargetDirectory      = "TargetDirectory";
        public const string TargetDestinationPath= "TargetDestinationPath";
        public const string RecursiveAction      = "RecursiveAction";
        public const string SharedConnectionName = "SharedConnectionName";
        public const string RootPath             = "RootPath";

		/// <summary>
		/// This holds an absolute documentation web address, not a short key like the other
		/// members.
		/// </summary>
		public const string HelpLinkQueryParam = "https://docs.vendor.example/projects/data-services/en/latest/develop/enable-filter-and-sort-functionalities.html";
    }
}
