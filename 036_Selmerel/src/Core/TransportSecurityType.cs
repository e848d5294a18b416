namespace Selmerel.Core
{
    /// <summary>
    /// Secure Socket Layer connection type. 
    /// NOTE: values here cannot be changed because same type is used in Global settings at design time
    /// and in REST API at run time which are run by different engines.
    /// It is required that enum have preserves the same value at both ends.
    /// </summary>
    public enum TransportSecurityType
    {
        /// <summary>
        /// Do not use SSL.
        /// </summary>
        None = 0,

        /// <summary>
        /// Use SSLv3.
        /// </summary>
        SSL30 = 1,

        /// <summary>
        /// Use TLSv1.1.
        /// </summary>
        TLS11 = 2,
    }
}
