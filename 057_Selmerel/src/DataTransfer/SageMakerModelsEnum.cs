/*
 * Holds SageMaker model and workflow choices and lists the names of in-service SageMaker endpoints
 * for a given set of AWS credentials.
 */
using Amazon;
using Amazon.Runtime;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.Localization;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    public static class SageMakerModelsEnum
    {
        public enum SageMakerModels
        {
            huggingface_llm_falcon_7b_bf16,
            huggingface_textgeneration1_gpt_j_6b,
            meta_textgeneration_llama_2_7b,
            meta_textgeneration_llama_2_7b_f,
            meta_textgeneration_llama_3_2_1b
        }
        
        public enum WorkflowType
        {
            UseDeployedModels,
            UseJumpStartModels
        }

        public static async Task<List<string>> LoadEndpointsAsync(AwsSignatureAuthInfo awsSignatureAuthInfo)
        {
            try
            {
                // The region and both key values must be present; otherwise a CPException is
                // thrown with the localized not-configured message formatted with "SageMaker".
                if (awsSignatureAuthInfo.AwsRegion == null ||
                    awsSignatureAuthInfo.AccessKey.Value == null ||
                    awsSignatureAuthInfo.SecretKey.Value == null)
                {
                    throw new CPException(string.Format(Localizable.Messages.ProviderConnectionNotConfigured.Text, "SageMaker"));
                }

                // The region is looked up by its system name, such as "us-east-1".
                var awsRegion = RegionEndpoint.GetBySystemName(awsSignatureAuthInfo.AwsRegion);
                var client = new AmazonSageMakerClient(awsSignatureAuthInfo.AccessKey.Value, awsSignatureAuthInfo.SecretKey.Value, awsRegion);

                List<string> endpointNames = new();
                // Filters on InService status, so endpoints that are still being created, are
                // updating or have failed are left out.
                var request = new ListEndpointsRequest()
                {
                    StatusEquals = EndpointStatus.InService
                };

                // A single ListEndpoints request is made, and the endpoint names from its response
                // are collected in the order they are returned.
                var response = await client.ListEndpointsAsync(request).ConfigureAwait(false);

                foreach (var endpoint in response.Endpoints)
                {
                    endpointNames.Add(endpoint.EndpointName);
                }
                // Sorted with the default culture-aware string comparer.
                endpointNames.Sort();
                return endpointNames;
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
