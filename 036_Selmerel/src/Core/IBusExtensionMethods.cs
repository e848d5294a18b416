using Selmerel.Connection;
using MassTransit;
using Selmerel.Core.Configuration;
using Selmerel.Core.Server.Logging.Exceptions;
using Selmerel.Core.Server.Logging.Extensions;
using Selmerel.Core.Server.Logging.Handlers;
using Selmerel.Core.Server.Logging.Objects;
using Selmerel.DataContracts.Server.Configuration;
using Selmerel.DataContracts.Server.Constants;
using Selmerel.DataContracts.Server.Enums;
using Selmerel.DataContracts.Server.Extensions;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.Localization;
using Selmerel.Security.Authentication;
using Microsoft.AspNetCore.Http;
using StackExchange.Redis;
using SelmerelLogWriter = Selmerel.Core.Server.Logging.Handlers.SelmerelLogWriter;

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
        endpoint.Send(message);
    }
}
