/*
 * Formats localized trace messages for REST request handling and passes them to the flow runtime
 * context with a severity. The messages cover the request body, the call target, retries,
 * timeouts, token handling, redirects, ETags, uploads and downloads. Retry count, timeout, delay
 * and names are read from the item settings held alongside the context. Each method stands alone
 * and needs no particular call order; when the context is null, no trace is written.
 */
using System;
using System.Linq;
using Selmerel.Core;
using Selmerel.Localization;
using Selmerel.Transfer;
using RestSharp;


namespace Selmerel.DataTransfer.REST
{
	public class RestInvokerTraceWriter
	{
		/// <summary>
		/// Receives every trace; the null-conditional calls below mean a missing context makes each
		/// method write nothing.
		/// </summary>
		private readonly IFlowRuntimeContext Context;

		/// <summary>
		/// Source of the retry count, timeout, delay, item name and shared connection name placed
		/// into the messages.
		/// </summary>
		private readonly DataflowItemDataRestOpenApi ItemData;

		public RestInvokerTraceWriter(IFlowRuntimeContext context, DataflowItemDataRestOpenApi itemData)
		{
			Context = context;
			ItemData = itemData;
		}

		internal void WriteAddBodyTrace(RestRequest request)
		{
			// Takes the first parameter of type RequestBody; the `is { } msg` pattern matches only
			// a non-null value, so a request without a body, or with a null body value, produces
			// no trace.
			if (request.Parameters.FirstOrDefault(x => x.Type is ParameterType.RequestBody)?.Value is { } msg)
			{
				// Uses the request-trace channel rather than AddTrace, passing the message and the
				// body text (via ToString) as separate arguments.
				Context?.AddRestApiRequestTrace(Localizable.Messages.SendingRequestToServerWithBody.Text, msg.ToString());
			}
		}
		internal void WriteMakeCallTrace(RestApiContext requestContext)
		{
			// The call target is formatted and traced only while this flag is on, so the URL join
			// below is skipped otherwise.
			if (JaldaLinContext.IsQaOrDebugOrInstrumentationOn)
			{
				// The logged address is the client's base URL in its original string form joined
				// with the resolved resource.
				Context?.AddTrace(
					String.Format(Localizable.Messages.MakingCallToResourceP0.Text, 
					RestApiHelper.JoinPath(false, requestContext.RestClient.Options.BaseUrl.OriginalString, requestContext.ResolvedResource)),
					TraceSeverity.Debug);
			}
		}
		internal void WriteRetriesExaustedTrace(RestApiContext requestContext)
		{
			Context?.AddTrace(String.Format(Localizable.Messages.RequestRetriesOfP0ExaustedForP1MovingOn.Text, ItemData.NumberOfRetries, requestContext.ResolvedResource), TraceSeverity.Warning);
		}
		internal void WriteRequestingNewToken()
		{
			Context?.AddTrace(Localizable.Messages.RequestingNewToken.Text, TraceSeverity.Warning);
		}
		internal void WriteRequestExceededTimeoutTrace(RestApiContext requestContext)
		{
			// Reports Attempts + 1, so with Attempts at 0 the message shows attempt 1 out of
			// NumberOfRetries, followed by the resource and the delay.
			Context?.AddTrace(String.Format(Localizable.Messages.RequestExceededTimeoutOfP0P1P2P3P4.Text, ItemData.TimeoutMilliseconds, requestContext.Attempts + 1, ItemData.NumberOfRetries, requestContext.ResolvedResource, ItemData.DelayBetweenRetries), TraceSeverity.Warning);
		}
		internal void WriteRequestFailedRetryingTrace(RestApiContext requestContext)
		{
			// Uses the same one-based attempt number as the timeout trace but is written at Error
			// severity.
			Context?.AddTrace(string.Format(Localizable.Messages.RequestFailedRetryingP0P1P2P3.Text, requestContext.Attempts + 1, ItemData.NumberOfRetries, requestContext.ResolvedResource, ItemData.DelayBetweenRetries), TraceSeverity.Error);
		}
		internal void WriteDublicateParameterTrace(string aPIKey)
		{
			// The format string comes from Localizable.Strings rather than a Messages entry, and
			// takes the key, the item name and the shared connection name in that order.
			string msg = String.Format(Localizable.Strings.OverridingDublicateParam, aPIKey, ItemData.Name, ItemData.SharedConnectionName);
			Context?.AddTrace(msg, TraceSeverity.Error);
		}
		internal void WriteExpiryInfoOfToken(DateTime expiry)
		{
			// The expiry value is formatted by String.Format with default formatting for the
			// current culture.
			var trace= String.Format(Localizable.Messages.TokenHasExpired.Text, expiry);
			Context?.AddTrace(trace, TraceSeverity.Error);
		}
		internal void WriteAccessTokenNotConfigured()
		{
			Context?.AddTrace(Localizable.Messages.AccessTokenNotConfigured.Text, TraceSeverity.Error);
		}
		internal void WriteTakingFromCache(DateTime expiry)
		{
			var trace = String.Format(Localizable.Messages.TokenReusedFromCache.Text, expiry);
			Context?.AddTrace(trace, TraceSeverity.Warning);
		}
		internal void WriteAddingGeneratedTokenToCache(DateTime expiry)
		{
			var trace = String.Format(Localizable.Messages.TokenAddedToCache.Text, expiry);
			Context?.AddTrace(trace, TraceSeverity.Warning);
		}
		internal void WriteRequestingUsingRefreshingToken()
		{
			Context?.AddTrace(Localizable.Messages.RequestingNewTokenRefresh.Text, TraceSeverity.Warning);
		}

