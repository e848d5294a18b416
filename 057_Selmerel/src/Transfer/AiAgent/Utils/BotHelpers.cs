using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.Transfer.AiAgent.Utils
{
    /// <summary>
    /// Selmerel's own bots (QaBot, DevBot, ProdBot and CustomBot) run under the one bot app whose id and secret the
    /// key vault gives this environment (AzureVaultContext); a MicrosoftTeams bot is the customer's own app, whose id
    /// and password are stored with its assistant.
    /// </summary>
    public static class BotHelpers
    {
        /// <summary>
        /// Selmerel's app id gives the bot of this environment's package; any other app id is a customer's Teams app.
        /// </summary>
        public static BotType GetBotTypeByAppId(string appId)
        {
            if (string.IsNullOrEmpty(appId) || appId != AzureVaultContext.SelmerelBotAppKey)
            {
                return BotType.MicrosoftTeams;
            }

            if (JaldaLinContext.IsDebug)
            {
                return BotType.DevBot;
            }

            return JaldaLinContext.IsQaPackage ? BotType.QaBot : BotType.ProdBot;
        }

        /// <summary>
        /// Null for a MicrosoftTeams bot.
        /// </summary>
        public static string GetAppIdByBotType(BotType botType)
        {
            return IsSelmerelBot(botType) ? AzureVaultContext.SelmerelBotAppKey : null;
        }

        /// <summary>
        /// Null for a MicrosoftTeams bot.
        /// </summary>
        public static string GetAppPasswordByBotType(BotType botType)
        {
            return IsSelmerelBot(botType) ? AzureVaultContext.SelmerelBotSecretKey : null;
        }

        private static bool IsSelmerelBot(BotType botType) => botType != BotType.MicrosoftTeams;
    }
}
