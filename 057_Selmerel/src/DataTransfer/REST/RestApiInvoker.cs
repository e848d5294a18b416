/*
 * Runs one REST call for a request context and ends with either a handled response or a
 * TransferException. The call checks for cancellation, waits the context's delay, executes and
 * follows a redirect when the response is one. Response handling then retries on retryable errors
 * or timeouts while attempts remain, calls again after a 401 once the token is refreshed, and
 * throws for any status that is not ignored. Retries and refreshes re-enter
 * InvokeAndProcessRestCall recursively on the same context, and its attempt counter bounds the
 * depth.
 */
using Selmerel.Core.RestApi;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.REST.Authenticators;
using Selmerel.Localization;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer.REST
{
    public class RestApiInvoker : DisposableBase
    {
        protected readonly IFlowRuntimeContext Context;
        protected readonly DataflowItemDataRestOpenApi ItemData;
        protected readonly RestInvokerTraceWriter TraceHandler;

        public RestApiInvoker(DataflowItemDataRestOpenApi itemData, IFlowRuntimeContext context)
        {
            ItemData = itemData;
            this.Context = context;
            TraceHandler = new RestInvokerTraceWriter(context, itemData);
        }

        public void InvokeAndProcessRestCall(RestApiContext requestContext)
        {
            if (Context?.CancellationToken.IsCancellationRequested == true)
            {
                throw new TransferException(Localizable.Messages.RequestCancelled.Text);
            }

            MakeCall(requestContext);
            ProcessResponse(requestContext);
        }

        /// <summary>
        /// After a recursive retry or refresh returns, this frame goes on to the later steps using
        /// the response the inner call left on the context. HandleError runs only when no retry was
        /// chosen.
        /// </summary>
        protected virtual void ProcessResponse(RestApiContext requestContext)
        {
            if (this.ShouldRetryAfterTimeout(requestContext))
            {
                requestContext.IncrementAttempts();
                InvokeAndProcessRestCall(requestContext);
            }
            else
            {
                HandleError(requestContext);
            }

            if (this.CanRefreshToken(requestContext))
            {
                InvokeAndProcessRestCall(requestContext);
            }

            ProcessErrors(requestContext);
        }

        private void HandleRedirect(RestApiContext requestContext)
        {
            var redirector = new RedirectRequestInvoker(ItemData, Context);

            if (!redirector.IsRedirect(requestContext.ResponseContent)) return;

            redirector.Redirect(requestContext);
        }

        private void MakeCall(RestApiContext requestContext)
        {
            TraceHandler.WriteMakeCallTrace(requestContext);

            Wait(requestContext.Delay);
            ExecuteCall(requestContext);

            HandleRedirect(requestContext);
        }

        internal void AddAuthenticator(RestApiContext restApiContext)
        {
            restApiContext.RestClient.Authenticator = RestApiAuthenticationBase.GetAuthenticator(restApiContext.ItemData);
        }

        /// <summary>
        /// With ContinueOnRetryFailure set, nothing is thrown here and the response moves on to
        /// ProcessErrors. A timeout is reported first. An exception with a blank message and status
        /// 0 is reported as an unknown host, and any other exception is wrapped with the item name.
        /// </summary>
        private void HandleError(RestApiContext restApiContext)
        {
            if (ItemData.ContinueOnRetryFailure)
            {
                return;
            }

            if (restApiContext.ResponseContent.TimedOut)
            {
                throw new TransferException(Localizable.Strings.RequestTimeout);
            }
            
            if (restApiContext.ResponseContent.ErrorException is null)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(restApiContext.ResponseContent.ErrorMessage) && IsHostNotFound(restApiContext.ResponseContent))
            {
                throw new TransferException(Localizable.Strings.NoSuchHostIsKnow);
            }

            throw new TransferException(restApiContext.ResponseContent.ErrorException.Message,  restApiContext.ResponseContent.ErrorException, ItemData.Name);
        }

        private bool IsHostNotFound(ResponseContent content)
        {
            // Status code 0, arises when host is not found  
            var success = (int)content.StatusCode;
            return success == 0;
        }

        /// <summary>
        /// A refresh needs all three conditions: a 401, refresh tokens in play and an expired
        /// stored token. The new token is put on the client's authenticator before the caller
        /// invokes again.
        /// </summary>
        private bool CanRefreshToken(RestApiContext requestContext)
        {
            if (requestContext.ResponseContent.StatusCode == System.Net.HttpStatusCode.Unauthorized && ItemData.AreRefreshTokensInPlay() && ItemData.AuthInfo.Token.IsExpired())
            {
                TraceHandler.WriteRequestingNewToken();

                requestContext.ItemData.AccessToken = GetNewAccessToken();

                AddAuthenticator(requestContext);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Retryable errors are checked before timeouts. A timeout is retried only while attempts
        /// remain and the run is not cancelled; when Context is null the nullable comparison is
        /// false, so a timeout is never retried. Example: with NumberOfRetries 3 and all attempts
        /// used, the result is false and the exhausted trace is written; with 0, the result is
        /// false and nothing is traced.
        /// </summary>
        private bool ShouldRetryAfterTimeout(RestApiContext restApiContext)
        {
            if (restApiContext.ResponseContent is null)
                return false;

            if (restApiContext.HasRetryableError && restApiContext.AttemptsWithinLimit)
            {
                TraceHandler.WriteRequestFailedRetryingTrace(restApiContext);
                return true;
            }
            
            if (restApiContext.ResponseContent.TimedOut && Context?.CancellationToken.IsCancellationRequested == false)
            {
                if (restApiContext.AttemptsWithinLimit)
                {
                    TraceHandler.WriteRequestExceededTimeoutTrace(restApiContext);
                    return true;
                }
                
                if (ItemData.NumberOfRetries > 0)
                {
                    TraceHandler.WriteRetriesExaustedTrace(restApiContext);
                    return false;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Example: a 500 with a body throws the raw body as its message. Other failures build a
        /// message from the response. For a nonzero status ThrowApiException receives the
        /// exception, and if it returns, the generic exception is thrown.
        /// </summary>
        private void ProcessErrors(RestApiContext requestContext)
        {
            if (CanIgnoreResponseStatus(requestContext)) return;

            if (requestContext.ResponseContent.StatusCode == System.Net.HttpStatusCode.InternalServerError &&
                !string.IsNullOrEmpty(requestContext.ResponseContent.Content))
            {
                throw new TransferException(requestContext.ResponseContent.Content, ItemData.Name);
            }

            var errorMessage = requestContext.ResponseContent.CreateErrorMessage();

            var exception = new TransferException(errorMessage, ItemData.Name);

            if (requestContext.ResponseContent.StatusCode != 0)
            {
                requestContext.ResponseContent.ThrowApiException(exception);
            }

            throw exception;
        }

        /// <summary>
        /// At design time IgnoreErrorStatusCode is not consulted, so error statuses still surface
        /// there.
        /// </summary>
        private bool CanIgnoreResponseStatus(RestApiContext requestContext)
        {
            if (requestContext.IsDesignTime)
            {
                return requestContext.ResponseContent.IsResponseGood();
            }

            return ItemData.IgnoreErrorStatusCode || requestContext.ResponseContent.IsResponseGood();
        }

        /// <summary>
        /// Blocks the calling thread for delay milliseconds; zero or a negative value does not
        /// wait.
        /// </summary>
        protected void Wait(int delay)
        {
            if (delay > 0)
            {
                System.Threading.Thread.Sleep(delay);
            }
        }

        private void ExecuteCall(RestApiContext requestContext)
        {
            // An unsupported content type is only traced as an error, and the call still goes
            // ahead.
            if (RestApiHelper.IsContentUnsupported(ItemData.InputContentType, ItemData.RestMethod.ToString()))
            {
                Context?.AddTrace(string.Format(Localizable.Messages.UnsupportedContentTypeRuntimeMsg.Text, ItemData.InputContentType), TraceSeverity.Error);
            }

            // Checked again because cancellation may have been requested during the delay in
            // MakeCall.
            if (Context?.CancellationToken.IsCancellationRequested == true)
            {
                throw new TransferException(Localizable.Messages.RequestCancelled.Text);
            }

            requestContext.MakeCall(TraceHandler);
        }

        /// <summary>
        /// If the new token has no usable access value, the current AccessToken is returned
        /// unchanged and nothing is cached. Otherwise the item and the shared token cache that
        /// RestApiClientBuilder reads are both updated.
        /// </summary>
        private string GetNewAccessToken()
        {
            var authImplementedInstance = RestApiAuthenticationBase.CreateInstance(ItemData);
            var newToken = authImplementedInstance.GetToken();

            if (string.IsNullOrWhiteSpace(newToken?.AccessToken?.Value))
            {
                return ItemData.AccessToken;
            }

            ItemData.AccessToken = newToken.AccessToken.Value;
            ItemData.AuthInfo.Token = newToken;
            
            TokenCacheSingleton.Instance.TryAdd(ItemData.AuthInfo);
            
            TraceHandler.WriteAddingGeneratedTokenToCache(newToken.ExpiresIn);

            return ItemData.AccessToken;
        }

        /// <summary>
        /// The base invoker never reports an ETag response.
        /// </summary>
        public virtual bool IsEtagResponse(RestApiContext context)
        {
            return false;
        }
    }
}
