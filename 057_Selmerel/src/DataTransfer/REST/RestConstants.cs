/*
 * Shared names and values for the REST transfer code: response and request info field keys,
 * authentication and OAuth field names, sort and pagination keys, cURL import patterns and flags,
 * AS2 setting keys, punctuation, and dialog sizes. Most members are const, so their values are
 * copied into calling code when it compiles. STR_DefaultErrorLayoutSample and BodyTypeIdentifiers
 * are static fields and are read at run time.
 */
namespace Selmerel.DataTransfer.REST
{
    public class RestConstants
    {
        /// <summary>
        /// A JSON sample with two string properties, ErrorMessage and AdditionalInfo, both empty.
        /// </summary>
        public static string STR_DefaultErrorLayoutSample =
            "{\"ErrorMessage\":\"\",\"AdditionalInfo\":\"\"}";
        /// <summary>
        /// Keys for response and request information, such as status code and description, content,
        /// raw bytes, headers given as Name and Value pairs, content type and encoding, URL and
        /// length.
        /// </summary>
        public const string STR_ResponseInfo = "ResponseInfo";
        public const string STR_EmptyResponseInfo = "EmptyResponseInfo";
        public const string STR_PortalRole = "PortalRole";
        public const string STR_CustomMessage = "CustomMessage";
        public const string STR_RequestInfo = "RequestInfo";
        public const string STR_HttpStatusCode = "HttpStatusCode";
        public const string STR_HttpStatusDescription = "HttpStatusDescription";
        public const string STR_Content = "Content";
        public const string STR_RawBytes = "RawBytes";
        public const string STR_HeaderName = "Name";
        public const string STR_HeaderValue = "Value";
        public const string STR_HeaderCollName = "Headers";
        public const string STR_ContentType = "ContentType";
        public const string STR_ContentEncoding = "ContentEncoding";
        public const string STR_ResponseUrl = "ResponseUrl";
        public const string STR_ContentLength = "ContentLength";

        //***********Authentication Constants**************
        public const string STR_User = "user";
        /// <summary>
        /// The lowercase underscore names such as grant_type, client_id, client_secret,
        /// access_token, refresh_token, expires_in and scope are the standard OAuth 2.0 form and
        /// token field names.
        /// </summary>
        public const string STR_Username = "username";
        public const string STR_Password = "password";
        public const string STR_ClientId = "client_id";
        public const string STR_RefreshToken = "refresh_token";
        public const string STR_Status = "status";
        public const string STR_Message = "message";
        public const string STR_Error = "error";
        public const string STR_Error_Description = "error_description";
        public const string STR_GrantType = "grant_type";
        public const string STR_ClientSecret = "client_secret";
        public const string STR_Scope = "scope";
        public const string STR_State = "state";
        public const string STR_AccessToken = "access_token";
        public const string STR_Expires = "expires";
        public const string STR_ExpiresIn = "expires_in";
        public const string STR_CacheControl = "cache-control";
        public const string STR_NoCache = "no-cache";
        public const string STR_Bearer = "Bearer";
        public const string STR_HeaderContentType = "Accept";
        public const string STR_Sort = "Sort";
        public const string STR_Filter = "Filter";
        public const string STR_SortBy = "sort_by";
        public const string STR_Redirect_Uri = "redirect_uri";
        public const string STR_Response_Type = "response_type";
        
        /// <summary>
        /// PKCE field names sent with an authorization-code request and its token exchange.
        /// </summary>
        public const string STR_Code_Challenge = "code_challenge";
        public const string STR_Code_Challenge_Method = "code_challenge_method";
        public const string STR_Code_Verifier = "code_verifier";
        //********************************
        
        public const string STR_Ascending = "asc";
        /// <summary>
        /// Sort directions pair with Sort and sort_by above, while Offset, Limit, Cursor and
        /// NextUrl name pagination styles.
        /// </summary>
        public const string STR_Descending = "desc";
        public const string STR_Offset = "Offset";
        public const string STR_Limit = "Limit";
        public const string STR_Cursor = "Cursor";
        public const string STR_NextUrl = "NextUrl";
        public const string STR_Collection = "Collection";

