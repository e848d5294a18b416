/*
 * An operation node for the server explorer, whose icon is chosen from the endpoint's HTTP method
 * in upper case and from whether it is a web service.
 */
using Selmerel.DataContracts;

namespace Selmerel.ServerManager;

public class RestOperationNodeServerExplorerBase : RestOperationNodeBase
{
    public RestOperationNodeServerExplorerBase(string nodeText, Endpoint endpoint
        ) : base(nodeText)
    {
        var method = endpoint.RestMethod.ToString();
        var isWebService = endpoint.RequestType == RequestProcessingType.WebService;

        // For example, a web service GET endpoint passes "GET" and true to the image lookup.
        ImageKey = TreeImageManager.GetMethodImage(method.ToUpper(), isWebService);
    }
}
