/*
 * Provides the same set of pipeline getters as RequestPreprocessors, with the same
 * build-once-and-cache behaviour for each list, but no list here contains an authenticator or a
 * path validator stage. Request lists that check the caller open with an authorizer and then build
 * or process the request. The AS2, CAPI and OData lists have the same stages as in
 * RequestPreprocessors. Each cached array keeps the host from the first call to its getter.
 */
using Selmerel.ApiFramework;
using Selmerel.Core;
using Selmerel.TransferServiceWebApi;
using Selmerel.DataTransfer.REST.HttpContext;

namespace Selmerel.ApiFramework.Services
{
    /// <summary>
    /// The getters are not virtual, so unlike in RequestPreprocessors a subclass cannot override
    /// the lists one at a time.
    /// </summary>
    public class RequestPreprocessorsWorker : IRequestPreprocessors
    {
        /// <summary>
        /// Each field is null until its getter first runs. After that it holds the array that every
        /// later pipeline from that getter wraps.
        /// </summary>
        private IEndpointRequestPreprocessor[] _fileUpload;
        private IEndpointRequestPreprocessor[] _fileDownload;
        private IEndpointRequestPreprocessor[] _publishingApi;
        private IEndpointRequestPreprocessor[] _as2Api;
        private IEndpointRequestPreprocessor[] _capiApi;
        private IEndpointRequestPreprocessor[] _publishingApiAsyn;
        private IEndpointRequestPreprocessor[] _getStatusById;
        private IEndpointRequestPreprocessor[] _getResponseById;
        private IEndpointRequestPreprocessor[] _agent;
        private IODataRequestPreprocessor[] _oDataProcessors;

        /// <summary>
        /// Has only two stages: the file authorizer runs first, then the upload processor, with no
        /// file authenticator ahead of them.
        /// </summary>
        public RequestPreprocessorPipeline GetFileUploadPreprocessors(IServerComponentHost host) =>
                new(_fileUpload ?? (_fileUpload =
                    [
                        new EndpointFileActionAuthorizer(host),
                        new EndpointFileUploadProcessor(host),
                    ]
                ),
                RequestProcessorListType.FileUpload
            );

        /// <summary>
        /// Mirrors the upload list, with its own authorizer instance cached separately.
        /// </summary>
        public RequestPreprocessorPipeline GetFileDownloadPreprocessors(IServerComponentHost host) =>
            new(_fileDownload ?? (_fileDownload =
                    [
                        new EndpointFileActionAuthorizer(host),
                        new EndpointFileDownloadProcessor(host),
                    ]
                ),
                RequestProcessorListType.FileDownload
            );

        /// <summary>
        /// Starts at the authorizer, then builds and processes the request, with no path validator
        /// or authenticator in front of it.
        /// </summary>
        public RequestPreprocessorPipeline GetPublishingApiPreprocessors(IServerComponentHost host) =>
            new(_publishingApi ?? (_publishingApi =
                    [
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestBuilder(host),
                        new EndpointRequestProcessor(host),
                    ]
                ),
                RequestProcessorListType.PublishingApi
            );

        /// <summary>
        /// The CAPI and AS2 lists hold the same stage types as in RequestPreprocessors: a builder
        /// followed by the protocol processor.
        /// </summary>
        public RequestPreprocessorPipeline GetCapiApiPreprocessors(IServerComponentHost host) =>
            new(_capiApi ?? (_capiApi =
                    [
                        new EndpointRequestBuilder(host),
                        new EndpointRequestCapiProcessor(host)
                    ]
                ),
                RequestProcessorListType.CapiApi
            );

        public RequestPreprocessorPipeline GetAs2ApiPreprocessors(IServerComponentHost host) =>
            new(_as2Api ?? (_as2Api =
                    [
                        new EndpointRequestBuilder(host),
                        new EndpointRequestAS2Processor(host)
                    ]
                ),
                RequestProcessorListType.As2Api
            );

        /// <summary>
        /// Has the same stages as this class's synchronous publishing list, but ends in the async
        /// processor instead of the synchronous one.
        /// </summary>
        public RequestPreprocessorPipeline GetPublishingApiAsyncPreprocessors(IServerComponentHost host) =>
            new(_publishingApiAsyn ?? (_publishingApiAsyn =
                    [
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestBuilder(host),
                        new EndpointRequestAsyncProcessor(host),
                    ]
                ),
                RequestProcessorListType.PublishingApiAsync
            );

        /// <summary>
        /// The status lookup by id has just the authorizer and the status processor, with no
        /// builder stage.
        /// </summary>
        public RequestPreprocessorPipeline GetStatusByIdPreprocessors(IServerComponentHost host) =>
            new(_getStatusById ?? (_getStatusById =
                    [
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestAsyncStatusProcessor(host),
                    ]
                ),
                RequestProcessorListType.GetStatusById
            );

        /// <summary>
        /// The result lookup follows the same two-stage shape and ends in the result processor.
        /// </summary>
        public RequestPreprocessorPipeline GetResponseByIdPreprocessors(IServerComponentHost host) =>
            new(_getResponseById ?? (_getResponseById =
                    [
                        new EndpointRequestAuthorizer(host),
                        new EndpointRequestAsyncResultProcessor(host),
                    ]
                ),
                RequestProcessorListType.GetResponseById
            );

        /// <summary>
        /// The agent authorizer runs first, before the builder and the agent processor.
        /// </summary>
        public RequestPreprocessorPipeline GetAgentPreprocessors(IServerComponentHost host) =>
            new(_agent ?? (_agent =
                    [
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
        public RequestPreprocessorPipeline GetODataPreprocessors(IServerComponentHost host) =>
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
