/*
 * Turns a model converter request into a string result within a flow runtime context. Extra HTTP
 * headers are optional and default to null.
 */
using System.Net.Http;
using Selmerel.DataContracts.PythonServer;
using Selmerel.Transfer;

namespace Selmerel.DataTransfer;

public interface IConverterStrategy
{
    Task<string> ConvertAsync(IModelConverterRequest request, CancellationToken cancellationToken, IFlowRuntimeContext context,
        Dictionary<string, string> headers = null);
}
