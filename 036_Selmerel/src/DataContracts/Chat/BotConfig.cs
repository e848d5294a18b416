/*
 * Plain settings holder for the bot's app password and service URL.
 */
namespace Selmerel.DataContracts.Chat
{
    public class BotConfig
    {
        public string MicrosoftAppPassword { get; set; }
        public string ServiceUrl { get; set; }
    }
}
