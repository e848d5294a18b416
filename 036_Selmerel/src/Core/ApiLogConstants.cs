/*
 * Holds the string keys, labels and literal values used around API call logs, plus CHAR_SIZE and
 * two media types, all as compile-time constants. The class has no state or methods. Each member
 * is a public const, so its value is copied into any code that reads it, and callers built against
 * an older value keep that value until they are rebuilt.
 */
namespace Selmerel.Core
{
    public class ApiLogConstants
    {
        /// <summary>
        /// The value 2 matches sizeof(char) in .NET, where each char is one UTF-16 code unit of two
        /// bytes.
        /// </summary>
        public const int CHAR_SIZE = 2;

        public const string ApiLog = "ApiLog";
        public const string ClearSearch = "ClearSearch";
        public const string DateRange = "DateRange";
        public const string Next16 = "Next16";
        public const string Previous16 = "Previous16";
        public const string ShowSearch = "ShowSearch";
        public const string ApiLogTag = "ApiLogTag";
        public const string SearchResults = "SearchResults";
        public const string LogId = "LogId";
        public const string ApiLogSearchBox = "ApiLogSearchBox";
        /// <summary>
        /// This value and the next one contain spaces, so unlike most neighbouring values they
        /// cannot double as identifiers.
        /// </summary>
        public const string ApiLogSearch = "Api Log Search";
        public const string SearchApiLogs = "Search Api Logs";
        public const string delete = "delete";
        public const string ServerName = "ServerName";
        public const string ErrorInfo = "ErrorInfo";
        public const string CreateDtTm = "CreateDtTm";
        public const string Method = "Method";
        public const string Url = "Url";
        public const string RequestContentType = "RequestContentType";
        public const string ResponseContentType = "ResponseContentType";
        public const string ResponseSize = "ResponseSize";
        public const string CallBackUrl = "CallBackUrl";
        public const string Request = "Request";
        public const string Response = "Response";
        public const string ApiLogs = "ApiLogs";
        public const string ResponseApiLogs = "ResponseApiLogs";
        public const string Host = "Host";
        public const string Resource = "Resource";
        public const string HttpVersion = "HttpVersion";
        public const string ClientIp = "ClientIp";
        public const string RemoteIp = "RemoteIp";
        public const string RequestHeaderSize = "RequestHeaderSize";
        public const string ResponseHeaderSize = "ResponseHeaderSize";
        public const string BodySize = "BodySize";
        public const string ContentSize = "ContentSize";
        public const string ProtocolVersion = "ProtocolVersion";
        public const string ResponseId = "ResponseId";
        public const string ResponseReceivedAt = "ResponseReceivedAt";
        public const string SerializedObject = "SerializedObject";
        public const string Copied = "Copied";
        /// <summary>
        /// X-Error and X-Error-Code are custom header names; the X- prefix marks them as names not
        /// defined by the HTTP standard.
        /// </summary>
        public const string XErrorHeader = "X-Error";
        public const string XErrorCodeHeader = "X-Error-Code";

        public const string _token = "_token";
        public const string Error_502 = "502 Error";
        public const string ZeroIpv4 = "0.0.0.0";
        public const string Zero = "0";
        public const string OnePointOne = "1.1";
        /// <summary>
        /// OR, like and LOWER are SQL keywords and a SQL function name held as bare text with no
        /// surrounding spaces, so any code that joins them into a query must add its own spacing.
        /// </summary>
        public const string OR = "OR";
        public const string Status = "Status";
        public const string like = "like";
        public const string DurationMilliSeconds = "DurationMilliSeconds";
        public const string Protocol = "Protocol";
        public const string RequestTime = "RequestTime";
        public const string Content_Type = "Content-Type";
        public const string Date = "Date";
        public const string error = "error";
        public const string LocalHost = "127.0.0.1";
        public const string LOWER = "LOWER";
        public const string DisplayLogs = "DisplayLogs";
        public const string LogType = "LogType";
        public const string Date_Range = "Date Range:";
        public const string Show_Logs = "Show Logs:";
        /// <summary>
        /// The value "ExportExcel" does not follow the field name ExportToExcel16, so string
        /// matching must use the value and not the name.
        /// </summary>
        public const string ExportToExcel16 = "ExportExcel";
        public const string Export_Logs_To_Xlsx = "Export Logs To Excel";
        public const string ExportApiLogs = "ExportApiLogs";
        public const string _Logs = "_Logs";
        public const string Error_witing_LogData= "Error Occured Adding Authorization Log Data";

        /// <summary>
        /// Both values are the application/http media type, whose msgtype parameter says whether
        /// the body holds a serialized HTTP request or a response message.
        /// </summary>
        public const string HttpApplicationResponse = "application/http;msgtype=response";
        public const string HttpApplicationRequest = "application/http;msgtype=request";
    }
}
