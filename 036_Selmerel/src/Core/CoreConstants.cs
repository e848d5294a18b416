/*
 * Gathers the shared constants of the core layer: server ports and URLs, product and version text,
 * HTTP content types and header names, OpenAPI and JWT settings keys, format strings with {0}
 * placeholders, and many short keys and separators. Most members are const, so their values are
 * fixed at compile time and can build on each other, as LorlaviaServerTitle builds on ProductName.
 * The three URL fields are not const because they interpolate an int port. Two of them are
 * instance fields and so need a CoreConstants object, while DepServerUrl is static.
 */
using System;

namespace Selmerel.Core
{
    public class CoreConstants
    {
        #region Constants

        /// <summary>
        /// The URL fields below read IntegrationServerPort, so changing it moves all three URLs
        /// together.
        /// </summary>
        public const int DataServicesServerPort = 9265;
        public const int IntegrationServerPort = 9264;

        public readonly string AS2ServerURI = $"https://localhost:{IntegrationServerPort}/as2";

        /// <summary>
        /// Same base as DepServerUrl, but without the trailing slash and stored per instance rather
        /// than statically.
        /// </summary>
        public readonly string ApiPathPrefix = $"https://localhost:{IntegrationServerPort}";

        public static readonly string DepServerUrl = $"https://localhost:{IntegrationServerPort}/";

        public const string ProductName = "Data Pipeline Builder";

        public const string LorlaviaMajorVersionNumber = "11.2";

        /// <summary>
        /// Alias of LorlaviaMajorVersionNumber; both must stay equal, so change only the number
        /// constant.
        /// </summary>
        public const string LorlaviaMajorVersion = LorlaviaMajorVersionNumber;

        public const string DocspireMajorVersion = "1";
        public const string Parent = "__Parent";
        public const string FileSlashSlash="file://";
        public const string UrlEqualTo = "URL = ";
        public const string CompressionMethod = "gzip";

        /// <summary>
        /// APIJSON and JSON_Body hold the same text, as do JsonContentType and JsonFormat below;
        /// each pair is two separate constants, so editing one leaves the other unchanged.
        /// </summary>
        public const string APIJSON = "JSON_Body";
        public const string JSON_Body = "JSON_Body";
        public const string Headers = "Headers";

        public const string Host = "Host";

        public const string STR_ResquestInfo = "RequestInfo";
        public const string ResponseInfo = "ResponseInfo";
        public const string APIRoot = "root";

        public const string ArchiveBuilder = "Archive Builder";
        public const string APIDataa = "__data__";
        public const string TrialStartedURL = "https://trial.vendor.example/";
        public const string item = "item";
        public const string ContentType = "Content-Type";
        public const string Content = "Content";

        public const string GraphQLContentType = "GraphQL";

        #region Content Types

        public const string JsonContentType = "application/json";
        public const string RawContentType = "Raw";
        public const string MultipartContentType = "multipart/form-data";
        public const string JsonFormat = "application/json";
        public const string TextContentType = "application/text";
        public const string TextPlainContentType = "text/plain";
        public const string Tls12SecurityProtocol = "Tls12";
        public const string XmlFormat = "text/xml";

        /// <summary>
        /// Unlike XmlFormat, this value carries the charset parameter, so an equality comparison
        /// with a bare "text/xml" does not match.
        /// </summary>
        public const string XmlContentType = "text/xml;charset=utf-8";
        public const string JavaScriptContentType = "application/javascript";
        public const string HTMLContentType = "text/html";
        public const string number = "number";

        public const string AllContentType = "*/*";
        public const string ApplicationFormContentType = "application/x-www-form-urlencoded";
        public const string ApplicationGraphQLContentType = "application/graphql";

        #endregion Content Types

        public const string OutputValue = "Value";
        /// <summary>
        /// "G15" is a .NET standard numeric format meaning general form with up to 15 significant
        /// digits, so 1.0/3 formats as 0.333333333333333.
        /// </summary>
        public const string G15Format = "G15";

        public const string STR_ErrorMessage = "ErrorMessage";
        public const string STR_AdditionalInfo = "AdditionalInfo";
        public const string SharedAction = "SharedAction";

        public const string GenerateTestFlowsSessionTitle = "Generating TestFlows";
        public const string LorlaviaServerApiPath = "/swagger/v1/swagger.json";
        /// <summary>
        /// Resolves at compile time to "Data Pipeline Builder Server".
        /// </summary>
        public const string LorlaviaServerTitle = $"{ProductName} Server";
        /// <summary>
        /// nameof gives only the final identifier, so this is "Selmerel.DataContracts.xml" whatever
        /// namespace holds DataContracts.
        /// </summary>
        public const string DataContractsXmlPath = $"{nameof(Selmerel)}.{nameof(DataContracts)}.xml";
        /// <summary>
        /// nameof(Selmerel) yields "Selmerel", so the value is
        /// "Selmerel.TransferServiceWebApi.xml".
        /// </summary>
        public const string SelmerelTransferWebApiPath = $"{nameof(Selmerel)}.TransferServiceWebApi.xml";
        /// <summary>
        /// A composite format string in which string.Format replaces {0}; for example, "P1" gives
        /// "AS2 Listener scheduled for Partner: P1".
        /// </summary>
        public const string AS2ListenerScheduled = "AS2 Listener scheduled for Partner: {0}";

