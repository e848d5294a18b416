/*
 * Exception for an empty subdomain, offering the usual constructors: none, a message, or a message
 * with inner exception.
 */
namespace Selmerel.DataContracts.Server
{

    public class EmptySubdomainException : Exception
    {
        public EmptySubdomainException() 
        {
        }

        public EmptySubdomainException(string message)
            : base(message)
        {
        }

        public EmptySubdomainException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
