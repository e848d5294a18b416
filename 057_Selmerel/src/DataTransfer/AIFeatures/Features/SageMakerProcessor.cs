/*
 * Sends prompts to an Amazon SageMaker endpoint and parses its JSON reply. The constructor
 * resolves connection details, AWS signature credentials and an optional token, and sets the
 * request timeout; when credentials exist it also creates the deployer and loads the model
 * catalog. Both public calls go through GetChatCompletionResponse, which stores the endpoint name
 * in the shared properties.Model before invoking. That name is either a freshly deployed catalog
 * model or the given name. Replies lose one enclosing array and become text, or text with token
 * log-probabilities and a perplexity score.
 */
using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Selmerel.DataTransfer.AI.Templates;
using Newtonsoft.Json;
using Selmerel.DataContracts.AI.Aws;
using Microsoft.Extensions.Logging;
using Selmerel.Transfer;
using MongoDB.Bson;
using System;
using Amazon.SageMaker;
using Amazon.SageMaker.Model;

namespace Selmerel.DataTransfer.AIFeatures.Features
{
    public class SageMakerProcessor : AiProcessor
    {
        private readonly AiSdkOptions? properties;
        private readonly SageMakerDeployer? deployer;

        private AwsSignatureAuthInfo? awsSignatureAuthInfo;
        private AiSdkOptions? aiSdkOptions;

        public SageMakerInference? SageMakerInferenceModels { get; set; }
        private string? HFToken;

        public SageMakerProcessor(string? sharedConnectionName, RestApiConnectInfo? connectInfoInput, IFlowRuntimeContext? context, AiSdkOptions? properties = null)
        {
            // A flow context takes precedence: the shared connection name is resolved through it,
            // and connectInfoInput is used only when context is null.
            var connectionInfo = context is not null
                                     ? CloudActionExtractor.GetCloudAction(context, sharedConnectionName)
                                     : connectInfoInput;
            var authenticationInfo = connectionInfo?.AuthenticationInfo;
            awsSignatureAuthInfo = connectionInfo?.AuthenticationInfo.AwsSignature;
            HFToken = connectionInfo?.AuthenticationInfo?.HFToken?.Value;
            if (properties != null)
            {
                // A timeout of -1 means no timeout, and any other value is in milliseconds. A
                // missing value gives 5000, and 30000 becomes 30 seconds.
                properties.Timeout = connectionInfo?.Timeout == -1
                                         ? Timeout.InfiniteTimeSpan
                                         : TimeSpan.FromMilliseconds(connectionInfo?.Timeout ?? 5000);
                this.properties = properties;
            }

            // Without AWS signature credentials, the deployer and the model catalog stay null.
            if (awsSignatureAuthInfo is null) return;
            deployer = new SageMakerDeployer(awsSignatureAuthInfo.AccessKey.Value, awsSignatureAuthInfo.SecretKey.Value, awsSignatureAuthInfo.AwsRegion);
            SageMakerInferenceModels = SageMakerInference.Load("SageMakerInference");
        }

        /// <summary>
        /// Only the system half of the prompt tuple is sent, and options are not passed on.
        /// GetChatCompletionResponse therefore gets null options and takes the branch that uses the
        /// name directly as an endpoint.
        /// </summary>
        public async Task<string?> GetResult((string sys, string user) parameterizedPrompt, AiRequestOptions? options = null)
        {
            var result = await GetResultFromAPI(parameterizedPrompt.sys, CancellationToken.None);
            return result;
        }

        public override async Task<LLMCompletionResponse?> GetCompletionResult(string prompt, CancellationToken? token, AiSdkOptions? options = null, bool useJsonFormat = false)
        {
            token ??= CancellationToken.None;
            string? output = await GetChatCompletionResponse(prompt, token.Value, options);
            return ExtractGeneratedResponse(output);
        }
        public override async Task<string?> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions? options = null)
        {
            token ??= CancellationToken.None;
            string? output = await GetChatCompletionResponse(prompt, token.Value, options);
            return ExtractGeneratedText(output);
        }

