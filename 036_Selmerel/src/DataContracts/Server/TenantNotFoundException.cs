namespace Selmerel.DataContracts.Server
{

    /// <summary>
    /// Represents an exception that is thrown when a tenant cannot be found in the system.
    /// </summary>
    public class TenantNotFoundException : Exception
    {
        public TenantNotFoundException()
        {
        }

        public TenantNotFoundException(string message)
            : base(message)
        {
        }

        public TenantNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
