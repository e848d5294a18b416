using Cassandra;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.NoSql;

/// <summary>
/// A Cassandra cluster built from a connection's server and port (9042 when none is set), user and password
/// (when a user is given), SSL flag and timeouts (connection timeout for connecting, command timeout for reads).
/// </summary>
public class CassandraConnection
{
    public const int DefaultPort = 9042;

    public CassandraConnection(DatabaseInfo dbInfo)
    {
        DbInfo = dbInfo;

        var builder = Cluster.Builder()
            .AddContactPoint(dbInfo.Server)
            .WithPort(dbInfo.Port == 0 ? DefaultPort : dbInfo.Port)
            .WithSocketOptions(new SocketOptions()
                .SetConnectTimeoutMillis(dbInfo.ConnectionTimeOut * 1000)
                .SetReadTimeoutMillis(dbInfo.CommandTimeOut * 1000));

        if (!string.IsNullOrEmpty(dbInfo.User))
            builder = builder.WithCredentials(dbInfo.User, dbInfo.Password);

        if (dbInfo.UseSSL)
            builder = builder.WithSSL();

        Cluster = builder.Build();
    }

    public DatabaseInfo DbInfo { get; }

    public Cluster Cluster { get; }

    /// <summary>
    /// Connects and reads the server's release version; throws when it can't.
    /// </summary>
    public void TestConnection()
    {
        using var session = Cluster.Connect();
        session.Execute("SELECT release_version FROM system.local");
    }

    /// <summary>
    /// The names of the cluster's keyspaces, sorted.
    /// </summary>
    public async Task<List<string>> GetKeyspacesListAsync()
    {
        using var session = await Cluster.ConnectAsync();
        var rows = await session.ExecuteAsync(new SimpleStatement("SELECT keyspace_name FROM system_schema.keyspaces"));
        return rows.Select(row => row.GetValue<string>("keyspace_name")).OrderBy(name => name, StringComparer.Ordinal).ToList();
    }

    /// <summary>
    /// The first missing value of a connection, or null when none is missing: the server, the password
    /// when a user is given, and the keyspace unless only the server is being checked (checkDatabase,
    /// as when the keyspaces are to be listed).
    /// </summary>
    public static string GetVerificationError(DatabaseInfo dbInfo, bool checkDatabase)
    {
        if (string.IsNullOrEmpty(dbInfo?.Server))
            return Localizable.Messages.ServerMustBeProvided.Text;

        if (!string.IsNullOrEmpty(dbInfo.User) && string.IsNullOrEmpty(dbInfo.Password))
            return Localizable.Strings.PasswordIsNotProvided;

        if (!checkDatabase && string.IsNullOrEmpty(dbInfo.Keyspace))
            return Localizable.Messages.DatabaseIsNotSpecified.Text;

        return null;
    }

    /// <summary>
    /// Throws an ArgumentException with the first missing value of a connection that reads a table
    /// (server, password when a user is given, keyspace).
    /// </summary>
    public static void VerifyCredentials(DatabaseInfo dbInfo)
    {
        var message = GetVerificationError(dbInfo, false);
        if (!string.IsNullOrEmpty(message))
            throw new ArgumentException(message);
    }
}