        private async Task<string> GetChatCompletionResponse(string prompt, CancellationToken token, AiSdkOptions? options = null, EncryptedString? authToken = null)
        {
            // Underscores become hyphens, so my_model becomes my-model, both for the catalog
            // lookup and as the endpoint name.
            var newModelName = options?.Model?.Replace('_', '-');
            // Options marked as not an endpoint mean a catalog model is deployed first. Null
            // options, or IsEndpoint set to true, use the name directly as an existing endpoint.
            if (options is not null && !options.IsEndpoint)
            {
                var selectedModel = GetSelectedModel(newModelName);

                // The job name is the catalog model name plus a day, hour, minute and second
                // stamp, so deployments started in different seconds get different names.
                var timestamp = DateTime.Now.ToString("ddHHmmss");

                var sageMakerInput = new SageMakerDeployment
                {
                    JobName = selectedModel?.ModelName + "-" + timestamp,
                    Image = selectedModel?.Image,
                    InstanceType = selectedModel?.InstanceType,
                    HFModelId = selectedModel?.Path
                };

                // Deployment returns the endpoint name, which is stored in properties.Model and
                // then polled until the endpoint is in service, before any request is sent.
                properties.Model = await deployer.DeployJumpStartModelAsync(sageMakerInput, awsSignatureAuthInfo.ExecutionRole, HFToken);
                await deployer.WaitForEndpointInService(properties.Model);
            }
            else
            {
                properties.Model = newModelName;
            }

            // CreateModelProperties reads the endpoint name from properties.Model, so this step
            // must come after the branch above.
            var invoker = CreateInvoker();
            var smProperties = CreateModelProperties(prompt);

            var response = await InvokeSageMakerEndpointAsync(invoker, smProperties);
            return response;
        }

        /// <summary>
        /// Looks for an exact name match in the loaded catalog. Returns null when nothing matches
        /// or when no catalog was loaded.
        /// </summary>
        private SageMakerModel? GetSelectedModel(string? modelName)
        {
            return SageMakerInferenceModels?.Models?.FirstOrDefault(m => m.ModelName == modelName);
        }

        private SageMakerEndpointInvoker CreateInvoker()
        {
            return new SageMakerEndpointInvoker(awsSignatureAuthInfo.AccessKey, awsSignatureAuthInfo.SecretKey, awsSignatureAuthInfo.AwsRegion);
        }

        /// <summary>
        /// Details is requested because ExtractGeneratedResponse and CalculatePerplexityScore read
        /// Details.Tokens from the reply.
        /// </summary>
        private SageMakerModelProperties CreateModelProperties(string prompt)
        {
            return new SageMakerModelProperties
            {
                EndpointName = properties.Model,
                Region = awsSignatureAuthInfo.AwsRegion,
                Inputs = prompt,
                MaxNewTokens = properties.MaxTokens,
                TopP = properties.TopP,
                Temperature = properties.Temperature,
                DecoderInputDetails = false,
                Details = true
            };
        }

        private async Task<string?> InvokeSageMakerEndpointAsync(SageMakerEndpointInvoker invoker, SageMakerModelProperties smProperties)
        {
            string? response = await invoker.InvokeEndpointAsync(smProperties);
            return response;
        }
        private string? ExtractGeneratedText(string? output)
        {
            output = SanitizeResponseOutput(output);
            var response = JsonConvert.DeserializeObject<SageMakerModelResponse>(output);
            return response is null ? string.Empty : response.GeneratedText;
        }

        /// <summary>
        /// Removes one enclosing array, so [{...}] becomes {...} and can be deserialized as a
        /// single object. Output that lacks either bracket is returned unchanged.
        /// </summary>
        private string? SanitizeResponseOutput(string? output)
        {
            if (output.StartsWith("[") && output.EndsWith("]"))
                output = output.Substring(1, output.Length - 2);
            return output;
        }
        /// <summary>
        /// A null parse gives an empty response. Otherwise LogProbs holds the token details
        /// serialized with MongoDB.Bson's ToJson, and OutputTokens holds the generated token count.
        /// </summary>
        private LLMCompletionResponse? ExtractGeneratedResponse(string? output)
        {
            output = SanitizeResponseOutput(output);
            var response = JsonConvert.DeserializeObject<SageMakerModelResponse>(output);
            if (response is null) return new LLMCompletionResponse();
            var completionResponse = new LLMCompletionResponse
            {
                Result = response?.GeneratedText ?? string.Empty,
                LogProbs = response?.Details.Tokens.ToJson() ?? string.Empty,
                OutputTokens = response?.Details.GeneratedTokens,
                PerplexityScore = CalculatePerplexityScore(response)
            };
            return completionResponse;
        }
        /// <summary>
        /// Perplexity is e raised to the negative mean log-probability. Example: log-probabilities
        /// -0.5 and -1.5 sum to -2, the mean is -1, and the score is e, about 2.718.
        /// </summary>
        private double CalculatePerplexityScore(SageMakerModelResponse modelResponse)
        {
            if (modelResponse is null) return 0;

            var logProbs = modelResponse.Details.Tokens.Select(t => t.Logprob).ToList();
            var n = logProbs.Count;
            var sumLogProb = logProbs.Sum();
            var perplexityScore = Math.Exp(-sumLogProb / n);
            return perplexityScore;
        }

    }
}
