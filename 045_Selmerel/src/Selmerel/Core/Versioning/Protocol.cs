namespace Selmerel.Core.Versioning
{
    /// <summary>
    /// Scheme used to reach the server.
    /// </summary>
    public enum Protocol
    {
        /// <summary>
        /// HTTP is right protocol.
        /// </summary>
        Http,

        /// <summary>
        /// HTTPS is right protocol.
        /// </summary>
        Https,
    }
}
