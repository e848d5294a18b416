/*
 * Preprocessor contracts sharing IsApplicable. One kind processes a queued HTTP endpoint message
 * with its preprocessor context, and the other processes an OData service context; both return an
 * EndpointResult.
 */
using System.Threading.Tasks;
using Selmerel.ApiFramework.Services;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;

namespace Selmerel.ApiFramework;

public interface IRequestPreprocessor
{
    bool IsApplicable { get; }
}

public interface IEndpointRequestPreprocessor : IRequestPreprocessor
{
    Task<EndpointResult> Process(HttpRequestQueueMessage queueMessage, PreprocessorContext info);       
}

public interface IODataRequestPreprocessor : IRequestPreprocessor
{
    Task<EndpointResult> Process(ODataServiceContext context);
}
