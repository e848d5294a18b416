/*
 * Turns a DatabaseInfo into an Npgsql connection string, taking timeouts and credentials straight
 * from info. Pooling is on, with 1 to 100 pooled connections; idle connections close after 300
 * seconds, and the pool is checked for pruning every 10 seconds.
 */
using System.Data.Common;
using Selmerel.Core;
using Npgsql;

namespace Selmerel.Database;

public class AuroraPostgreSqlConnectionStringBuilder : ConnectionStringBuilder
{
    protected override string BuildString(DatabaseInfo info)
    {
        var builder = new NpgsqlConnectionStringBuilder
        {
            Database  = info.Database,
            Host      = info.Server,
            Port      = info.Port,
            Timeout   = info.ConnectionTimeOut,
            CommandTimeout = info.CommandTimeOut,
            Username  = info.User,
            Password  = info.Password,
            Pooling   = true,
            MinPoolSize = 1,
            MaxPoolSize = 100,
            ConnectionIdleLifetime =  300,
            ConnectionPruningInterval = 10
        };
        return builder.ConnectionString;
    }
}
