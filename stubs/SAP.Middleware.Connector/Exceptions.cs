// Stand-in for the SAP .NET Connector (namespace SAP.Middleware.Connector), which no registry serves: its
// exceptions, written from the product's calls. It is not the vendor's code.
namespace SAP.Middleware.Connector
{
    /// <summary>The base of the errors this connector raises.</summary>
    public class RfcBaseException : Exception
    {
        public RfcBaseException(string message) : base(message)
        {
        }

        public RfcBaseException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    /// <summary>Raised when the SAP system cannot be reached.</summary>
    public class RfcCommunicationException : RfcBaseException
    {
        public RfcCommunicationException(string message) : base(message)
        {
        }
    }

    /// <summary>Raised when a destination's settings are incomplete or wrong.</summary>
    public class RfcInvalidParameterException : RfcBaseException
    {
        public RfcInvalidParameterException(string message) : base(message)
        {
        }
    }

    /// <summary>Raised when the SAP system answers a call with an ABAP exception (for example NOT_FOUND).</summary>
    public class RfcAbapException : RfcBaseException
    {
        public RfcAbapException(string key, string message) : base(message)
        {
            Key = key;
        }

        public string Key { get; }
    }
}
