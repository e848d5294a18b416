// Stand-in for the connector and authentication types of Microsoft.Bot.Connector (no registry here serves it): the
// channel ids and the bot's app credentials read from configuration.
using Microsoft.Extensions.Configuration;

namespace Microsoft.Bot.Connector
{
    public static class Channels
    {
        public const string Msteams = "msteams";
        public const string Slack = "slack";
        public const string Webchat = "webchat";
        public const string Directline = "directline";
        public const string Emulator = "emulator";
    }
}

namespace Microsoft.Bot.Connector.Authentication
{
    public abstract class BotFrameworkAuthentication
    {
        /// <summary>
        /// The bot's app id; an empty one turns authentication off, as for the Bot Framework Emulator.
        /// </summary>
        public abstract string AppId { get; }
    }

    /// <summary>
    /// Reads MicrosoftAppId and MicrosoftAppPassword from configuration.
    /// </summary>
    public class ConfigurationBotFrameworkAuthentication : BotFrameworkAuthentication
    {
        public ConfigurationBotFrameworkAuthentication(IConfiguration configuration)
        {
            AppId = configuration["MicrosoftAppId"];
            AppPassword = configuration["MicrosoftAppPassword"];
        }

        public override string AppId { get; }

        public string AppPassword { get; }
    }
}
