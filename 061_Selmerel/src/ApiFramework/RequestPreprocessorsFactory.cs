/*
 * Maps each RequestProcessorListType to the IRequestPreprocessors method that builds its pipeline,
 * then returns the pipeline for a requested type and host.
 */
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataTransfer.REST.HttpContext;

namespace Selmerel.ApiFramework;

public class RequestPreprocessorsFactory
{
    private readonly IRequestPreprocessors _preprocessors;

    /// <summary>
    /// Built once in the constructor from method groups on the injected instance, so the calls
    /// reach that implementation's overrides, such as RequestPreprocessorsListener's.
    /// </summary>
    private readonly Dictionary<RequestProcessorListType, Func<IServerComponentHost, RequestPreprocessorPipeline>>
        _factoryMap;

    public RequestPreprocessorsFactory(IRequestPreprocessors preprocessors)
    {
        _preprocessors = preprocessors;


        _factoryMap = new Dictionary<RequestProcessorListType, Func<IServerComponentHost, RequestPreprocessorPipeline>>
        {
            { RequestProcessorListType.FileUpload, _preprocessors.GetFileUploadPreprocessors },
            { RequestProcessorListType.FileDownload, _preprocessors.GetFileDownloadPreprocessors },
            { RequestProcessorListType.PublishingApi, _preprocessors.GetPublishingApiPreprocessors },
            { RequestProcessorListType.As2Api, _preprocessors.GetAs2ApiPreprocessors },
            { RequestProcessorListType.CapiApi, _preprocessors.GetCapiApiPreprocessors },
            { RequestProcessorListType.PublishingApiAsync, _preprocessors.GetPublishingApiAsyncPreprocessors },
            { RequestProcessorListType.GetStatusById, _preprocessors.GetStatusByIdPreprocessors },
            { RequestProcessorListType.GetResponseById, _preprocessors.GetResponseByIdPreprocessors },
            { RequestProcessorListType.Agent, _preprocessors.GetAgentPreprocessors },
            { RequestProcessorListType.OData, _preprocessors.GetODataPreprocessors }
        };
    }

    /// <summary>
    /// A type with no entry throws ArgumentException. Exceptions thrown by the builder itself, such
    /// as RequestUriNotFoundException for OData in the listener, propagate unchanged.
    /// </summary>
    public RequestPreprocessorPipeline GetPreprocessorResult(RequestProcessorListType type, IServerComponentHost host)
    {
        if (_factoryMap.TryGetValue(type, out var factoryMethod))
        {
            return factoryMethod(host);
        }

        throw new ArgumentException($"No factory method defined for type {type}");
    }
}
