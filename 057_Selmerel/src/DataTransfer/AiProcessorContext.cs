using System.Net.Http;
using Selmerel.Core.RestApi;
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;
// ReSharper disable once RedundantUsingDirective
using Microsoft.Extensions.Logging;

namespace Selmerel.DataTransfer;

/// <summary>
/// Groups the endpoint, inference settings, credentials and extra options needed for one AI
/// language model call.
/// </summary>
public class AiProcessorContext
{
    public string BaseUrl { get; set; }
    public LLMInferenceProperties Properties { get; set; }
    public OAuthTokenParam AuthInfo { get; set; }
    public LLMTemplateAdditionalLLMConfiguration AdditionalConfig { get; set; }
    public AiSdkOptions AiSdkOptions { get; set; }
}