		internal void WriteRedirectWithoutAuth(int limit)
		{
			string msg = string.Format(Localizable.Messages.RedirectWithoutAuth.Text, limit);
			Context?.AddTrace(msg, TraceSeverity.Warning);
		}

		internal void WriteRedirectWithAuth(int limit)
		{
			string msg = string.Format(Localizable.Messages.RedirectWithAuth.Text, limit);
			Context?.AddTrace(msg, TraceSeverity.Warning);
		}

		internal void WriteRedirecting(int count, int total,string url)
		{
			var msg = String.Format(Localizable.Messages.Redirecting.Text, count, total, url);
			Context?.AddTrace(msg, TraceSeverity.Warning);
		}
		internal void WriteNotModified()
		{
			Context?.AddTrace(Localizable.Strings.ApiReturnedNotModified, TraceSeverity.Warning);
		}

		internal void EtagNotInCache()
		{
			Context?.AddTrace(Localizable.Strings.EtagNotInCache, TraceSeverity.Warning);
		}
		internal void EtagRecievedSendingUpdate()
		{
			Context?.AddTrace(Localizable.Strings.EtagRcvd, TraceSeverity.Warning);
		}

		internal void Etag412()
		{
			Context?.AddTrace(Localizable.Strings.ApiReturned412, TraceSeverity.Warning);
		}

		internal void FileAddedToBodyForUpload(string filepath)
		{
			Context?.AddTrace(String.Format(Localizable.Strings.FileAddedToBodyForUpload, filepath), TraceSeverity.Debug);
		}

		internal void DownloadedFileSavedTo(string filepath)
		{
			Context?.AddTrace(
				String.Format(Localizable.Strings.DownloadedFileSavedTo, filepath), 
				TraceSeverity.Warning);
		}

		internal void TextAddedToBody(string text)
		{
			// Null, empty or whitespace-only text produces no trace at all.
			if (string.IsNullOrWhiteSpace(text)) return;
			// Keeps at most the first 10 characters and always appends "...": "abcdefghijklmno"
			// becomes "abcdefghij..." and "abc" becomes "abc...".
			text = text.Length < 10 ? text : text.Substring(0, 10);
			var msg = text + "...";
			Context?.AddTrace(String.Format(Localizable.Strings.TextAddedToBody, msg), TraceSeverity.Debug
			);
		}
	}
}
