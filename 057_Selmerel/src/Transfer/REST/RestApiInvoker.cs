/*
 * Sends a configured REST request and turns its response into either success or a
 * TransferException. InvokeAndProcessRestCall first checks for cancellation. MakeCall then traces
 * the call, waits the request's delay, executes it and follows any redirect, and ProcessResponse
 * decides what to do with the result. A timeout is retried by calling InvokeAndProcessRestCall
 * again with a higher attempt count, and a 401 caused by an expired token leads to a token refresh
 * and a repeated call. Any response whose status can't be ignored ends in an exception.
 * RestApiInvokerFactory picks the plain invoker or an ETag invoker, and RestInvokerTraceWriter
 * formats localized trace messages, writing nothing when there is no runtime context.
 */
using System;
using System.Linq;
using System.Threading;
using System.Net;
using static Selmerel.Core.JaldaLinContext;
using static Selmerel.Core.RestApiHelper;
using static Selmerel.DataTransfer.REST.RestOpenApiExtensionMethods;
using Selmerel.Transfer.Dataflow;
using Selmerel.DataTransfer.REST;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.REST.Authenticators;
using static Selmerel.Localization.Localizable;
using RestSharp;
using Parameter = RestSharp.Parameter;
using DataflowItemDataRestOpenApi = Selmerel.Transfer.Dataflow.DataflowItemDataRestOpenApi;

namespace Selmerel.Transfer.Rest
{
    public class RestApiInvoker: DisposableBase
    {
        protected readonly DataflowItemDataRestOpenApi ItemData;
        protected readonly IFlowRuntimeContext Context;
        protected readonly RestInvokerTraceWriter TraceHandler;

        public RestApiInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context)
        {
            ItemData = itemData;
            Context = context;
            TraceHandler = new RestInvokerTraceWriter(context, itemData);
        }

        /// <summary>
        /// This method can run again recursively through ProcessResponse for retries and token
        /// refreshes, and every nested call shares the same request context.
        /// </summary>
        public void InvokeAndProcessRestCall(RestApiContext requestContext)
        {
            // A null runtime context counts as not cancelled.
            if (Context?.CancellationToken.IsCancellationRequested == true)
            {
                throw new TransferException(Messages.RequestCancelled.Text);
            }

            MakeCall(requestContext);
            ProcessResponse(requestContext);
        }

        protected virtual void ProcessResponse(RestApiContext requestContext)
        {
            // A retry is a nested full call. When it returns, this call still goes on to the token
            // check and the error check, using whatever response the shared context then holds.
            if (ShouldRetryAfterTimeout(requestContext))
            {
                requestContext.IncrementAttempts();
                InvokeAndProcessRestCall(requestContext);
            }
            else
            {
                // HandleError can throw on timeouts and transport errors, or return without
                // throwing when ContinueOnRetryFailure is set.
                HandleError(requestContext);
            }

            if (CanRefreshToken(requestContext))
            {
                InvokeAndProcessRestCall(requestContext);
            }

            // This runs last, after any retry or refreshed call, and throws unless the response
            // status can be ignored.
            ProcessErrors(requestContext);
        }

        private void HandleRedirect(RestApiContext requestContext)
        {
            // A new redirect invoker is created for each call, and it decides from the response
            // content whether to redirect.
            RedirectRequestInvoker redirectRequestInvoker = new(ItemData, Context);

            if (!redirectRequestInvoker.IsRedirect(requestContext.ResponseContent))
            {
                return;
            }

            redirectRequestInvoker.Redirect(requestContext);
        }

        private void MakeCall(RestApiContext requestContext)
        {
            TraceHandler.WriteMakeCallTrace(requestContext);
            // The delay is in milliseconds and blocks the current thread.
            Wait(requestContext.Delay);
            ExecuteCall(requestContext);
            // Redirect handling runs before ProcessResponse examines the response.
            HandleRedirect(requestContext);
        }

