using Selmerel.DataContracts.Chat;
using Selmerel.ApiFramework.Services;
using System.Collections.Generic;

namespace Selmerel.AiService.Services;

/// <summary>
/// Interface for creating channel handlers
/// </summary>
public interface IChannelHandlerFactory
{
    /// <summary>
    /// Gets a handler for the specified channel type
    /// </summary>
    /// <param name="channel">The channel to handle</param>
    /// <returns>The appropriate channel handler</returns>
    IBotChannelHandler GetHandler(BotChannel channel);
    
    /// <summary>
    /// Registers a new channel handler
    /// </summary>
    /// <param name="handler">The handler to register</param>
    void RegisterHandler(IBotChannelHandler handler);
    
    /// <summary>
    /// Unregisters a channel handler
    /// </summary>
    /// <param name="channel">The channel whose handler to unregister</param>
    void UnregisterHandler(BotChannel channel);
    
    /// <summary>
    /// Gets all supported channels
    /// </summary>
    /// <returns>Collection of supported channels</returns>
    IEnumerable<BotChannel> GetSupportedChannels();
} 
