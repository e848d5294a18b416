/*
 * Carries the request id, HTTP method and URL used to fill a TraceItemRt. The values are either
 * passed directly or read from a data object's "HTTPMethod", "RequestURL" and "RequestID" entries.
 * A null data object or a missing entry falls back to the RestMethod.None description, an empty
 * string and 0.
 */
namespace Selmerel.Core
{
	/// <summary>
	/// Used for initializing <see cref="TraceItemRt"/> object
	/// </summary>
	public class RtLogsContext
	{
		public RtLogsContext(long requestId, string method, string resource)
		{
			SetValues(requestId, method, resource);
		}

		public RtLogsContext(IDataObject dataObject)
		{
			if (dataObject == null)
			{
				SetValues(0, EnumProcessor.GetDescription(RestMethod.None), string.Empty);
				return;
			}

			// Each getter handles its own missing entry, so one absent key does not affect the
			// other two values.
			Method = GetMethod(dataObject);
			Resource = GetResource(dataObject);
			RequestId = GetRequestId(dataObject);
		}

		public long RequestId { get; set; }
		public string Method { get; set; }
		public string Resource { get; set; }

		private static string GetMethod(IDataObject dataObject)
		{
			var method = dataObject.GetValueSafe("HTTPMethod");
			return (method != null) ? method.ToString() : EnumProcessor.GetDescription(RestMethod.None);
		}

		private static string GetResource(IDataObject dataObject)
		{
			var resource = dataObject.GetValueSafe("RequestURL");
			return (resource != null) ? resource.ToString() : string.Empty;
		}

		private static long GetRequestId(IDataObject dataObject)
		{
			var requestId = dataObject.GetValueSafe("RequestID");
			if (requestId != null)
			{
				// A numeric string such as "42" converts to 42, but a non-numeric value throws
				// FormatException, which is not caught here.
				return Convert.ToInt64(requestId);
			}

			return 0;
		}

		private void SetValues(long requestId, string method, string resource)
		{
			RequestId = requestId;
			Method = method;
			Resource = resource;
		}
	}
}
