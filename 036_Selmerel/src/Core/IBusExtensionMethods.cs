using MassTransit;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Localization;
using Microsoft.AspNetCore.Http;
using StackExchange.Redis;

namespace Selmerel.Core;

/// <summary>
/// SendTo takes no receiver, so it is called through the class name. It resolves the endpoint on
/// JaldaLinContext.MassTransitBus synchronously before sending.
/// </summary>
public static class IBusExtensionMethods
{
    /// <summary>
    ///     Sends a message to a logical endpoint URI.
    /// </summary>
    public static void SendTo<T>(T message, Uri endpointAddress)
        where T : IQueueMessage
    {
        var endpoint = JaldaLinContext.MassTransitBus.GetSendEndpoint(endpointAddress).Result;
        endpoint.Send(message).GetAwaiter().GetResult();
    }
}
