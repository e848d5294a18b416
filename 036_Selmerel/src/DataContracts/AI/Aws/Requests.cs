/*
 * Holds the settings for invoking a SageMaker model endpoint and the classes its JSON reply is
 * deserialized into with Newtonsoft attributes. It also holds SageMakerModelRetriever, which looks
 * up where a model package keeps its model data. The retriever builds one client from plain keys
 * and a region name. It then asks SageMaker to describe the package and returns the first
 * container's model data URL, or throws when none is set.
 */
using Newtonsoft.Json;

namespace Selmerel.DataContracts.AI.Aws;

public class SageMakerModelProperties
{
    public string EndpointName { get; set; }
    public string Region { get; set; }
    public string Inputs { get; set; }
    public int MaxNewTokens { get; set; }
    public double TopP { get; set; }
    public double Temperature { get; set; }
    public bool DecoderInputDetails { get; set; }
    public bool Details { get; set; }
    public string ContentType { get; set; }
}

public class SageMakerModelResponse
{
    /// <summary>
    /// JsonProperty maps the reply's snake_case keys onto these properties.
    /// </summary>
    [JsonProperty("generated_text")]
    public string GeneratedText { get; set; }

    [JsonProperty("details")]
    public Details Details { get; set; }
}

public class Details
{
    [JsonProperty("finish_reason")]
    public string FinishReason { get; set; }

    [JsonProperty("generated_tokens")]
    public int GeneratedTokens { get; set; }

    [JsonProperty("seed")]
    public ulong Seed { get; set; }

    /// <summary>
    /// Both lists are nullable, so they stay null when the reply leaves them out.
    /// </summary>
    [JsonProperty("prefill")]
    public List<Prefill>? Prefill { get; set; }

    [JsonProperty("tokens")]
    public List<AWSToken>? Tokens { get; set; }
}

public class Prefill
{
    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    /// <summary>
    /// A nullable float lets a JSON null deserialize here; AWSToken.Logprob is not nullable, so a
    /// null there fails.
    /// </summary>
    [JsonProperty("logprob")]
    public float? Logprob { get; set; }
}

public class AWSToken
{
    [JsonProperty("id")]
    public int Id { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("logprob")]
    public float Logprob { get; set; }

    [JsonProperty("special")]
    public bool Special { get; set; }
}

public class SageMakerModelRetriever
{
    private readonly Amazon.SageMaker.AmazonSageMakerClient _sageMakerClient;

    public SageMakerModelRetriever(string accessKey, string secretKey, string region)
    {
        var credentials = new Amazon.Runtime.BasicAWSCredentials(accessKey, secretKey);
        // The region is a system name such as "us-east-1".
        _sageMakerClient = new Amazon.SageMaker.AmazonSageMakerClient(
            credentials,
            Amazon.RegionEndpoint.GetBySystemName(region));
    }

    public async Task<string> GetModelDataUriAsync(string modelPackageName)
    {
        var request = new Amazon.SageMaker.Model.DescribeModelPackageRequest
        {
            ModelPackageName = modelPackageName
        };

        var response = await _sageMakerClient.DescribeModelPackageAsync(request);

        // The value returned is the model data location of the first inference container.
        var modelDataUrl = response.InferenceSpecification?.Containers?.FirstOrDefault()?.ModelDataUrl;
        // A whitespace-only URL counts as missing, as does a package with no inference containers.
        if (string.IsNullOrWhiteSpace(modelDataUrl))
        {
            throw new Exception("Model data URL not found for the specified model package.");
        }

        return modelDataUrl;
    }
}
