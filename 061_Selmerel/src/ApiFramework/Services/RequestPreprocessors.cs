/*
 * Assembles, for each endpoint kind, an ordered array of request preprocessors and wraps it in a
 * RequestPreprocessorPipeline tagged with the matching RequestProcessorListType. Each getter
 * builds its array on the first call and stores it in a private field, and every later call wraps
 * that same array in a new pipeline object. The preprocessors are constructed with the host given
 * on that first call, so a host passed on a later call has no effect on a list that is already
 * built. Most request lists start with authentication and authorization stages, but the AS2, CAPI
 * and OData lists have neither.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.TransferServiceWebApi;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// The getters are virtual, so a subclass can override a single endpoint's list and inherit the
    /// rest.
    /// </summary>
    public class RequestPreprocessors : IRequestPreprocessors
    {
        /// <summary>
        /// Cache slots, one per getter. Null means the list has not been built yet, and this class
        /// never resets a slot once it is assigned.
        /// </summary>
        private IEndpointRequestPreprocessor[] _fileUpload;
        private IEndpointRequestPreprocessor[] _fileDownload;
        private IEndpointRequestPreprocessor[] _publishingApi;
        private IEndpointRequestPreprocessor[] _as2Api;
        private IEndpointRequestPreprocessor[] _capiApi;
        private IEndpointRequestPreprocessor[] _publishingApiAsync;
        private IEndpointRequestPreprocessor[] _getStatusById;
        private IEndpointRequestPreprocessor[] _getResponseById;
        private IEndpointRequestPreprocessor[] _agent;
        private IODataRequestPreprocessor[] _oDataProcessors;

        /// <summary>
        /// The assignment inside ?? runs only when the field is null. For example, a second upload
        /// request reuses the three preprocessors created for the first instead of creating three
        /// new ones. File actions use the file-specific authenticator and authorizer ahead of the
        /// upload processor.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetFileUploadPreprocessors(
            IServerComponentHost host) =>
            new(_fileUpload ?? (_fileUpload =
                    [
                        new EndpointRequestFileActionAuthenticator(host),
                        new EndpointFileActionAuthorizer(host),
                        new EndpointFileUploadProcessor(host),
                    ]
                ),
                RequestProcessorListType.FileUpload
            );

        /// <summary>
        /// Follows the same authenticate, authorize, process order as the upload list, but its
        /// instances are cached in a separate field, so the upload and download lists share no
        /// preprocessor objects.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetFileDownloadPreprocessors(
            IServerComponentHost host) =>
            new(_fileDownload ?? (_fileDownload =
                    [
                        new EndpointRequestFileActionAuthenticator(host),
                        new EndpointFileActionAuthorizer(host),
                        new EndpointFileDownloadProcessor(host),
                    ]
                ),
                RequestProcessorListType.FileDownload
            );

        /// <summary>
        /// Path validation comes first so a malformed path is rejected before authentication runs;
        /// as in the async variant, the caller is authorized before the request is built.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetPublishingApiPreprocessors(
            IServerComponentHost host) =>
            new(_publishingApi ?? (_publishingApi =
                    [
                        new EndpointRequestPathValidator(host),
                        new EndpointRequestAuthenticator(host),
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestBuilder(host),
                        new EndpointRequestProcessor(host),
                    ]
                ),
                RequestProcessorListType.PublishingApi
            );

        /// <summary>
        /// The AS2 list has no authenticator or authorizer stage: the request is built and then
        /// handed straight to the AS2 processor.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetAs2ApiPreprocessors(
        IServerComponentHost host) =>
            new(_as2Api ?? (_as2Api =
                    [
                        new EndpointRequestBuilder(host),
                        new EndpointRequestAS2Processor(host),
                    ]
                ),
                RequestProcessorListType.As2Api
            );

        /// <summary>
        /// Like the AS2 list, it holds only a builder and the CAPI processor, with no
        /// authentication or authorization stage.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetCapiApiPreprocessors(
            IServerComponentHost host) =>
            new(_capiApi ?? (_capiApi =
                    [
                        new EndpointRequestBuilder(host),

                        new EndpointRequestCapiProcessor(host)
                    ]
                ),
                RequestProcessorListType.CapiApi
            );


        /// <summary>
        /// Matches the synchronous publishing list without the path validator, and ends in the
        /// async processor instead of the synchronous one.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetPublishingApiAsyncPreprocessors(IServerComponentHost host) =>
            new(_publishingApiAsync ?? (_publishingApiAsync =
                    [
                        new EndpointRequestAuthenticator(host),
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestBuilder(host),
                        new EndpointRequestAsyncProcessor(host),
                    ]
                ),
                RequestProcessorListType.PublishingApiAsync
            );

        /// <summary>
        /// The status lookup by id authenticates and authorizes, then goes straight to the status
        /// processor without a request builder stage.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetStatusByIdPreprocessors(IServerComponentHost host) =>
            new(_getStatusById ?? (_getStatusById =
                    [
                        new EndpointRequestAuthenticator(host),
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestAsyncStatusProcessor(host),
                    ]
                ),
                RequestProcessorListType.GetStatusById
            );

        /// <summary>
        /// Has the same shape as the status list, with the result processor as the final stage.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetResponseByIdPreprocessors(IServerComponentHost host) =>
            new(_getResponseById ?? (_getResponseById =
                    [
                        new EndpointRequestAuthenticator(host),
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestAsyncResultProcessor(host),
                    ]
                ),
                RequestProcessorListType.GetResponseById
            );

        /// <summary>
        /// Uses the agent authorizer in place of the general one, but keeps the general
        /// authenticator and the builder ahead of the agent processor.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetAgentPreprocessors(IServerComponentHost host) =>
            new(_agent ?? (_agent =
                    [
                        new EndpointRequestAuthenticator(host),
                        new EndpointAgentAuthorizer(host),
                        new EndpointRequestBuilder(host),
                        new EndpointRequestAgentProcessor(host),
                    ]
                ),
                RequestProcessorListType.Agent
            );

        /// <summary>
        /// The request is validated before the OData service processes it.
        /// </summary>
        public virtual RequestPreprocessorPipeline GetODataPreprocessors(IServerComponentHost host) =>
            new(_oDataProcessors ?? (_oDataProcessors =
                    [
                        new IoDataRequestValidationProcessor(),
                        new IoDataServicePreprocessor(),
                    ]
                ),
                RequestProcessorListType.OData
            );
    }
}
