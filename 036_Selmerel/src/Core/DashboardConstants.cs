/*
 * Holds filter labels, colors, column names and SQL fragments for dashboard filtering as const
 * strings. Values such as Method, Url and Status match their ApiLogConstants counterparts, but
 * they are separate constants.
 */
namespace Selmerel.Core
{
    public class DashboardConstants
    {
        public const string DashboardAdvancedFilterAll= "All";
        public const string DashboardAdvancedFilterColor4d82b8= "#4d82b8";
        public const string DashboardAdvancedFilterColorf4f7f90= "#f4f7f90";
        public const string RequestIP = "RequestIP";
        public const string ClientIP = "ClientIP";
        public const string Where = "WHERE";
        public const string All = "All";
        public const string Method = "Method";
        public const string ServerName = "ServerName";
        public const string ServerLog = "ServerLog";
        public const string AllServers = "All Servers";
        public const string RequestContentType = "RequestContentType";
        public const string ResponseContentType = "ResponseContentType";
        public const string Url = "Url";
        public const string Status = "Status";
        public const string ResponseSize = "ResponseSize";
        public const string DurationMilliSeconds = "DurationMilliSeconds";
        public const string And = "AND";
        public const string ApiLogTypeIncoming = "[LogType] = 1";
        /// <summary>
        /// string.Format fills {0}, so "abc" gives "%abc%", a LIKE pattern that matches the text
        /// anywhere within a value.
        /// </summary>
        public const string LikeFormat = "%{0}%";
    }
}
