/*
 * Builds a Salesforce connection string from a DatabaseInfo. It covers credentials, security
 * token, sandbox and proxy settings, timeout, cache reset, and whether deleted records are
 * retrieved.
 */
using Salesforce.Ado.Net;
using Selmerel.Core;

namespace Selmerel.Database
{
    public class SalesforceDbConnectionStringBuilder : ConnectionStringBuilder
    {
        protected override string BuildString(DatabaseInfo info)
        {
            // The security token and proxy credentials are read through Value. RetrieveDeleted
            // becomes the text "YES" or "NO", not a boolean.
            var builder = new SfConnectionStringBuilder()
            {
                UserId = info.User,
                Password = info.Password,
                SecurityToken = info.SecurityToken.Value,
                UseSandbox = info.UseSandbox,
                RetrieveDeleted = info.RetrieveDeleted ? "YES" : "NO",
                ConnectionTimeout = info.ConnectionTimeOut,
                WebProxy = info.WebProxy,
                WebProxyUserId = info.WebProxyUserId.Value,
                WebProxyPassword = info.WebProxyPassword.Value,
                ResetCache = info.ResetCache
            };

            return builder.ConnectionString;
        }
    }
}