        internal void AddAuthenticator(RestApiContext restApiContext)
        {
            // The authenticator is rebuilt from the item data, so it picks up an access token that
            // was just stored there.
            restApiContext.RestClient.Authenticator = RestApiAuthenticationBase.GetAuthenticator(restApiContext.ItemData);
        }

        private void HandleError(RestApiContext restApiContext)
        {
            // With ContinueOnRetryFailure set, no timeout or transport error is raised here, but
            // the response still passes through ProcessErrors afterwards.
            if (ItemData.ContinueOnRetryFailure)
            {
                return;
            }
            else if (restApiContext.ResponseContent.TimedOut)
            {
                throw new TransferException(Strings.RequestTimeout);
            }
            else if (restApiContext.ResponseContent.ErrorException != null)
            {
                // A transport error with a blank message and status code 0 is reported as an
                // unknown host. Otherwise the underlying exception's message is used and that
                // exception is kept as the inner exception.
                if (string.IsNullOrWhiteSpace(restApiContext.ResponseContent.ErrorMessage) && IsHostNotFound(restApiContext.ResponseContent))
                {
                    throw new TransferException(Strings.NoSuchHostIsKnow);
                }

                throw new TransferException(restApiContext.ResponseContent.ErrorException.Message, restApiContext.ResponseContent.ErrorException, ItemData.Name);
            }
        }

        private bool IsHostNotFound(ResponseContent content)
        {
            // HttpStatusCode has no named member for 0, so its string form is "0". The result is
            // true when no HTTP status was received.
            return Convert.ToInt32(content.StatusCode.ToString()) == 0;
        }

        private bool CanRefreshToken(RestApiContext requestContext)
        {
            // A refresh is tried only for a 401 response when refresh tokens are in play and the
            // held token has expired.
            if (requestContext.ResponseContent.StatusCode == HttpStatusCode.Unauthorized && ItemData.AreRefreshTokensInPlay() && ItemData.AuthInfo.Token.IsExpired())
            {
                TraceHandler.WriteRequestingNewToken();
                Token previousToken = ItemData.AuthInfo.Token;
                requestContext.ItemData.AccessToken = GetNewAccessToken();
                AddAuthenticator(requestContext);
                // The result is true only if GetNewAccessToken replaced the AuthInfo token object,
                // which happens only when the token endpoint returned a non-blank access token.
                // Otherwise no second call is made.
                return !ReferenceEquals(previousToken, ItemData.AuthInfo.Token);
            }

            return false;
        }

        private bool ShouldRetryAfterTimeout(RestApiContext restApiContext)
        {
            // With no runtime context, the comparison becomes null == false, which is false, so
            // timeouts are never retried without a context.
            if (restApiContext.ResponseContent.TimedOut && Context?.CancellationToken.IsCancellationRequested == false)
            {
                if (restApiContext.AttemptsWithinLimit)
                {
                    TraceHandler.WriteRequestExceededTimeoutTrace(restApiContext);

                    return true;
                }

                // Once attempts run out, the exhaustion warning is written only if any retries
                // were configured. In both cases no retry follows.
                if (ItemData.NumberOfRetries > 0)
                {
                    TraceHandler.WriteRetriesExaustedTrace(restApiContext);

                    return false;
                }
            }

            return false;
        }

        private void ProcessErrors(RestApiContext requestContext)
        {
            if (CanIgnoreResponseStatus(requestContext))
            {
                return;
            }

            // A 500 response that has a body uses the raw body as the exception message.
            if (requestContext.ResponseContent.StatusCode == HttpStatusCode.InternalServerError && !string.IsNullOrEmpty(requestContext.ResponseContent.Content))
            {
                throw new TransferException(requestContext.ResponseContent.Content, ItemData.Name);
            }

            var exception = new TransferException(requestContext.ResponseContent.CreateErrorMessage(), ItemData.Name);

            // For a nonzero status, the API exception helper receives the prepared exception
            // first, and the throw below runs if the helper returns.
            if (requestContext.ResponseContent.StatusCode != 0)
            {
                requestContext.ResponseContent.ThrowApiException(exception);
            }

            throw exception;
        }

