/*
 * Holds the state for one REST call and runs it. MakeCall builds the request through an
 * overridable builder, signs it, writes trace entries, then passes this context to an executer
 * from RestRequestExecuterFactory. The builder's ETag results are copied onto the context so the
 * ETag extension checks can read them after the call. Attempts, HasRetryableError and
 * AttemptsWithinLimit let a caller decide whether to try again. Input, ResolvedResource and
 * RestClient are read during MakeCall, so they are set first; the context factory sets them when
 * it creates the context.
 */
using RestSharp;
using Selmerel.Transfer;
using Selmerel.DataContracts.Rest_Api;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.REST.REST_Flows;
using RestSharp.Serializers.NewtonsoftJson;
using RestResponse = RestSharp.RestResponse;

namespace Selmerel.DataTransfer.REST
{
    /// <summary>
    /// Represents the context for making API calls along with its services. 
    /// </summary>
    public class RestApiContext
    {
        public RestApiContext(IServerComponentHost host, DataflowItemDataRestOpenApi itemData)
        {
            Host = host;
            ItemData = itemData;
            // Delay starts from the configured gap between calls but is settable, so a caller can
            // change it for this context without changing ItemData.
            Delay = itemData.DelayBetweenCalls;
        }

        public IServerComponentHost Host { get; }

        public RecordObject Input { get; set; }

        public DataflowItemDataRestOpenApi ItemData { get; }

        public ResponseContent ResponseContent { get; set; }

        public RestClient RestClient { get; set; }

        public string ResolvedResource { get; set; }

        public int Delay { get; set; }

        public bool IsDesignTime { get; set; }

        public int Attempts { get; private set; }

        /// <summary>
        /// Reads ResponseContent, so it is meaningful only after a call has filled it; server
        /// errors and transport errors count as retryable.
        /// </summary>
        public bool HasRetryableError => ResponseContent.IsServerError || ResponseContent.IsTransportError;

        /// <summary>
        /// The comparison is strict: with NumberOfRetries 3, Attempts 0, 1 and 2 are within the
        /// limit and 3 is not, and a limit of zero never allows one.
        /// </summary>
        public bool AttemptsWithinLimit => Attempts < ItemData.NumberOfRetries;

        public string ETagKey { get; private set; }

        public bool IsGetEtagCall { get; private set; }

        public void IncrementAttempts()
        {
            Attempts++;
        }

        protected RestRequest BuildRequest(RestInvokerTraceWriter traceHandler)
        {
            // The builder is disposed when this method returns, so its ETag values are copied out
            // first and only the built request is kept.
            using var builder = GetBuilder(traceHandler);
            builder.BuildRequest();
            ETagKey = builder.EtagKey;
            IsGetEtagCall = builder.IsGetEtagCall;
            return builder.Request;
        }

        protected virtual RestApiRequestBuilder GetBuilder(RestInvokerTraceWriter traceHandler)
        {
            return new RestApiRequestBuilder(Host, ItemData, Input, ResolvedResource);
        }

        public virtual void MakeCall(RestInvokerTraceWriter traceHandler)
        {
            RestRequest request = BuildRequest(traceHandler);
            SignRequest(request);
            // In this base flow, signing runs before the trace is written.
            WriteLogs(traceHandler, request);
            RestRequestExecuterBase executer =
                RestRequestExecuterFactory.GetInstance(this, ItemData);
            executer.ExecuteRequest(request);
            // Records the raw request against the client after the executer has run it.
            ResponseContent.SetRawRequest(RestClient, request);
        }

        public virtual RestResponse ExecuteRequestGetResponse(RestRequest request)
        {
            return RestClient.Execute(request);
        }

        protected void WriteLogs(RestInvokerTraceWriter traceHandler, RestRequest request)
        {
            traceHandler.WriteAddBodyTrace(request);

            if (!IsGetEtagCall) return;

            traceHandler.EtagNotInCache();
        }

        protected virtual void SignRequest(RestRequest req)
        {
            // Only AWS signature authentication signs the request; every other method leaves it
            // unchanged.
            if (ItemData.AuthenticationMethod != AuthenticationMethod.AwsSignature) return;

            var authInfo = ItemData.AuthInfo.AwsSignature;

            // The signer is given the full URL: the client's base URL joined with the request
            // resource, plus query values from the configured REST parameters and, when present,
            // from the input's Parameters record.
            var basePath = RestApiHelper.JoinPath(false, RestClient.Options.BaseUrl.ToString(), req.Resource);

            Url qs = RestApiHelper.CreateQueryString(ItemData.RestParameters, basePath);
            var parameters = (RecordObject)Input.GetReferencedOrNull("Parameters");
            if (parameters != null)
            {
                qs.AddOrUpdateMissingValue(parameters);
            }

            using var awsSignContext = new Aws4SignContext(qs, authInfo);
            var signer = new Aws4Signer(awsSignContext);
            signer.Sign(req);
        }
    }
}
