// Stand-in for Microsoft.TeamFoundation.Client and the exceptions of Microsoft.TeamFoundation, which no
// registry serves; written from the calls this product makes. It is not the vendor's code. No Team Foundation
// Server is reachable: EnsureAuthenticated() and GetService() throw TeamFoundationServiceUnavailableException.
namespace Microsoft.TeamFoundation
{
    /// <summary>The base of the errors this client library raises.</summary>
    public class TeamFoundationServerException : Exception
    {
        public TeamFoundationServerException(string message) : base(message)
        {
        }

        public TeamFoundationServerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>The server refused the credentials.</summary>
    public class TeamFoundationServerUnauthorizedException : TeamFoundationServerException
    {
        public TeamFoundationServerUnauthorizedException(string message) : base(message)
        {
        }
    }

    /// <summary>The server could not be reached.</summary>
    public class TeamFoundationServiceUnavailableException : TeamFoundationServerException
    {
        public TeamFoundationServiceUnavailableException(string message) : base(message)
        {
        }
    }
}

namespace Microsoft.TeamFoundation.Client
{
    using Microsoft.VisualStudio.Services.Common;

    /// <summary>A connection to a team project collection.</summary>
    public class TfsTeamProjectCollection : IDisposable
    {
        public TfsTeamProjectCollection(Uri uri) : this(uri, new VssCredentials())
        {
        }

        public TfsTeamProjectCollection(Uri uri, VssCredentials credentials)
        {
            Uri = uri ?? throw new ArgumentNullException(nameof(uri));
            ClientCredentials = credentials;
        }

        public Uri Uri { get; }

        public VssCredentials ClientCredentials { get; }

        public bool HasAuthenticated { get; private set; }

        /// <summary>Signs in to the collection; this stand-in has no server to reach.</summary>
        public void EnsureAuthenticated()
        {
            throw Unavailable();
        }

        public object GetService(Type serviceType)
        {
            throw Unavailable();
        }

        public T GetService<T>() => (T)GetService(typeof(T));

        private TeamFoundationServiceUnavailableException Unavailable() =>
            new TeamFoundationServiceUnavailableException($"TF400324: Team Foundation services are not available from server {Uri}. No Team Foundation Server is reachable.");

        public void Dispose()
        {
        }
    }

    /// <summary>Hands out collection connections, one per address.</summary>
    public static class TfsTeamProjectCollectionFactory
    {
        private static readonly Dictionary<Uri, TfsTeamProjectCollection> Collections = new Dictionary<Uri, TfsTeamProjectCollection>();

        public static TfsTeamProjectCollection GetTeamProjectCollection(Uri uri)
        {
            lock (Collections)
            {
                if (!Collections.TryGetValue(uri, out var collection))
                {
                    collection = new TfsTeamProjectCollection(uri);
                    Collections[uri] = collection;
                }
                return collection;
            }
        }
    }
}
