/*
 * Sends a text-generation request to a deployed SageMaker endpoint through the SageMaker runtime
 * client and returns the raw response body as a string. CreateInvokeEndpointRequest builds a JSON
 * body from SageMakerModelProperties, InvokeEndpointAsync sends it, and ReadResponseAsync turns
 * the returned stream into text without parsing it.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Amazon.SageMakerRuntime;
using Amazon.SageMakerRuntime.Model;
using Selmerel.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Selmerel.DataContracts.AI.Aws;
using Core;

public class SageMakerEndpointInvoker
{
    private readonly AmazonSageMakerRuntimeClient _client;

    public SageMakerEndpointInvoker(EncryptedString accessKey, EncryptedString secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        // The credentials are built from the Value of each EncryptedString.
        var credentials = new Amazon.Runtime.BasicAWSCredentials(accessKey.Value, secretKey.Value);
        _client = new AmazonSageMakerRuntimeClient(credentials, regionEndpoint);
    }

    public async Task<string> InvokeEndpointAsync(SageMakerModelProperties properties)
    {
        var request = CreateInvokeEndpointRequest(properties);
        var response = await _client.InvokeEndpointAsync(request);

        return await ReadResponseAsync(response);
    }

    /// <summary>
    /// Json.NET writes the anonymous type's member names as the JSON keys, which is why they are in
    /// snake case. For Inputs "Hello" and MaxNewTokens 50, the body begins
    /// {"inputs":"Hello","parameters":{"max_new_tokens":50, and top_p, temperature and details
    /// follow inside parameters.
    /// </summary>
    private InvokeEndpointRequest CreateInvokeEndpointRequest(SageMakerModelProperties properties)
    {
        var payload = new
                      {
                          inputs = properties.Inputs,
                          parameters = new
                                       {
                                           max_new_tokens = properties.MaxNewTokens,
                                           top_p = properties.TopP,
                                           temperature = properties.Temperature,
                                           details = properties.Details
                                       }
                      };

        return new InvokeEndpointRequest
               {
                   EndpointName = properties.EndpointName,
                   ContentType = "application/json",
                   Body = new MemoryStream(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(payload)))
               };
    }

    /// <summary>
    /// The caller gets whatever text the model container returned; disposing the reader also
    /// disposes response.Body.
    /// </summary>
    private async Task<string> ReadResponseAsync(InvokeEndpointResponse response)
    {
        using (var reader = new StreamReader(response.Body))
        {
            return await reader.ReadToEndAsync();
        }
    }
}
