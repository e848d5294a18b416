/*
 * Keeps one handler per bot channel in a concurrent map and looks handlers up by channel. The
 * constructor registers the Teams, Slack and web chat handlers, and later calls can add, replace
 * or remove entries at runtime.
 */
using System.Collections.Concurrent;
using Selmerel.ApiFramework.Services;
using Selmerel.Core;
using Selmerel.DataContracts.Chat;

namespace Selmerel.AiService.Services;

public class ChannelHandlerFactory : IChannelHandlerFactory
{
    private readonly ConcurrentDictionary<BotChannel, IBotChannelHandler> _channelHandlers;

    public ChannelHandlerFactory()
    {
        _channelHandlers = new ConcurrentDictionary<BotChannel, IBotChannelHandler>();

        RegisterHandler(new TeamsBotChannelHandler());
        RegisterHandler(new SlackBotChannelHandler());
        RegisterHandler(new WebChatBotChannelHandler());
    }

    public IBotChannelHandler GetHandler(BotChannel channel)
    {
        // There is no fallback handler: a channel that was never registered, or was removed, makes
        // the lookup throw a CPException naming that channel.
        if (_channelHandlers.TryGetValue(channel, out var handler))
        {
            return handler;
        }

        throw new CPException($"No handler registered for channel: {channel}");
    }

    public void RegisterHandler(IBotChannelHandler handler)
    {
        // Entries are keyed by the handler's own Channel, so registering a second handler for the
        // same channel replaces the first instead of failing.
        _channelHandlers.AddOrUpdate(handler.Channel, handler, (key, existing) => handler);
    }

    /// <summary>
    /// Unregisters a channel handler.
    /// </summary>
    public void UnregisterHandler(BotChannel channel)
    {
        _channelHandlers.TryRemove(channel, out _);
    }

    /// <summary>
    /// Gets all registered channels.
    /// </summary>
    public IEnumerable<BotChannel> GetSupportedChannels()
    {
        return _channelHandlers.Keys;
    }
}
