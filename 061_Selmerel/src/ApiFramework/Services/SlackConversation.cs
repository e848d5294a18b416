/*
 * Holds the bot token and sender id recorded per Slack conversation.
 */
namespace Selmerel.ApiFramework.Services
{
    public record SlackConversation
    {
        public string BotToken { get; set; }
        public string UserId { get; set; }
    }
}