        /// <summary>
        /// Both values are colon-separated paths: a JwtToken section followed by SecretKey or by
        /// Issuer.
        /// </summary>
        public const string JwtTokenSecurityKey = "JwtToken:SecretKey";
        public const string JwtTokenSecurityIssuer = "JwtToken:Issuer";
        public const string LorlaviaApiVersion = "v1";
        /// <summary>
        /// Resolves to "Selmerel Integration Server" through nameof on the namespace.
        /// </summary>
        public const string LorlaviaServerDescription = $"{nameof(Selmerel)} Integration Server";
        public const string OpenApiSecuritySchemeDecription = "Please enter into field the word 'Bearer' following by space and JWT";
        public const string SecurityDefinitionName = "Bearer";
        public const string SecuritySchemeName = "Authorization";
        /// <summary>
        /// SecurityDefinitionName and OpenApiSecuritySchemeID share the value "Bearer", while the
        /// lowercase bearer below differs by case, so an ordinal comparison treats them as
        /// different.
        /// </summary>
        public const string OpenApiSecuritySchemeID = "Bearer";
        public const string OpenApiSecurityScheme = "oauth2";
        public const string OpenApiSecurityDefinitionName = "OAuth2";
        public const string ApiPrefix = "api";

        public const string Https = "https://";
        public const string HttpsCaps = "HTTPS://";
        public const string Http = "http://";
        public const string bearer = "bearer";

        public const string NA = "N/A";
        public const string Slash = "/";
        /// <summary>
        /// The value is two forward slashes; Slash holds the single "/".
        /// </summary>
        public const string ForwardSlash = "//";
        public const string BackSlash = "\\";
        public const string Quote = "\"";
        public const char CharBackSlash = '\\';
        public const char SlashChar = '/';
        public const string RestApiFolders = "API Flow";
        public const string RestDepFolders = "DeploymentConfig";
        public const string Underscore = "_";

        public const string DefaultCallbackUrl = "http://localhost:8050/";
        public const string ResponseTypeCode = "code";
        public const string RequestUriTolong = "Request URI Too Long";

        public const string HttpversionNotSupported = "HTTP Version Not Supported";
        public const int MaxLengthOfTextOnNode = 259;
        public const int REST_INPUT_POSITION_X = 10;
        public const int REST_OUTPUT_POSITION_X = 400;
        /// <summary>
        /// The braces wrap a name rather than a number, so string.Format would throw a
        /// FormatException if this text were used as its format string.
        /// </summary>
        public const string DummyDepPrefixInApiFlow = "/{PrefixOfDep}/";
        /// <summary>
        /// The flags are stored as the lowercase strings "true" and "false", which bool.Parse
        /// accepts because it ignores case.
        /// </summary>
        public const string DepEnable = "true";
        public const string DepDisable = "false";

        public const string RestErrorFolder = "Shared Action";
        public const string ErrorHandlerFile = "ErrorHandler";
        public const string InfoGridConstName = "Info";
        public const string Security = "Security";
        public const string User = "User";
        public const string RootRole = "ROOT";
        public const string AdminUser = "admin";
        public const string AdminUserDefaultEmail = $"{AdminUser}@company.example";
        public const string Roles = "Roles";
        public const string APIProducts = "API Products";
        
        public const string Error = "Error";
        public const string OctetStreamContentType = "application/octet-stream";
        public const string File = "file";
        public const string Filename = "filename";
        public const string Domain = "domain";
        public const string STR_RequestId = "RequestID";
        public const string STR_Url = "RequestURL";
        public const string STR_Method = "HTTPMethod";
        public const string Id = "Id";

        public const string HeaderUserAgent = "User-Agent";
        public const string HeaderConnection = "Connection";
        public const string Accepts = "Accept";
        public const string OpenVerificationTabOutputWindow = "Open Verify Tab";

        public const string LocalIPAddress = "LocalIPAddress";
        public const string LocalPort = "LocalPort";
        public const string RemotePort = "RemotePort";
        public const string Protocol = "Protocol";
        public const string Scheme = "Scheme";
        public const string IsHTTPS = "IsHTTPS";
        public const string ContentLength = "ContentLength";
        public const string Content_Length = "Content-Length";

        //Authentication
        public const string IsHttps = "IsHttps";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string MiddleName = "MiddleName";
        public const string UserName = "UserName";

