/*
 * Builds a Bot Framework CloudAdapter for one bot app registration at call time. It does not use
 * the application's own settings for this. The given ID and password go into an in-memory
 * configuration under the keys MicrosoftAppId and MicrosoftAppPassword, which is where
 * ConfigurationBotFrameworkAuthentication reads them. Each call returns a new adapter bound to
 * those credentials, and the factory itself keeps no state.
 */
using Microsoft.Bot.Builder.Integration.AspNet.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Bot.Connector.Authentication;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;
using Microsoft.Bot.Builder;
using System.Net.Http;
using Microsoft.Bot.Schema;
using Microsoft.Extensions.Options;
using Selmerel.Events.ErrorEvents;
using Microsoft.Bot.Connector;
using Selmerel.Core;

namespace Selmerel.ApiFramework.Adapters
{
    public class CustomCloudAdapterFactory
    {
        public CloudAdapter CreateAdapter(string appId, string appPassword)
        {
            // Create dynamic configuration
            var configDictionary = new Dictionary<string, string>
        {
            { "MicrosoftAppId", appId },
            { "MicrosoftAppPassword", appPassword }
        };

            var configuration = new ConfigurationBuilder()
                .AddInMemoryCollection(configDictionary)
                .Build();

            // Create the Bot Framework Authentication using the dynamic configuration
            var botFrameworkAuthentication = new ConfigurationBotFrameworkAuthentication(configuration);

            // Create and return the CloudAdapter
            return new CloudAdapter(botFrameworkAuthentication);
        }
    }
}
