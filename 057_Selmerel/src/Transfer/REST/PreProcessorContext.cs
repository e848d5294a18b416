using System;
using System.Linq;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer.REST;

/// <summary>
/// Represents a pre-processor context.
/// </summary>
public class PreProcessorContext
{
    public PreProcessorContext(string prefix)
    {
        Prefix = prefix;
    }

    public EndpointRequest EndpointRequest { get; private set; }
        
    /// <summary>
    /// Whether the request is a plot request.
    /// </summary>
    public bool IsPlotRequest => Prefix == "/api/plots";

    /// <summary>
    /// Gets or sets the prefix of an endpoint.
    /// </summary>
    public string Prefix { get; }

    /// <summary>
    /// Get or sets the job ID.
    /// </summary>
    public long JobId { get; set; }

    /// <summary>
    /// Get or sets the endpoint file path.
    /// </summary>
    public string FilePath { get; set; }

    /// <summary>
    /// Gets or sets if no authentication.
    /// </summary>
    public bool IsNoAuth { get; set; }
        
    /// <summary>
    /// Whether the request is an async endpoint request.
    /// </summary>
    public bool IsAsyncRequest => Prefix == "/api/publishingAsync";
        
    /// <summary>
    /// Sets the endpoint request.
    /// </summary>
    public void SetEndpointRequest(EndpointRequest epRequest)
    {
        EndpointRequest = epRequest;
    }
        
    /// <summary>
    /// Whether the endpoint request is null.
    /// </summary>
    public bool IsContextLess => EndpointRequest is null;

    /// <summary>
    /// Whether to hide logging for the endpoints that contain the log header.
    /// </summary>
    public bool HideLog()
    {
        var hideHeader = EndpointRequest.RequestHeaders?.FirstOrDefault(x => x.Name == "Hide");
        // Convert.ToBoolean throws on any value other than "true" or "false" in any case, so a
        // malformed Hide header raises an error instead of returning false.
        return hideHeader != null && Convert.ToBoolean(hideHeader.Value);
    }
}
