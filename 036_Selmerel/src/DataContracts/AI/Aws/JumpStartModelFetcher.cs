/*
 * Lists the names of every SageMaker model in the account and region given to the constructor,
 * requesting one ListModels page at a time until no next-page token remains.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataContracts.AI.Aws;

public class JumpStartModelFetcher
{
    private readonly Amazon.SageMaker.AmazonSageMakerClient _sagemakerClient;

    public JumpStartModelFetcher(string accessKey, string secretKey, string region)
    {
        var regionEndpoint = Amazon.RegionEndpoint.GetBySystemName(region);
        var credentials = new Amazon.Runtime.BasicAWSCredentials(accessKey, secretKey);
        _sagemakerClient = new Amazon.SageMaker.AmazonSageMakerClient(credentials, regionEndpoint);
    }

    /// <summary>
    /// Names are returned in page order; an account with no models yields an empty list.
    /// </summary>
    public async Task<List<string>> ListAvailableModelsAsync()
    {
        var request = new ListModelsRequest();

        // Follow NextToken so that every page of models is returned.
        List<string> modelIds = new List<string>();
        do
        {
            var models = await _sagemakerClient.ListModelsAsync(request);

            foreach (var model in models.Models)
            {
                modelIds.Add(model.ModelName);
            }

            // Carrying the token over to the reused request fetches the following page; a null or
            // empty token means the last page was read.
            request.NextToken = models.NextToken;
        } while (!string.IsNullOrEmpty(request.NextToken));

        return modelIds;
    }
}
