/*
 * Holds a small, serializable summary of a database connection: database, server, user, schema and
 * provider name. It can be built from a DatabaseInfo, copied from another summary with a given
 * provider, or parsed from a connection string. The parameterless constructor is the one
 * System.Text.Json uses.
 */
using System.Text.Json.Serialization;
using Selmerel.Core;

namespace Selmerel.Events;

public class MinimalDatabaseInfo
{
    public string Database { get; set; }
    public string Server { get; set; }
    public string User { get; set; }
    public string Schema { get; set; }
    public string DbProviderName { get; set; }
    public bool? IsConnectionValid { get; set; }

    public MinimalDatabaseInfo(DatabaseInfo info)
    {
        Database = info.Database;
        Server = info.Server;
        User = info.User;
        Schema = info.Schema;
        // DbProviderName stays null when the DatabaseInfo yields no provider.
        DbProviderName = info.GetProvider()?.Name;
    }
    
    public MinimalDatabaseInfo(IDbProvider provider, MinimalDatabaseInfo info)
    {
        Database = info.Database;
        Server = info.Server;
        User = info.User;
        Schema = info.Schema;
        DbProviderName = provider.Name;
    }
    
    [JsonConstructor]
    public MinimalDatabaseInfo()
    {
    }

    public MinimalDatabaseInfo(IDbProvider provider, string connectionString) : this(provider, ParseConnectionString(connectionString))
    {
    }
    
    /// <summary>
    /// Splits on ';' into parts and each part on '=' into key and value; a part with no '=' or with
    /// more than one is skipped. Only the keys server, database, user and schema, in any letter
    /// case, are kept. For example, "Server=db1; Database=Sales;Password=x" sets Server to "db1"
    /// and Database to "Sales" and leaves User and Schema null.
    /// </summary>
    private static MinimalDatabaseInfo ParseConnectionString(string connectionString)
    {
        var connectionInfo = new MinimalDatabaseInfo();
        var parts = connectionString.Split(';');

        foreach (var part in parts)
        {
            var keyValue = part.Split('=');
            if (keyValue.Length != 2) continue;

            var key = keyValue[0].Trim().ToLower();
            var value = keyValue[1].Trim();

            switch (key)
            {
                case "server":
                    connectionInfo.Server = value;
                    break;
                case "database":
                    connectionInfo.Database = value;
                    break;
                case "user":
                    connectionInfo.User = value;
                    break;
                case "schema":
                    connectionInfo.Schema = value;
                    break;
            }
        }

        return connectionInfo;
    }
}
