/*
 * Declares how an AI provider plugs into dependency injection: register its HTTP client, accept
 * SDK options, and resolve its SDK.
 */
using Selmerel.DataContracts;
using Microsoft.Extensions.DependencyInjection;

namespace Selmerel.DataTransfer.AIFeatures;

public interface IAiServiceProvider
{
    IHttpClientBuilder AddService(ServiceCollection services, bool SkipDefault);

    void ConfigureOptions(AiSdkOptions options);

    /// <summary>
    /// The SDK comes back as a plain object, so callers must cast it to the provider's type.
    /// </summary>
    object ResolveSdk(IServiceProvider serviceProvider);
}
