// Stand-in for the SAP .NET Connector (namespace SAP.Middleware.Connector), which no registry serves:
// destinations and their settings, written from the product's calls. It is not the vendor's code.
// No SAP system can be reached from here: whatever needs the server throws RfcCommunicationException.
namespace SAP.Middleware.Connector
{
    /// <summary>The settings of a destination, keyed by the connector's parameter names.</summary>
    public class RfcConfigParameters : Dictionary<string, string>
    {
        public const string Name = "NAME";
        public const string AppServerHost = "ASHOST";
        public const string SystemNumber = "SYSNR";
        public const string SystemID = "SYSID";
        public const string User = "USER";
        public const string Password = "PASSWD";
        public const string Client = "CLIENT";
        public const string Language = "LANG";
        public const string PoolSize = "POOL_SIZE";

        public RfcConfigParameters() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }

    /// <summary>Hands out destinations by their settings.</summary>
    public static class RfcDestinationManager
    {
        public static RfcDestination GetDestination(RfcConfigParameters parameters)
        {
            return new RfcDestination(parameters);
        }
    }

    /// <summary>An SAP system as seen by the connector. This stand-in reaches none.</summary>
    public class RfcDestination
    {
        private readonly RfcConfigParameters _Parameters;

        internal RfcDestination(RfcConfigParameters parameters)
        {
            _Parameters = parameters ?? new RfcConfigParameters();
            Repository = new RfcRepository(this);
        }

        public string Name => Get(RfcConfigParameters.Name);

        public string AppServerHost => Get(RfcConfigParameters.AppServerHost);

        public string SystemNumber => Get(RfcConfigParameters.SystemNumber);

        public string SystemID => Get(RfcConfigParameters.SystemID);

        public string Client => Get(RfcConfigParameters.Client);

        public string User => Get(RfcConfigParameters.User);

        public string Language => Get(RfcConfigParameters.Language);

        public RfcRepository Repository { get; }

        /// <summary>Checks that the SAP system answers; none does here.</summary>
        public void Ping()
        {
            throw Unreachable();
        }

        internal RfcCommunicationException Unreachable()
        {
            return new RfcCommunicationException(
                $"No SAP system is reachable at '{AppServerHost}' (system number '{SystemNumber}', system ID '{SystemID}'): " +
                "this build carries a stand-in for the SAP .NET Connector, which cannot connect to an SAP server.");
        }

        private string Get(string key)
        {
            return _Parameters.TryGetValue(key, out var value) ? value : null;
        }
    }

    /// <summary>Looks up function metadata in the destination's SAP system.</summary>
    public class RfcRepository
    {
        private readonly RfcDestination _Destination;

        internal RfcRepository(RfcDestination destination)
        {
            _Destination = destination;
        }

        /// <summary>The function's metadata lives in the SAP system, which cannot be reached.</summary>
        public IRfcFunction CreateFunction(string name)
        {
            throw _Destination.Unreachable();
        }

        /// <summary>The dictionary lives in the SAP system, which cannot be reached.</summary>
        public RfcStructureMetadata GetStructureMetadata(string name)
        {
            throw _Destination.Unreachable();
        }
    }
}
