/*
 * Supplies request preprocessor pipelines for each request type. Each override builds its
 * preprocessor array on the first call, caches it in a field and wraps it in a new
 * RequestPreprocessorPipeline tagged with the same type. The file and CAPI pipelines are built
 * from local preprocessors. The AS2, async publishing, response-by-id and agent pipelines end in
 * EndpointRequestQueueSender, which is given the injected MassTransit request client. OData
 * requests are refused with RequestUriNotFoundException.
 */
using Selmerel.DataTransfer.REST.HttpContext;
using MassTransit;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.TransferServiceWebApi;
using Selmerel.ApiFramework;

namespace Selmerel.ApiFramework;

public class RequestPreprocessorsListener : RequestPreprocessors
{
    /// <summary>
    /// Shared by every queue-sender preprocessor created below.
    /// </summary>
    private readonly IRequestClient<HttpRequestQueueMessage> _requestClient;

    /// <summary>
    /// Each array is built on the first call and reused afterwards, so its preprocessors keep the
    /// host passed on that first call. Later calls get a new pipeline object around the same array.
    /// </summary>
    private IEndpointRequestPreprocessor[] _fileUpload = null;
    private IEndpointRequestPreprocessor[] _fileDownload = null;
    private IEndpointRequestPreprocessor[] _publishingApi = null;
    private IEndpointRequestPreprocessor[] _as2Api = null;
    private IEndpointRequestPreprocessor[] _capiApi = null;
    private IEndpointRequestPreprocessor[] _publishingApiAsync = null;
    private IEndpointRequestPreprocessor[] _getStatusById = null;
    private IEndpointRequestPreprocessor[] _getResponseById = null;

    private IEndpointRequestPreprocessor[] _agent = null;

    public RequestPreprocessorsListener(IRequestClient<HttpRequestQueueMessage> requestClient)
    {
        _requestClient = requestClient;
    }


    public override RequestPreprocessorPipeline GetFileUploadPreprocessors(IServerComponentHost host)
    {
        // Listed as authentication, then authorization, then the upload step.
        return new RequestPreprocessorPipeline(_fileUpload ??= new IEndpointRequestPreprocessor[]
        {
            new EndpointRequestFileActionAuthenticator(host),
            new EndpointFileActionAuthorizer(host),
            new EndpointFileUploadProcessor(host)
        }, RequestProcessorListType.FileUpload);
    }

    public override RequestPreprocessorPipeline GetFileDownloadPreprocessors(IServerComponentHost host)
    {
        return new RequestPreprocessorPipeline(_fileDownload ??= new IEndpointRequestPreprocessor[]
       {
            new EndpointRequestFileActionAuthenticator(host),
            new EndpointFileActionAuthorizer(host),
            new EndpointFileDownloadProcessor(host)
       }, RequestProcessorListType.FileDownload);
    }


    /// <summary>
    /// This pipeline has no authenticator; it has only a request builder followed by the CAPI
    /// processor.
    /// </summary>
    public override RequestPreprocessorPipeline GetCapiApiPreprocessors(IServerComponentHost host)
    {
        return new RequestPreprocessorPipeline(_capiApi ??= new IEndpointRequestPreprocessor[]
        {
            new EndpointRequestBuilder(host),
            new EndpointRequestCapiProcessor(host)
        }, RequestProcessorListType.CapiApi);
    }

    /// <summary>
    /// A single preprocessor passes the request straight to the queue, with no authenticator before
    /// it.
    /// </summary>
    public override RequestPreprocessorPipeline GetAs2ApiPreprocessors(IServerComponentHost host)
    {
        return new RequestPreprocessorPipeline(_as2Api ??= new IEndpointRequestPreprocessor[]
        {
            new EndpointRequestQueueSender(host, _requestClient, RequestProcessorListType.As2Api)
        }, RequestProcessorListType.As2Api);
    }


    /// <summary>
    /// The type given to the queue sender matches the pipeline's own type tag. The same pattern is
    /// used for GetResponseById and Agent.
    /// </summary>
    public override RequestPreprocessorPipeline GetPublishingApiAsyncPreprocessors(IServerComponentHost host)
    {
        return new RequestPreprocessorPipeline(_publishingApiAsync ??= new IEndpointRequestPreprocessor[]
        {
            new EndpointRequestAuthenticator(host),
            new EndpointRequestQueueSender(host, _requestClient, RequestProcessorListType.PublishingApiAsync)
        }, RequestProcessorListType.PublishingApiAsync);
    }

    public override RequestPreprocessorPipeline GetResponseByIdPreprocessors(IServerComponentHost host)
    {
        return new RequestPreprocessorPipeline(_getResponseById ??= new IEndpointRequestPreprocessor[]
        {
            new EndpointRequestAuthenticator(host),
            new EndpointRequestQueueSender(host, _requestClient, RequestProcessorListType.GetResponseById)
        }, RequestProcessorListType.GetResponseById);
    }

    public override RequestPreprocessorPipeline GetAgentPreprocessors(IServerComponentHost host)
    {
        return new RequestPreprocessorPipeline(_agent ??= new IEndpointRequestPreprocessor[]
        {
            new EndpointRequestAuthenticator(host),
            new EndpointRequestQueueSender(host, _requestClient, RequestProcessorListType.Agent)
        }, RequestProcessorListType.Agent);
    }

    /// <summary>
    /// Always throws, so the factory's OData entry never yields a pipeline.
    /// </summary>
    public override RequestPreprocessorPipeline GetODataPreprocessors(IServerComponentHost host)
    {
        throw new RequestUriNotFoundException("OData request not found");
    }
}

/// <summary>
/// Raised when no pipeline serves the requested kind of request.
/// </summary>
public class RequestUriNotFoundException : CPException
{
    public RequestUriNotFoundException(string message) : base(message) { }
}