        private bool CanIgnoreResponseStatus(RestApiContext requestContext)
        {
            // At design time IgnoreErrorStatusCode is not consulted, so only a good response
            // passes.
            if (requestContext.IsDesignTime)
            {
                return requestContext.ResponseContent.IsResponseGood();
            }

            return ItemData.IgnoreErrorStatusCode || requestContext.ResponseContent.IsResponseGood();
        }

        protected void Wait(int delay)
        {
            if (delay > 0)
            {
                Thread.Sleep(delay);
            }
        }

        private void ExecuteCall(RestApiContext requestContext)
        {
            // An unsupported content type for the method is only traced as an error, and the call
            // is still made.
            if (IsContentUnsupported(ItemData.ContentType, ItemData.RestMethod.ToString()))
            {
                Context?.AddTrace(string.Format(Messages.UnsupportedContentTypeRuntimeMsg.Text, ItemData.ContentType), TraceSeverity.Error);
            }

            // Cancellation is checked again here because the wait just before this can take some
            // time.
            if (Context?.CancellationToken.IsCancellationRequested == true)
            {
                throw new TransferException(Messages.RequestCancelled.Text);
            }

            requestContext.MakeCall(TraceHandler);
        }

        private string GetNewAccessToken()
        {
            // A new authentication instance is created from the item data for each refresh.
            Token newToken = RestApiAuthenticationBase.CreateInstance(ItemData).GetToken();

            // When the token endpoint returns no access token, the existing token is kept and
            // nothing is cached, so no retried call is made.
            if (string.IsNullOrWhiteSpace(newToken?.AccessToken?.Value))
            {
                return ItemData.AccessToken;
            }

            // The new token is stored on the item, on its auth info and in the process-wide token
            // cache singleton.
            ItemData.AccessToken = newToken.AccessToken.Value;
            ItemData.AuthInfo.Token = newToken;
            TokenCacheSingleton.Instance.TryAdd(ItemData.AuthInfo);

            TraceHandler.WriteAddingGeneratedTokenToCache(newToken.ExpiresIn);

            return ItemData.AccessToken;
        }

