/*
 * Runtime state of one deployed endpoint. The route keys and flags are copied from the Endpoint at
 * construction, and the job, request shape and any error are filled in later. The copied values
 * are snapshots, while TraceSessionId, IsPaginated and the document are read from the Endpoint on
 * every access. The parameterless constructor leaves Endpoint null.
 */
using Selmerel.DataContracts.Server.RestApiModels;
using Selmerel.DataTransfer.REST;
using Selmerel.Transfer.Dataflow;
using System.Net;
using Selmerel.DataContracts;
using EndpointResponse = Selmerel.Core.EndpointResponse;
using DataflowItemDataRestRequest = Selmerel.DataTransfer.REST.DataflowItemDataRestRequest;
using Selmerel.Core;

namespace Selmerel.Transfer.Server;
public class EndpointRuntimeInfo
{
    public EndpointRuntimeInfo()
    { }
    
    internal EndpointRuntimeInfo(Endpoint endpoint)
    {
        Resource = endpoint.Resource;
        Endpoint = endpoint;
        Method = endpoint.RestMethod;
        IsActive = endpoint.IsActive;
        RequiresNoAuth = endpoint.RequiresNoAuth;
        DeploymentId = endpoint.DeploymentId;
    }

    public long DeploymentId { get; set; }
    public bool IsActive { get; set; }
    public long TraceSessionId => Endpoint.TraceSessionId;
    public bool RequiresNoAuth { get; set; }
    public string CreatedBy { get; set; }
    public bool IsPaginated => Endpoint.IsPaginated();
    public Endpoint Endpoint { get; }
    public ErrorInfo ErrorInfo { get; set; }
    public Job CurrentJob { get; set; }
    public string Resource { get; }
    public RestMethod Method { get; }
    public DataflowItemDataRestRequest Request { get; set; }

    /// <summary>
    /// The process tree uses this text as the identity when it removes entries. Two infos with
    /// equal resource, method, request type, active flag and flow path count as the same.
    /// </summary>
    public override string ToString()
    {
        return $"{Resource}{Method}{Endpoint?.RequestType}{IsActive}{Endpoint?.FlowPath?.Path}";
    }

    /// <summary>
    /// With no recorded error the response is empty; otherwise it carries the stored error with
    /// status 500.
    /// </summary>
    public EndpointResponse Verify()
    {
        var result = new EndpointResponse();
        if (ErrorInfo == null)
        {
            return result;
        }

        result.ErrorInfo = ErrorInfo;
        result.StatusCode = HttpStatusCode.InternalServerError;
        return result;
    }

    public RecordObject GetRequestRecord(IEndpointRequest request)
    {
        return Request?.ToRecordObject(request);
    }

    public FlowDocument GetDocument() => Endpoint.FlowDocument as FlowDocument;

    public string GetName()
    {
        var flowDocument = GetDocument();
        if (flowDocument != null)
        {
            return FilePath.GetFileName(flowDocument.Name);
        }
        return string.Empty;
    }

    public bool IsSameEndpointResourceCatalog(ResourceCatalogArtifact item)
    {
        // Matches a catalog artifact when both have the same deployment id and the artifact's
        // alternate key equals the endpoint's path.
        return Endpoint.DeploymentId == item.DeploymentId && Endpoint.Path == item.AlternateKey;
    }
}
