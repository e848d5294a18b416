/*
 * Fills the raw OData connection string builder from a DatabaseInfo and returns its text. It maps
 * server, service name, user, password and authentication provider type.
 */
using Selmerel.Core;
using Selmerel.OData.Ado;

namespace Selmerel.OData.Ado;

public class ODataDbConnectionStringBuilder : Database.ConnectionStringBuilder
{
    protected override string BuildString(DatabaseInfo info)
    {
        var dbConnectionStringBuilder = new Database.ODataConnectionStringBuilder()
        {
            Server = info.Server,
            ServiceName = info.ServiceName,
            UserId = info.User,
            Password = info.Password,
            AuthenticationProviderType = info.AuthenticationProviderType
        };
        return dbConnectionStringBuilder.ConnectionString;
    }
}
