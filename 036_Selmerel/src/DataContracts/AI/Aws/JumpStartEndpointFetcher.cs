/*
 * Lists the names of every SageMaker endpoint in the account and region given to the constructor,
 * reading the ListEndpoints results one page at a time.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataContracts.AI.Aws;

public class JumpStartEndpointFetcher
{
    private readonly Amazon.SageMaker.AmazonSageMakerClient _sagemakerClient;

    public JumpStartEndpointFetcher(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        var credentials = new Amazon.Runtime.BasicAWSCredentials(accessKey, secretKey);
        _sagemakerClient = new Amazon.SageMaker.AmazonSageMakerClient(credentials, regionEndpoint);
    }


    /// <summary>
    /// Names are returned in the order the service pages them; an account with no endpoints yields
    /// an empty list.
    /// </summary>
    public async Task<List<string>> ListDeployedEndpointsAsync()
    {
        var request = new ListEndpointsRequest();

        // Every page of results is read by following the next-page token.
        List<string> modelIds = new List<string>();
        do
        {
            var endpoints = await _sagemakerClient.ListEndpointsAsync(request);

            foreach (var endpoint in endpoints.Endpoints)
            {
                modelIds.Add(endpoint.EndpointName);
            }

            // The same request object is reused with the new token, and a null or empty token from
            // the service ends the loop after the last page.
            request.NextToken = endpoints.NextToken;
        } while (!string.IsNullOrEmpty(request.NextToken));

        return modelIds;
    }
}