        public const string EmailAddress = "EmailAddress";
        public const string EmailConfirmed = "EmailConfirmed";
        public const string IsLockedOut = "IsLockedOut";
        public const string ProjectFolderConnections = "Shared Connections";
        public const string Parameters = "Parameters";
        public const string Connection = "Connection";
        public const string Close = "Close";
        public const string PublishingDashboardGraphs = "PublishingDashboardGraphs";
        public const string RequestTime = "RequestTime";
        public const string DurationMilliSeconds = "DurationMilliSeconds";
        public const string Status = "Status";
        public const string HttpStatusCode = "HttpStatusCode";
        public const string GraphConfig = "GraphConfig";
        public const string GraphItemData = "GraphItemData";
        public const string document = "document";
        public const string plots = "plots";
        /// <summary>
        /// nameof returns the member's own identifier, so the value is "RemotePath". Renaming the
        /// field renames the value too, and the same holds for Output, Input, Data, Hide and ETag.
        /// </summary>
        public const string RemotePath = nameof(RemotePath);
        public const string sort_by = "sort_by";
        public const string STR_Cursor = "Cursor";
        public const string Body = "Body";
        public const string Output = nameof(Output);
        public const string Input = nameof(Input);
        public const string Data = nameof(Data);
        public const string ColumnName = "Column Name";
        public const string DataType = "DataType";
        public const string DefaultCallbackUrlhttps = $"{Https}localhost:8050/";
        public const string LocationHeader = "Location";
        public const string STR_GitConnectInfoKey = "GitConnectInfoKey";
        public const string STR_CmdDotExe = "cmd.exe";
        public const string STR_Limit = "Limit";
        public const string STR_Dot = ".";
        public const string STR_TextContinuationDots = "...";
        public const string STR_Space = " ";
        public const char Char_Space = ' ';
        public const char Char_DoubleQoute = '"';
        public const string STR_Underscore = "_";
        public const string STR_Colon = ":";
        /// <summary>
        /// nameof(HttpStatusCode) gives "HttpStatusCode", the same text the HttpStatusCode constant
        /// holds.
        /// </summary>
        public const string StrHttpStatusCode = nameof(HttpStatusCode);
        public const string RespContentType = "ContentType";
        /// <summary>
        /// Both are format strings whose {0} takes an id, so "Status/{0}" with 42 gives
        /// "Status/42".
        /// </summary>
        public const string StatusById = "Status/{0}";
        public const string ResultById = "Result/{0}";
        public const string CallBackUrlParamName = "callbackUrl";
        public const string CarFile = "CarFile";
        public const string BulkApiFlowDeployment = "Group Api flow Deployment";
        public const string BulkDep = "BulkDep";
        public const string TopFolder = "*";
        public const string PubUpload = "files";
        public const string Default = "Default";
        public const string ProcessingServiceName = "ProcessingServiceName";
        public const string Agent = "Agent";
        public const string OpenVerificationTab = "View verification logs";
        public const string OpenVerificationTabLink = FileSlashSlash + "View_verification_logs";
        public const string AgentServerComponentText = nameof(Agent);
        public const string Hide = nameof(Hide);
        /// <summary>
        /// These are the standard HTTP conditional headers. If-None-Match with a stored ETag lets a
        /// server reply 304 Not Modified, and If-Match makes a write fail with 412 Precondition
        /// Failed when the ETag no longer matches.
        /// </summary>
        public const string ReterivalEtagHeader = "If-None-Match";
        public const string UpdateEtagHeader = "If-Match";
        public const string ETag = nameof(ETag);
        public const string ApiFlow = "ApiFlow";
        public const string RestConnection = "Connection";
        public const string Variables = "Variables";
        public const string ServerDbInfo = "ServerDbInfo";
        /// <summary>
        /// "[]" and "{}" are the JSON texts of an empty array and an empty object.
        /// </summary>
        public const string EmptyArray = "[]";
        public const string EmptyObj = "{}";

        public const string Dp = "DP_";
        /// <summary>
        /// Evaluates to "Categories": {0} with the quotes kept; string.Format then puts its
        /// argument after the colon and space.
        /// </summary>
        public const string ApiCategoriesFormat = "\"Categories\": " + "{0}";
        public const char SingleQuote = '\'';
        public const char DoubleQuote = '"';
        /// <summary>
        /// An anchored regex for a cell address: one or more letters, any leading zeros, then a row
        /// number of at least 1. "A1" and "AB012" match. "B0" fails because no [1-9] digit is left
        /// once 0* has matched the zero, and "1A" fails at its first character.
        /// </summary>
        public const string ExcelStartAddressFormat = @"^[a-zA-Z]+0*[1-9]\d*$";
        public const string Curl = "curl";

        /// <summary>
        /// A format string whose {0} takes the count, so 3 yields "Searching for new email, found 3
        /// emails".
        /// </summary>
        public const string SearchingForNewEmail = "Searching for new email, found {0} emails";
        public const string FoundNewEmail = "Found new email";

        public const string And = "AND";
        public const char AmpersandChar = '&';
        public const string Ampersand = "&";
        public const string FlowName = "Flow Name";
        public const string Endpoints = "Endpoints";
        public const string SelectedEndpoint = "SelectedEndpoint";
        public const string NewConnection = "<New Connection>";
        public const string RequstingForEmails = "Requesting for emails";

        #region AI Model Constants

        public const string OrganizationIdHeader = "X-Organization-Id";
        public const string UserEmailHeader = "X-User-Email";
        public const string AiTokenLimitHeader = "X-Token-Limit";

        #endregion

        #endregion
        public const string HttpUserKey = "Internal.User";
    }
}
