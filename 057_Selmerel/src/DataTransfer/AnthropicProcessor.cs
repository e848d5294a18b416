/*
 * Sends prompts to Anthropic models through one AiSdk instance, with plain-text, completion and
 * streaming calls. Each constructor sets where the credential comes from. It can be a supplied
 * OAuthTokenParam, or a key looked up from cluster config or the vault at construction. It can
 * also be a key taken from a shared connection or from direct connect info, which also sets the
 * timeout. Calls send the prompt as one user ChatMessage, or pass on the given messages. They
 * prefer the stored token param, then a wrapper built from ApiKey, then a null credential.
 */
using System.Collections.Concurrent;
using Selmerel.DataContracts;

using Selmerel.Core;
using Selmerel.Core.RestApi;
using Selmerel.DataTransfer.AIFeatures;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.Extensions.Options;
using ModelContextProtocol;
using Betalgo.Ranul.OpenAI.ObjectModels.RequestModels;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Selmerel.DataTransfer
{
    internal class AnthropicProcessor : AiProcessor
    {
        /// <summary>
        /// Created by every constructor and used by all calls, always with the provider name
        /// Anthropic.
        /// </summary>
        private readonly AiSdk _sdk;
        private readonly AiConfigurationProvider _configProvider = new();
        private readonly OAuthTokenParam _authInfo;
        /// <summary>
        /// Plain key set by the options and connection constructors; it stays null after the
        /// token-param constructor.
        /// </summary>
        private string ApiKey;
        /// <summary>
        /// With no argument, _authInfo is null and ApiKey is unset, so every call hands the SDK a
        /// null credential.
        /// </summary>
        public AnthropicProcessor(OAuthTokenParam authInfo = null!)
        {
             _sdk = new AiSdk("Anthropic");
            _authInfo = authInfo;
        }

        public AnthropicProcessor(AiSdkOptions options)
        {
            _sdk = new AiSdk("Anthropic");
            _sdk.Options = options;
            // Resolved once here, so later changes to the config or vault are not seen by this
            // instance.
            ApiKey = GetApiKey();
        }

        /// <summary>
        /// Lookup order: the cluster config key if it is not blank, then the decrypted Anthropic
        /// vault secret, then AzureVaultContext.AnthropicKey when no secret exists.
        /// </summary>
        private string GetApiKey()
        {
            var config = KeyVaultHelper.GetApiConfigFromCluster();
            if (!string.IsNullOrWhiteSpace(config?.AnthropicAIApiKey))
            {
                return config.AnthropicAIApiKey;
            }

            var vaultSecret = AiServiceVaultSecrets.GetVaultSecret(AiServiceType.Anthropic);
            if (vaultSecret == null)
            {
                return AzureVaultContext.AnthropicKey;
            }
            return KeyVaultHelper.Decrypt(vaultSecret?.Key);
        }

        public AnthropicProcessor(string sharedConnectionName, RestApiConnectInfo connectInfoInput, IFlowRuntimeContext context, AiSdkOptions options = null)
        {
            // With no runtime context, the supplied connect info is used as is; otherwise the
            // named shared connection is resolved from the context.
            var cloudAction = context == null ? connectInfoInput : CloudActionExtractor.GetCloudAction(context, sharedConnectionName);

            _sdk = new AiSdk("Anthropic", skipDefaultAuth: true);
            // Applies only when options were passed. Example: a Timeout of -1 gives an infinite
            // span and 30000 gives 30 seconds. A missing cloud action or timeout gives 5000 ms.
            options?.Timeout = cloudAction?.Timeout == -1 ? Timeout.InfiniteTimeSpan : TimeSpan.FromMilliseconds(cloudAction?.Timeout ?? 5000);

            // Without options, the SDK keeps its own settings and the timeout above is never
            // applied.
            if (options != null)
            {
                _sdk.Options = options;
            }

            // Null when no cloud action was resolved, which sends calls down the null-credential
            // path.
            ApiKey = cloudAction?.AuthenticationInfo.ApiKeyValue.Value;
        }

        private string GetApiKeyFromSettings()
        {
            return _configProvider.GetApiKey(AnthropicOptions.SettingKey);
        }

        /// <summary>
        /// Sends only mainPrompt, with no cancellation, and takes the SDK options from the request
        /// options.
        /// </summary>
        public async Task<string> GetResult((string mainPrompt, string baseSystemPrompt) parameterizedPrompt, AiRequestOptions options = null)
        {            
            var result = await GetResultFromAPI(parameterizedPrompt.mainPrompt, CancellationToken.None, options?.SdkOptions);
            return result;
        }

        public async override Task<string> GetResultFromAPI(string prompt, CancellationToken? token, AiSdkOptions options = null)
        {
            // A null token becomes the default token, which never signals cancellation.
            var toke = token.GetValueOrDefault();
            // A token param is used only if it carries a key; one without a key falls through to
            // ApiKey.
            if (_authInfo?.ApiKeyValue != null)
            {
                return await _sdk.GetResult(_authInfo,
                    new[] {
                    new ChatMessage("user", prompt)
                    },
                    toke);
            }

            if (!string.IsNullOrEmpty(ApiKey))
            {
                OAuthTokenParam? authInfo = new OAuthTokenParam
                {
                    ApiKeyValue = new EncryptedString
                    {
                        Value = ApiKey
                    }
                };
                return await _sdk.GetResult(authInfo,
                    new[] {
                    new ChatMessage("user", prompt)
                    },
                    toke);
            }
            else
            {
                // Neither source has a key, so the SDK receives a null credential.
                return await _sdk.GetResult(
                    null!,
                    new[] {
                    new ChatMessage("user", prompt)
                     },
                    toke);
            }
        }

        public override async Task<LLMCompletionResponse> GetCompletionResult(string prompt, CancellationToken? token, AiSdkOptions options = null, bool useJsonFormat = false)
        {
            var toke = token.GetValueOrDefault();
            if (_authInfo?.ApiKeyValue != null)
            {
                return await _sdk.GetCompletionResult(_authInfo,
                    new[] {
                    new ChatMessage("user", prompt)
                    },
                    toke, useJsonFormat);
            }
            else
            {
                // Same precedence as GetResultFromAPI, with the null-credential case folded into
                // one expression.
                return await _sdk.GetCompletionResult(string.IsNullOrEmpty(ApiKey) ? null : new OAuthTokenParam
                {
                    ApiKeyValue = new EncryptedString
                    {
                        Value = ApiKey
                    }
                },
                    new[] {
                    new ChatMessage("user", prompt)
                    },
                    toke, useJsonFormat);
            }
        }

        public override async Task<LLMCompletionResponse> GetCompletionResult(ChatMessage[] messages, CancellationToken? token, AiSdkOptions options = null, bool useJsonFormat = false)
        {
            var toke = token.GetValueOrDefault();
            // Here any non-null _authInfo wins even without an ApiKeyValue, unlike the
            // single-prompt overloads; the caller's messages are sent unchanged.
            return await _sdk.GetCompletionResult(_authInfo ?? (string.IsNullOrEmpty(ApiKey) ? null : new OAuthTokenParam
            {
                ApiKeyValue = new EncryptedString
                {
                    Value = ApiKey
                }
            }),
                messages,
                toke, useJsonFormat);
        }


        public async override IAsyncEnumerable<string> StreamResultFromAPI(string prompt, CancellationToken? token = default, AiSdkOptions options = null)
        {
            var toke = token.GetValueOrDefault();

            // Chunks are yielded as the SDK produces them, so consumers see partial output before
            // the response ends; the credential rule matches the messages overload.
            await foreach (var chunk in _sdk.StreamResult(
                _authInfo ?? (string.IsNullOrEmpty(ApiKey) ? null : new OAuthTokenParam
                {
                    ApiKeyValue = new EncryptedString
                    {
                        Value = ApiKey
                    }
                }),
                new[]
                {
                    new ChatMessage("user", prompt)
                },
                toke))
            {
                yield return chunk;
            }
        }

        public async override IAsyncEnumerable<StreamingToken> StreamCompletionResult(string prompt, CancellationToken? token = null, AiSdkOptions options = null, bool useJsonFormat = false)
        {
            var toke = token.GetValueOrDefault();

            // Same credential rule; useJsonFormat goes to the SDK, and each streamed token is
            // yielded in order.
            await foreach (var chunk in _sdk.StreamCompletionResult(
                _authInfo ?? (string.IsNullOrEmpty(ApiKey) ? null : new OAuthTokenParam
                {
                    ApiKeyValue = new EncryptedString
                    {
                        Value = ApiKey
                    }
                }),
                new[]
                {
                    new ChatMessage("user", prompt)
                },
                toke, useJsonFormat))
            {
                yield return chunk;
            }
        }
    }

}
