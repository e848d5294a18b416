using k8s.Models;
using Newtonsoft.Json;

namespace MultitenantLandlordService.Models;

/// <summary>
/// The body a validating admission webhook receives from the cluster and sends back: the request
/// comes in, the same envelope goes out with Response set. JSON names are the ones the
/// admission.k8s.io/v1 API uses.
/// </summary>
public class AdmissionReview
{
    [JsonProperty("apiVersion")]
    public string ApiVersion { get; set; }

    [JsonProperty("kind")]
    public string Kind { get; set; }

    [JsonProperty("request", NullValueHandling = NullValueHandling.Ignore)]
    public AdmissionRequest Request { get; set; }

    [JsonProperty("response", NullValueHandling = NullValueHandling.Ignore)]
    public AdmissionResponse Response { get; set; }
}

/// <summary>
/// The operation under review; for a pod deletion OldObject is the pod being deleted.
/// </summary>
public class AdmissionRequest
{
    [JsonProperty("uid")]
    public string Uid { get; set; }

    [JsonProperty("oldObject")]
    public V1Pod OldObject { get; set; }
}

/// <summary>
/// The webhook's verdict; Uid must echo the request's uid.
/// </summary>
public class AdmissionResponse
{
    [JsonProperty("uid")]
    public string Uid { get; set; }

    [JsonProperty("allowed")]
    public bool Allowed { get; set; }

    [JsonProperty("warnings", NullValueHandling = NullValueHandling.Ignore)]
    public string[] Warnings { get; set; }
}