        public const string STR_ApplicationHtml = "application/html";
        
        public const string STR_ApplicationFormUrlEncoded = "application/x-www-form-urlencoded";

        public const string Underscore = "_";

        public const string Str_Resource = "resource";

        public const string IsCachedResponse = "IsCachedResponse";
        public const string Authorization = "Authorization";
        
        public const string STR_Authorization_Code = "authorization_code";

        public const string RefreshTokenExpiresIn = "refresh_expires_in";
        /// <summary>
        /// Content-Disposition is the HTTP header name exactly as written on the wire.
        /// </summary>
        public const string ContentDisposition = "Content-Disposition";
        public const string Curl = "curl";
        public const string STR_OKStatus = "OK";
        public const string GenerateTestFlow = "GenerateTestFlows";

        public const string STR_DeActivateUser = "De-Activate User";
        public const string STR_ActivateUser = "Activate User";

        public const string STR_ChangePassword = "change-password";
        public const string STR_ConfirmEmail = "confirm-email";
        public const string STR_Token = "token";
        public const string STR_email = "email";

        public const string STR_Login = "login";
        public const string STR_RolenameStart = "<Rolename>";
        public const string STR_RolenameEnd = "</Rolename>";

        public const string STR_ClientName = "Client Name";
        public const string STR_APIProducts = "API Product";
        public const string STR_RequestedTime = "Requested time (UTC)";
        public const string STR_GrantAccess = "Grant Access";
        public const string STR_RevokeAccess = "Revoke Access";

        public const string STR_User_Name = "User Name";
        public const string STR_Email_Address = "Email Address";
        public const string STR_Activation_Status = "Activation Status";
        public const string STR_Include = "Include";
        public const string STR_Admin = "admin";
        public const string STR_status = "Status";
        public const string AsyncTestFlowConnection = "AsyncTestFlowConnection";
        public const string SyncTestFlowConnection = "SyncTestFlowConnection";

        public const string FileNames = "FileNames";
        public const string Response_Files_dot_zip = "Response_Files.zip";
        public const string Dot_zip = ".zip";

        public const string TotalStreamSize = "Stearm-Size";
        public const string TempFilePath = "TempFilePath";

        //The following regex are used when cURL is imported
        public const string EncodedUrlRegex = "^(\\w+\\s*=\\s*(?:[^\\s&]+|)\\s*&\\s*)*\\w+\\s*=\\s*(?:[^\\s&]+|)$";
        /// <summary>
        /// Captures the uppercase method after -X, so "-X POST" yields "POST".
        /// </summary>
        public const string HttpMethodRegex = @"-X\s+([A-Z]+)";
        /// <summary>
        /// Matches an http or https URL up to the first whitespace.
        /// </summary>
        public const string ResourceUrlRegex = @"https?://[^\s]+";
        /// <summary>
        /// Matches the scheme and host only, stopping before the first slash after the scheme.
        /// </summary>
        public const string BaseUrlRegex = @"https?://[^/]+";
        /// <summary>
        /// Finds a header flag followed by a quoted Content-Type header. The value is in group 1
        /// when double-quoted and in group 2 when single-quoted.
        /// </summary>
        public const string ContentTypeRegex =
            "(?:--header|-H|-h)\\s+(?:\"Content-Type:\\s+(.*?)\"|'Content-Type:\\s+(.*?)')";
        /// <summary>
        /// Same flag and quoting rules as ContentTypeRegex, but it captures any header's full text.
        /// </summary>
        public const string HeaderRegex = "(?:--header|-H|-h)\\s+(?:\"(.*?)\"|'(.*?)')";
        /// <summary>
        /// Captures everything after the first question mark up to a double quote.
        /// </summary>
        public const string QueryParamsRegex = @"\?([^""]+)";
        /// <summary>
        /// Matches a quoted block that spans at least two line breaks and is closed by the same
        /// quote character through the \1 backreference. Group 2 holds the inner text.
        /// </summary>
        public const string BodyRegex = @"(['""])([^'""]*?(\r\n|\n|\r)(.*(\r\n|\n|\r))+?[^'""]*?)\1";

