// Stand-in for the cluster, builder and connection errors of the DataStax C# driver for Apache Cassandra
// (namespace Cassandra), which no registry serves; written from the calls this product makes. It is not the
// vendor's code. It has no wire protocol: Connect(), ConnectAsync() and Metadata throw NoHostAvailableException.

namespace Cassandra
{
    /// <summary>The base of the errors this driver raises.</summary>
    public class DriverException : Exception
    {
        public DriverException(string message) : base(message)
        {
        }

        public DriverException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Raised when no host of the cluster could be reached.</summary>
    public class NoHostAvailableException : DriverException
    {
        public NoHostAvailableException(string message) : base(message)
        {
        }
    }

    /// <summary>Socket settings of the connections to the hosts; timeouts in milliseconds.</summary>
    public class SocketOptions
    {
        public const int DefaultConnectTimeoutMillis = 5000;
        public const int DefaultReadTimeoutMillis = 12000;

        public int ConnectTimeoutMillis { get; private set; } = DefaultConnectTimeoutMillis;

        public int ReadTimeoutMillis { get; private set; } = DefaultReadTimeoutMillis;

        public SocketOptions SetConnectTimeoutMillis(int connectTimeoutMillis)
        {
            ConnectTimeoutMillis = connectTimeoutMillis;
            return this;
        }

        public SocketOptions SetReadTimeoutMillis(int readTimeoutMillis)
        {
            ReadTimeoutMillis = readTimeoutMillis;
            return this;
        }
    }

    /// <summary>Collects the settings of a cluster: contact points, port, credentials, TLS and socket options.</summary>
    public class Builder
    {
        public const int DefaultPort = 9042;

        private readonly List<string> _contactPoints = new List<string>();
        private int _port = DefaultPort;
        private string _userName;
        private string _password;
        private bool _useSsl;
        private SocketOptions _socketOptions = new SocketOptions();

        public Builder AddContactPoint(string address)
        {
            _contactPoints.Add(address);
            return this;
        }

        public Builder WithPort(int port)
        {
            _port = port;
            return this;
        }

        public Builder WithCredentials(string username, string password)
        {
            _userName = username;
            _password = password;
            return this;
        }

        public Builder WithSSL()
        {
            _useSsl = true;
            return this;
        }

        public Builder WithSocketOptions(SocketOptions value)
        {
            _socketOptions = value;
            return this;
        }

        public Cluster Build()
        {
            if (_contactPoints.Count == 0 || _contactPoints.Exists(string.IsNullOrWhiteSpace))
            {
                throw new ArgumentException("Cannot build a cluster without contact points");
            }

            return new Cluster(_contactPoints.ToArray(), _port);
        }
    }

    /// <summary>
    /// A cluster as its builder described it. This stand-in has no wire protocol, so it never reaches a host:
    /// connecting and reading the metadata report that no Cassandra host is reachable.
    /// </summary>
    public class Cluster
    {
        internal Cluster(string[] contactPoints, int port)
        {
            ContactPoints = contactPoints;
            Port = port;
        }

        internal string[] ContactPoints { get; }

        internal int Port { get; }

        public static Builder Builder()
        {
            return new Builder();
        }

        /// <summary>Metadata of the cluster's keyspaces and tables, read from a host once connected.</summary>
        public Metadata Metadata => throw NoHostAvailable();

        public ISession Connect()
        {
            throw NoHostAvailable();
        }

        public Task<ISession> ConnectAsync()
        {
            return Task.FromException<ISession>(NoHostAvailable());
        }

        private NoHostAvailableException NoHostAvailable()
        {
            var tried = string.Join(", ", ContactPoints.Select(host => host + ":" + Port));
            return new NoHostAvailableException(
                $"No Cassandra host is reachable (tried {tried}): this stand-in of the DataStax C# driver has no wire protocol.");
        }
    }
}