        public virtual bool IsEtagResponse(RestApiContext context)
        {
            // The plain invoker never treats a response as an ETag response, and subclasses can
            // override this.
            return false;
        }
    }

    public static class RestApiInvokerFactory
    {
        public static RestApiInvoker GetInstance(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context = default(IFlowRuntimeContext))
        {
            // When ETags are disabled, the plain invoker is returned. Otherwise, retrieving items
            // get the retrieval ETag invoker and all other items get the update one. The context
            // defaults to null, in which case traces are skipped and cancellation is never
            // detected.
            if (!itemData.EnableEtags)
            {
                return new RestApiInvoker(itemData, context);
            }

            return GetEtagsRequestInvoker(itemData, context);
        }

        private static RestApiInvoker GetEtagsRequestInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context)
        {
            if (itemData.IsRetrieving)
            {
                return new ReterivalEtagApiInvoker(itemData, context);
            }

            return new UpdateEtagsApiInvoker(itemData, context);
        }
    }

    public class RestInvokerTraceWriter
    {
        private readonly IFlowRuntimeContext Context;
        private readonly DataflowItemDataRestOpenApi ItemData;

        public RestInvokerTraceWriter(IFlowRuntimeContext context, DataflowItemDataRestOpenApi itemData)
        {
            Context = context;
            ItemData = itemData;
        }

        internal void WriteAddBodyTrace(RestRequest request)
        {
            // Only the first request-body parameter is traced. A request without one, or with a
            // null value, writes nothing.
            Parameter parameter = request.Parameters.FirstOrDefault(x => x.Type == ParameterType.RequestBody);

            if (parameter?.Value == null)
            {
                return;
            }

            Context?.AddRestApiRequestTrace(Messages.SendingRequestToServerWithBody.Text, parameter.Value.ToString());
        }

        internal void WriteMakeCallTrace(RestApiContext requestContext)
        {
            // This trace is written only when QA, debug or instrumentation mode is on, and it
            // shows the client's base URL joined to the resolved resource.
            if (IsQaOrDebugOrInstrumentationOn)
            {
                Context?.AddTrace(string.Format(Messages.MakingCallToResourceP0.Text, JoinPath(false, requestContext.RestClient.Options.BaseUrl.OriginalString, requestContext.ResolvedResource)));
            }
        }

        internal void WriteRetriesExaustedTrace(RestApiContext requestContext)
        {
            Context?.AddTrace(string.Format(Messages.RequestRetriesOfP0ExaustedForP1MovingOn.Text, ItemData.NumberOfRetries, requestContext.ResolvedResource), TraceSeverity.Warning);
        }

        internal void WriteRequestingNewToken()
        {
            Context?.AddTrace(Messages.RequestingNewToken.Text, TraceSeverity.Warning);
        }

        internal void WriteRequestExceededTimeoutTrace(RestApiContext requestContext)
        {
            // Attempts + 1 matches the count after IncrementAttempts, which ProcessResponse calls
            // right after this trace. On the first timeout Attempts is 0, so the message shows 1.
            Context?.AddTrace(string.Format(Messages.RequestExceededTimeoutOfP0P1P2P3P4.Text, ItemData.TimeoutMilliseconds, requestContext.Attempts + 1, ItemData.NumberOfRetries, requestContext.ResolvedResource, ItemData.DelayBetweenRetries), TraceSeverity.Warning);
        }

        internal void WriteDublicateParameterTrace(string aPIKey)
        {
            // This trace and the token expiry trace are written as errors, while the retry, token,
            // redirect and ETag traces are written as warnings.
            var message = string.Format(Strings.OverridingDublicateParam, aPIKey, ItemData.Name, ItemData.SharedConnectionName);
            Context?.AddTrace(message, TraceSeverity.Error);
        }

        internal void WriteExpiryInfoOfToken(DateTime expiry)
        {
            var msg = string.Format(Messages.TokenHasExpired.Text, expiry);
            Context?.AddTrace(msg, TraceSeverity.Error);
        }

        internal void WriteTakingFromCache(DateTime expiry)
        {
            var msg = string.Format(Messages.TokenReusedFromCache.Text, expiry);
            Context?.AddTrace(msg, TraceSeverity.Warning);
        }

        internal void WriteAddingGeneratedTokenToCache(DateTime expiry)
        {
            var msg = string.Format(Messages.TokenAddedToCache.Text, expiry);
            Context?.AddTrace(msg, TraceSeverity.Warning);
        }

        internal void WriteRequestingUsingRefreshingToken()
        {
            Context?.AddTrace(Messages.RequestingNewTokenRefresh.Text, TraceSeverity.Warning);
        }

        internal void WriteRedirectWithoutAuth(int limit)
        {
            string message = string.Format(Messages.RedirectWithoutAuth.Text, limit);
            Context?.AddTrace(message, TraceSeverity.Warning);
        }

        internal void WriteRedirectWithAuth(int limit)
        {
            string message = string.Format(Messages.RedirectWithAuth.Text, limit);
            Context?.AddTrace(message, TraceSeverity.Warning);
        }

        internal void WriteRedirecting(int count, int total, string url)
        {
            // The message shows the current redirect count against the total, followed by the
            // target URL.
            string message = string.Format(Messages.Redirecting.Text, count, total, url);
            Context?.AddTrace(message, TraceSeverity.Warning);
        }

        internal void WriteNotModified()
        {
            Context?.AddTrace(Strings.ApiReturnedNotModified, TraceSeverity.Warning);
        }

        internal void EtagNotInCache()
        {
            Context?.AddTrace(Selmerel.Localization.Localizable.Strings.EtagNotInCache, TraceSeverity.Warning);
        }

        internal void EtagRecievedSendingUpdate()
        {
            Context?.AddTrace(Strings.EtagRcvd, TraceSeverity.Warning);
        }

        internal void Etag412()
        {
            Context?.AddTrace(Strings.ApiReturned412, TraceSeverity.Warning);
        }
    }
}
