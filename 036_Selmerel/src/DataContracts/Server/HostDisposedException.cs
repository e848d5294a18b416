namespace Selmerel.DataContracts.Server
{

    /// <summary>
    /// Represents an exception that is thrown when a host has already been disposed.
    /// </summary>
    public class HostDisposedException : Exception
    {
        /// <summary>
        /// The three standard constructors: no message, a message only, or a message plus an inner
        /// exception.
        /// </summary>
        public HostDisposedException()
        {
        }

        public HostDisposedException(string message)
            : base(message)
        {
        }

        public HostDisposedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
