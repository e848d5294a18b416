/*
 * Shared string constants for REST handling: element names in response and request records, header
 * field names, lower-case authentication field names, paging and sorting names, and setting keys.
 */
namespace  Selmerel.Transfer.Dataflow
{
	public class RestConstants
	{
		/// <summary>
		/// Used as child and field names within records, for example SetCachedFlag looks up the
		/// ResponseInfo child by this name.
		/// </summary>
		public const string STR_ResponseInfo = "ResponseInfo";
		public const string STR_RequestInfo = "RequestInfo";
		public const string STR_HttpStatusCode = "HttpStatusCode";
		public const string STR_HttpStatusDescription = "HttpStatusDescription";
		public const string STR_Content = "Content";
		public const string STR_RawBytes = "RawBytes";
		//Header Constants
		public const string STR_HeaderName = "Name";
		public const string STR_HeaderValue = "Value";
		public const string STR_HeaderCollName = "Headers";
		public const string STR_ContentType = "ContentType";
		public const string STR_ContentEncoding = "ContentEncoding";
		public const string STR_ResponseUrl = "ResponseUrl";
		public const string STR_ContentLength = "ContentLength";

		/// <summary>
		/// These lower-case values match OAuth 2.0 parameter names, and wire names like these are
		/// compared case-sensitively.
		/// </summary>
		public const string STR_User = "user";
		public const string STR_Username = "username";
		public const string STR_Password = "password";
		public const string STR_ClientId = "client_id";
		public const string STR_RefreshToken = "refresh_token";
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
		public const string STR_Ascending = "asc";
		public const string STR_Descending = "desc";
		public const string STR_Offset = "Offset";
		public const string STR_OKStatus = "OK";
		public const string STR_Limit = "Limit";
		public const string STR_Cursor = "Cursor";
		public const string STR_NextUrl = "NextUrl";
		public const string STR_Collection = "Collection";
		public const string STR_ApplicationHtml = "application/html";
		/// <summary>
		/// A static field rather than a const, so it is read at run time; it holds a JSON sample
		/// with an empty ErrorMessage and an empty AdditionalInfo.
		/// </summary>
		public static string STR_DefaultErrorLayoutSample = "{\"ErrorMessage\":\"\",\"AdditionalInfo\":\"\"}";
		public const string Underscore = "_";
		public const string Authorization = "Authorization";
		public const string Str_Resource = "resource";
		/// <summary>
		/// Set to true on the ResponseInfo child by SetCachedFlag when a response comes from the
		/// ETag cache.
		/// </summary>
		public const string IsCachedResponse = "IsCachedResponse";
		public const string RefreshTokenExpiresIn = "refresh_expires_in";
		public const string GenerateTestFlow = "GenerateTestFlows";
		public const string AsyncTestFlowConnection = "AsyncTestFlowConnection";
		public const string SyncTestFlowConnection = "SyncTestFlowConnection";
	}
}
