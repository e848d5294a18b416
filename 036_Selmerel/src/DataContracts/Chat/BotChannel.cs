/*
 * Lists the chat channels a bot can serve, each tagged with an EnumDescription string.
 */
using Selmerel.Core;

namespace Selmerel.DataContracts.Chat;

public enum BotChannel
{
    [EnumDescription("none")]
    None,

    [EnumDescription("msteams")]
    Teams,

    [EnumDescription("slack")]
    Slack,
    [EnumDescription("webchat")]
    WebChat,
    [EnumDescription("Web Client")]WebClient,
    [EnumDescription("Local")]Local
}
