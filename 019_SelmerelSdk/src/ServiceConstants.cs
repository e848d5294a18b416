namespace Selmerel.Sdk
{
    /// <summary>
    /// Contains constants related to Selmerel service connectivity.
    /// </summary>
    public static class ServiceConstants
    {
        /// <summary>
        /// Default connection timeout in seconds.
        /// </summary>
        public const int ConnectionDefaultTimeout = 100;

        /// <summary>
        /// Name of the cookie used to authenticate user
        /// </summary>
        public const string CookieName = "TransferService";
    }
}
