using Selmerel.Core;
using Newtonsoft.Json;

namespace Selmerel.DataContracts.Server.Server_Entities;

/// <summary>
/// Represents the response to a preview job data request.
/// </summary>
public class PreviewJobDataResponseQueueMessage : StringWrapper
{
    public PreviewJobDataResponseQueueMessage(PreviewResponse previewResponse, string hostname)
    {
        PreviewResponse = previewResponse;
        TenantName= hostname;
    }

    /// <summary>
    /// Response to the preview request
    /// </summary>
    public PreviewResponse PreviewResponse {
        get
        {
            // Each read parses a fresh object from the stored JSON, so changes to the returned
            // instance are lost unless it is assigned back.
            return JsonConvert.DeserializeObject<PreviewResponse>(Value);
        }
        set
        {
            // The response lives only as JSON in Value, keeping the message a plain string
            // payload.
            Value =  JsonConvert.SerializeObject(value);
        }
    }
}
