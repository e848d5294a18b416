namespace Selmerel.Core.RestApi
{
    /// <summary>
    /// How a token request is sent: as JSON rather than form-encoded, and with the client
    /// certificate registered for its URI.
    /// </summary>
    public class RequestOptions
    {
        public bool IsJson { get; set; }

        public bool IncludeSSLCertificate { get; set; }
    }
}
