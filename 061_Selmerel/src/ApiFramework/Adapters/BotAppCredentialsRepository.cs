using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataTransfer;
using Selmerel.Events.ErrorEvents;
using System.Threading.Tasks;

namespace Selmerel.ApiFramework.Adapters
{
    /// <summary>
    /// Makes sure we have the app registration ID and password so that we can send back a response to the bot via messenger.
    /// </summary>
    public class BotAppCredentialsRepository : IBotAppCredentialsRepository
    {
        private BotAssistantPersister _botAssistantPersister;

        public BotAppCredentialsRepository(IProvidesHost tenantService)
        {
            _botAssistantPersister = new BotAssistantPersister(tenantService.GetCurrentServer());
        }

        public Task<(string, string)> GetCredentialsAsync(string appId)
        {
            var app = _botAssistantPersister.GetAssistantByAppId(appId);

            if (app is null)
            {
                return Task.FromResult((string.Empty, string.Empty));
            }

            return Task.FromResult((app.AppId, app.AppPassword));
        }
    }
}
