using Selmerel.Core;

namespace Selmerel.ApiFramework
{
    /// <summary>
    /// Thrown at start-up when a setting the service needs (Redis, message transport) is missing
    /// from its configuration.
    /// </summary>
    public class CPInitializationException : CPException
    {
        public CPInitializationException(string message) : base(message)
        {
        }
    }
}
