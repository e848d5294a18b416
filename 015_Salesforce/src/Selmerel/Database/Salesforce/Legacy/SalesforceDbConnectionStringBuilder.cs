/*
 * Turns a DatabaseInfo into a connection string for the legacy Salesforce ADO.NET driver by
 * copying its settings into that library's SfConnectionStringBuilder and returning the string the
 * builder produces.
 */
using Selmerel.Core;

namespace Selmerel.Database.Salesforce.Legacy
{
    public class SalesforceDbConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo info)
        {

            // The global prefix is needed because inside this namespace a bare "Salesforce"
            // resolves to Selmerel.Database.Salesforce rather than the top-level
            // Salesforce.Ado.Net library.
            var builder = new global::Salesforce.Ado.Net.Legacy.SfConnectionStringBuilder
            {
                // RetrieveDeleted is passed as the text YES or NO, not as a bool, while UseSandbox
                // and the timeout are passed through unchanged.
                UserId = info.User,
                Password = info.Password,
                SecurityToken = info.SecurityToken.Value,
                UseSandbox = info.UseSandbox,
                RetrieveDeleted = info.RetrieveDeleted ? "YES" : "NO",
                ConnectionTimeout = info.ConnectionTimeOut,
                WebProxy = info.WebProxy,
                WebProxyUserId = info.WebProxyUserId.Value,
                WebProxyPassword = info.WebProxyPassword.Value,
                AdditionalConnectionString = info.AdditionalConnectionString
            };

            // The string is built from the properties set in the initializer above.
            return builder.ConnectionString;
        }
    }
}
