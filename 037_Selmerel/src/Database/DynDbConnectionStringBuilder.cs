/*
 * Builds a Dynamics CRM connection string from a DatabaseInfo. The user and password are sent as
 * the client id and secret, together with device, server, on-premise and OAuth token settings.
 */
using DynamicsCrm.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Database
{
	public class DynDbConnectionStringBuilder : ConnectionStringBuilder
	{
        protected override string BuildString(DatabaseInfo info)
		{
            // IsOnPremise and the token expiry are sent as ToString text. The expiry therefore
            // takes the default string form of TokenExpiryDateTime, not the tick count the
            // BigQuery builder sends.
            var builder = new DynConnectionStringBuilder()
			{
				ClientID = info.User,
				ClientSecret = info.Password,
				Policy = info.Policy,
				Partner = info.Partner,
				Protocol = info.Protocol,
				FriendlyName = info.FriendlyName,
				DeviceId = info.DeviceId,				
				Server = info.Server,
				IsOnPremise = info.IsOnPremise.ToString(),
                AuthenticationProviderType = info.AuthenticationProviderType,
                AccessToken = info.AccessToken,
				RefreshToken = info.WebAuthentication.RefreshToken,
                ExpiresIn = info.WebAuthentication.TokenExpiryDateTime.ToString()
            };
           
            return builder.ConnectionString;
        }
	}
}
