using MongoDB.Bson;
using MongoDB.Driver;
using Selmerel.Core;

namespace Selmerel.NoSql;

/// <summary>
/// A MongoDB client built from a connection's server and port (plus the replica servers when
/// replicas are on), user, password, authentication database, TLS flag and read preference.
/// </summary>
public class MongoDbConnection
{
    public MongoDbConnection(DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;

        var servers = new List<MongoServerAddress> { GetAddress(dbInfo.Server, dbInfo.Port) };
        if (dbInfo.IsReplicaEnabled && !string.IsNullOrWhiteSpace(dbInfo.ReplicaServers))
        {
            foreach (var server in dbInfo.ReplicaServers.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                servers.Add(GetAddress(server, dbInfo.Port));
        }

        var settings = new MongoClientSettings
        {
            Servers = servers,
            UseTls = dbInfo.UseTLS,
            ReadPreference = new ReadPreference((ReadPreferenceMode)dbInfo.ReadPreference),
        };

        if (!string.IsNullOrEmpty(dbInfo.User))
            settings.Credential = MongoCredential.CreateCredential(dbInfo.AuthenticationDatabase, dbInfo.User, dbInfo.Password);

        MongoClient = new MongoClient(settings);
    }

    public DatabaseInfo DbInfo { get; }

    public MongoClient MongoClient { get; }

    /// <summary>
    /// Pings the named database with the connection's credentials; throws when it can't.
    /// </summary>
    public void Ping(string database)
    {
        MongoClient.GetDatabase(database).RunCommand<BsonDocument>(new BsonDocument("ping", 1));
    }

    /// <summary>
    /// The names of the server's databases, which the connection control offers to pick from.
    /// </summary>
    public List<string> GetCollectionsList()
    {
        return MongoClient.ListDatabaseNames().ToList();
    }

    /// <summary>
    /// A "host:port" entry keeps its own port; a bare host gets the connection's port.
    /// </summary>
    private static MongoServerAddress GetAddress(string server, int port)
    {
        var parts = server.Split(':');
        return parts.Length == 2 && int.TryParse(parts[1], out var ownPort)
            ? new MongoServerAddress(parts[0], ownPort)
            : new MongoServerAddress(server, port);
    }
}
