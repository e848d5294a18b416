/*
 * Builds a BigQuery connection string from a DatabaseInfo. It takes nearly every value from the
 * WebAuthentication part and takes the dataset from info.Database.
 */
using BigQuery.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class BigQueryDbConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo info)
        {
            // The consumer key and secret become the client id and secret through their Value. The
            // authentication method is sent as its GetDescription text. The expiry is sent as a
            // tick count: one second past DateTime.MinValue gives "10000000".
            var string_builder = new BqConnectionStringBuilder
            {
                AccessToken = info.WebAuthentication.AccessToken,
                RefreshToken = info.WebAuthentication.RefreshToken,
                ProjectId = info.WebAuthentication.ProjectId,
                FilePath = info.WebAuthentication.FilePath,
                ClientId = info.WebAuthentication.ConsumerKey.Value,
                DatasetId = info.Database,
                ClientSecret = info.WebAuthentication.ConsumerSecret.Value,
                ServiceJsonCredentials = info.ServiceJson,
                AuthenticationMethod = info.WebAuthentication.AuthenticationMethod.GetDescription(),
                TokenExpire = info.WebAuthentication.TokenExpiryDateTime.Ticks.ToString()
            };

            return string_builder.ConnectionString;
        }
    }
}
