/*
 * Supplies a RequestPreprocessorPipeline for each kind of API request, built for a given server
 * component host. The kinds are file upload and download, publishing both synchronous and async,
 * AS2, CAPI, status and response lookup by ID, agent and OData. The preprocessor interfaces
 * declared alongside describe the endpoint and OData stages such pipelines hold.
 */
using Selmerel.Core;

namespace Selmerel.ApiFramework.Services;

public interface IRequestPreprocessors
{
    RequestPreprocessorPipeline GetFileUploadPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetFileDownloadPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetPublishingApiPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetAs2ApiPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetCapiApiPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetPublishingApiAsyncPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetStatusByIdPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetResponseByIdPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetAgentPreprocessors(IServerComponentHost host);
    RequestPreprocessorPipeline GetODataPreprocessors(IServerComponentHost host);
}