        /// <summary>
        /// Matches one double-quoted or single-quoted segment containing no quote of its own kind.
        /// </summary>
        public const string BodySeparatorRegex = "\"[^\"]*\"|'[^']*'";
        /// <summary>
        /// cURL options that carry a request body. BodyTypeIdentifiers below collects these seven.
        /// </summary>
        public const string DataUrlEncode = "--data-urlencode";
        public const string DataRaw = "--data-raw";
        public const string DataBinary = "--data-binary";
        public const string DataAscii = "--data-ascii";
        public const string Data = "--data";
        public const string DataTag = "-d";
        public const string FileTag = "-F";
        public const string WhiteSpace = "\\s";

        /// <summary>
        /// Percent-encoded forms of the curly brackets, next to their plain forms.
        /// </summary>
        public const string EncodedLeftCurlyBracket = "%7B";
        public const string EncodedRightCurlyBracket = "%7D";
        public const string LeftCurlyBracket = "{";
        public const string RightCurlyBracket = "}";
        //The above regex are used when cURL is imported
        
        public static readonly string[] BodyTypeIdentifiers =
        {
            DataUrlEncode,
            DataRaw,
            DataBinary,
            DataAscii,
            Data,
            DataTag,
            FileTag
        };

        /// <summary>
        /// Setting keys for AS2. Several constant names differ from their values, for example
        /// AS2FilePath holds "EDIFilePath", so lookups depend on the value.
        /// </summary>
        public const string AS2FilePath = "EDIFilePath";
        public const string AS2ReceiptientCertificateFilePath = "PartnerCertificateFilePath";
        public const string AS2CodeSigningFilePath = "SenderCertificateFilePath";
        public const string AS2CodeSigningPassword = "SenderCertificatePassword";
        public const string AS2DestinationUrl = "PartnerServerUrl";
        public const string AS2From = "AS2From";
        public const string AS2To = "AS2To";
        public const string AS2 = "as2";
        public const string Response = "Response";
        public const string ContentType = "ContentType";
        public const string Content = "Content";
        public const string JSON = "JSON";
        public const string AS2Response = "AS2 response";
        public const string DefaultJson = "{a:b}";

        /// <summary>
        /// AS2-From and AS2-To are the AS2 message header names, while AS2From and AS2To above are
        /// plain setting keys.
        /// </summary>
        public const string AS2HyphenFrom = "AS2-From";
        public const string AS2HyphenTo = "AS2-To";
        public const string CheckIfReceiverIdIsValid = "CheckIfReceiverIdIsValid";
        public const string CheckIfSenderIsValid = "CheckIfSenderIsValid";
        public const string Ok = "Ok";

        #region Rest Methods
        public const string Get = "Get";
        public const string Post = "Post";
        #endregion

        #region Strings
        public const string FrontSlash = "/";
        public const char FrontSlashChar = '/';
        public const string Ampersand = "&";
        public const string Whitespace = " ";
        public const string DoubleQuotes = "\"";
        public const string SingleQuotes = "\'";
        public const char SingleQuote = '\'';
        public const char DoubleQuote = '\"';
        public const string CommaWhiteSpace = ", ";
        public const int ValidNumberOfHeaders = 2;
        public const string NonWordCharacter = "\\b";
        public const int InvalidBodyMatches = 1;
        public const int FirstBodyMatchIndex = 0;
        public const string Pipe = "|";
        public const int ThreadLimit = 6;
        public const string HashSeparator = "###";
        
        public const string AS2ServerPath = "/as2/server";
        #endregion

        #region Window Size
        /// <summary>
        /// Width and height for the certificate import and cURL request dialogs.
        /// </summary>
        public const double FormImportCertWidth = 600;
        public const double FormImportCertHeight = 350;
        public const double FormAddRequestCurlWidth = 616;
        public const double FormAddRequestCurlHeight = 400;
        #endregion
    }
}
