using Selmerel.Core;
using MassTransit;

namespace Selmerel.DataContracts;

/// <summary>
/// Provides extension methods for the <see cref="IBus"/> interface to enhance bus functionality
/// with additional configuration options.
/// </summary>
public static class IBusExtensions
{
    /// <summary>
    /// Creates a request client for the specified request type with a configurable timeout.
    /// </summary>
    /// <typeparam name="TRequest">The type of the request message.</typeparam>
    /// <param name="bus">The bus instance to create the request client from.</param>
    /// <returns>An <see cref="IRequestClient{TRequest}"/> configured with the server's message queue timeout.</returns>
    public static IRequestClient<TRequest> CreateRequestClientWithTimeout<TRequest>(this IBus bus) where TRequest : class
    {
        // The timeout falls back to 10 seconds when no general connection properties are loaded or
        // the timeout setting is null, so request clients are created even before server settings
        // are available.
        var timeout = JaldaLinContext.ServerConnectPropertiesGeneral?.MessageQueueTimeoutSeconds ?? 10;
        return bus.CreateRequestClient<TRequest>(timeout: RequestTimeout.After(s: timeout));
    }
}
